/*
 * Loads 2D particle effects by id, parents them under this object and switches which one is
 * playing. The create coroutines fill _effectDict and record the loaded asset names. ChangeEffect
 * then stops the current effect and plays another from the dictionary, so an id must be created
 * before it is played. OnDestroy destroys every created effect object and releases the recorded
 * assets as one group.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; the static using inside the namespace gives the manager)

namespace Wizard.Story.ChapterSelection.FlowChart
{
	using static Cute.Toolbox;
    public class BackgroundEffectManager : MonoBehaviour
    {
        /// <summary>
        /// When true, stopping an effect also clears its live particles, so they vanish at once
        /// instead of living out their lifetime.
        /// </summary>
        [SerializeField]
        private bool _needsClearOnStop;

        /// <summary>
        /// Asset names reported by the effect loader, released together in Clear.
        /// </summary>
        private readonly List<string> _loadedAssets = new List<string>();
        /// <summary>
        /// Created effects keyed by id. Add throws if the same id is created twice.
        /// </summary>
        private readonly Dictionary<string, Effect> _effectDict = new Dictionary<string, Effect>();
        private Effect _currentEffect;

        private void OnDestroy()
        {
            Clear();
        }

        private void Clear()
        {
            foreach (var effect in _effectDict.Values)
            {
                Destroy(effect.GameObject);
            }

            _effectDict.Clear();

            ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        public IEnumerator CreateEffectCoroutine(string effectId, System.Action finishCallback)
        {
            yield return EffectMgr.LoadAndInstantiate2dEffectCoroutine(
                effectId,
                (createdEffect, loadedAssets) =>
                {
                    _effectDict.Add(effectId, new Effect(effectId, createdEffect));
                    InitEffect(createdEffect, gameObject);
                    _loadedAssets.AddRange(loadedAssets);
                });

            finishCallback.Call();
        }

        public IEnumerator CreateEffectsCoroutine(IReadOnlyList<string> effectIds, System.Action finishCallback)
        {
            yield return EffectMgr.LoadAndInstantiate2dEffectsCoroutine(
                effectIds,
                (createdEffects, loadedAssets) =>
                {
                    // Assumes createdEffects lines up with effectIds by index, so each object is
                    // stored under the id at the same position.
                    for (var i = 0; i < effectIds.Count; i++)
                    {
                        var effectId = effectIds[i];
                        var effectObject = createdEffects[i];
                        _effectDict.Add(effectId, new Effect(effectId, effectObject));
                        InitEffect(effectObject, this.gameObject);
                    }

                    _loadedAssets.AddRange(loadedAssets);
                });

            finishCallback.Call();
        }

        public void ChangeEffect(string effectId)
        {
            // Only a looping effect that is already current is left running. A non-looping effect
            // with the same id is stopped and played again, so it replays.
            if ((_currentEffect != null) && (_currentEffect.Id == effectId) && _currentEffect.IsLoop)
            {
                return;
            }

            StopEffect();
            PlayEffect(effectId);
        }

        private void PlayEffect(string effectId)
        {
            // A null id leaves nothing playing after StopEffect, so ChangeEffect(null) turns
            // effects off.
            if (effectId == null) return;

            // Throws KeyNotFoundException if the id was never created.
            var effect = _effectDict[effectId];
            effect.Play();
            _currentEffect = effect;
        }

        private void StopEffect()
        {
            if (_currentEffect == null) return;

            _currentEffect.Stop();
            if (_needsClearOnStop)
            {
                _currentEffect.Clear();
            }

            _currentEffect = null;
        }

        private static void InitEffect(GameObject effect, GameObject parent)
        {
            var effectTransform = effect.transform;
            var scale = UIManager.GetInstance().UIManagerRoot.transform.localScale;

            effectTransform.parent = parent.transform;
            effectTransform.localPosition = Vector3.zero;
            effectTransform.localRotation = Quaternion.identity;
            // Uses the inverse of the UI root's scale to offset it. For example, a root scale of
            // 0.5 gives a local scale of 2.
            effectTransform.localScale = new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z);
            // Copies the parent's layer onto the whole effect hierarchy, so layer-based culling
            // treats it like the parent.
            UIManager.GetInstance().SetLayerRecursive(effectTransform, parent.layer);
        }

        private class Effect
        {
            private readonly ParticleSystem _particleSystem;
            public string Id { get; }
            public GameObject GameObject { get; }
            public bool IsLoop { get; }

            public Effect(string id, GameObject effectObject)
            {
                Id = id;
                GameObject = effectObject;
                _particleSystem = effectObject.GetComponent<ParticleSystem>();
                // Looping is decided by child particle systems only. The root system's own loop
                // setting is ignored.
                IsLoop = effectObject.GetComponentsInChildren<ParticleSystem>()
                    .Any(x => (x.gameObject != effectObject) && x.main.loop);
            }

            public void Play()
            {
                GameObject.SetActive(true);
                _particleSystem.Play();
            }

            public void Stop()
            {
                _particleSystem.Stop();
            }

            public void Clear()
            {
                _particleSystem.Clear();
            }
        }
    }
}

/*
 * Loads a configured list of 2D effects as one asset group, creates one instance per entry in
 * array order, then waits for each instance's particle shaders before setting IsCreatedEffects.
 * CreateEffects only starts this sequence as a coroutine and returns at once, so callers must wait
 * for IsCreatedEffects before using Get. Get's index is the entry's position in _effectInfos.
 * Asset paths from both the prefab load and the shader setup collect in _assetPaths, and
 * DestroyEffects releases them, destroys the instances and resets the flag.
 */
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.ScenarioAnimation
{
    /// <summary>
    /// エフェクトマネージャー.
    ///
    /// <ul>
    /// <li>エフェクトの読み込み</li>
    /// <li>エフェクトの破棄</li>
    /// </ul>
    /// </summary>
    public class EffectManager : MonoBehaviour
    {
        [SerializeField]
        private EffectInfo[] _effectInfos;

        /// <summary>
        /// One Effect per _effectInfos entry, in the same order; null until InstantiateEffects runs
        /// and again after DestroyEffects.
        /// </summary>
        private Effect[] _effects;

        /// <summary>
        /// Paths released in DestroyEffects: the prefab paths from LoadAssetsCoroutine plus the
        /// paths returned by each shader setup.
        /// </summary>
        private readonly List<string> _assetPaths = new List<string>();

        public bool IsCreatedEffects { get; private set; }

        public void CreateEffects()
        {
            StartCoroutine(CreateEffectsCoroutine());
        }

        public void DestroyEffects()
        {
            // Releases the assets, then clears the list so a later CreateEffects starts from an
            // empty list.
            ResourcesManager.RemoveAssetGroup(_assetPaths);
            _assetPaths.Clear();
            foreach (Effect effect in _effects)
            {
                Destroy(effect.GameObject);
            }

            _effects = null;
            IsCreatedEffects = false;
        }

        /// <summary>
        /// エフェクトを取得する.
        ///
        /// <para>Enumキャストで指定.</para>
        /// </summary>
        /// <param name="index">エフェクトの添字.</param>
        /// <returns>エフェクト.</returns>
        public Effect Get(int index)
        {
            // Callers pass an enum value cast to int, so the enum member at position 2 returns the
            // third configured entry.
            return _effects[index];
        }

        private IEnumerator CreateEffectsCoroutine()
        {
            // The steps must run in this order: instantiation needs the loaded prefabs, and shader
            // setup needs the instantiated objects.
            yield return LoadAssetsCoroutine();

            InstantiateEffects();

            yield return LoadShadersCoroutine();

            IsCreatedEffects = true;
        }

        private IEnumerator LoadAssetsCoroutine()
        {
            // アセットパス一覧の生成.
            List<string> paths = new List<string>();
            foreach (var info in _effectInfos)
            {
                paths.Add(ResourcesManager.GetAssetTypePath(info.EffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));
            }
            // 一括でアセットを読み込み.
            yield return ResourcesManager.LoadAssetGroupAsync(paths, null, true);
            // アセットパス一覧に追加.
            _assetPaths.AddRange(paths);
        }

        private void InstantiateEffects()
        {
            _effects = new Effect[_effectInfos.Length];
            for (int i = 0; i < _effectInfos.Length; ++i)
            {
                _effects[i] = InstantiateEffect(_effectInfos[i]);
            }
        }

        private Effect InstantiateEffect(EffectInfo info)
        {
            // 読み込んだプレハブからエフェクトを生成.
            GameObject prefab = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(info.EffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
            // Falls back to this manager's own GameObject when no parent is set.
            GameObject parentObject = info.ParentObject != null ? info.ParentObject : gameObject;
            GameObject effectObject = NGUITools.AddChild(parentObject, prefab);
            // Copies the parent's layer onto the whole effect hierarchy.
            UIManager.GetInstance().SetLayerRecursive(effectObject.transform, parentObject.layer);
            // 親オブジェクトのスケール値からスケール値を補正.
            if (info.NeedsAdjustScale)
            {
                Vector3 scale = UIManager.GetInstance().UIManagerRoot.transform.localScale;
                // Inverts the UI root's scale so the effect cancels it out; for example, a root
                // scale of 0.5 gives the effect a local scale of 2.
                effectObject.transform.localScale = new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z);
            }
            return new Effect(effectObject);
        }

        private IEnumerator LoadShadersCoroutine()
        {
            // シェーダーの読み込み待ち.
            int loadCount = 0;
            foreach (var effect in _effects)
            {
                // Raised before each setup call and lowered by its callback, so the count returns
                // to zero even if a callback fires during the call.
                ++loadCount;
                var fullPaths = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effect.GameObject, () =>
                {
                    --loadCount;
                }, false, false);
                _assetPaths.AddRange(fullPaths);
            }
            // Polls once per frame until every shader callback has fired; with no effects the loop
            // is skipped.
            while (loadCount > 0)
            {
                yield return null;
            }
        }
    }
}

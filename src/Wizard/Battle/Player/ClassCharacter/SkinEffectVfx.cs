/*
 * Shows a skin effect on the battle field and reports when it has finished. Play fetches the
 * effect object through the supplied delegate, applies a layer and sorting order to its whole
 * hierarchy, adds sprite mask interaction when not evolving, activates the object and sets IsEnd,
 * so that Update hands this instance to VfxMgr.CheckAndAddEffectVfxList. UpdateEffect is then
 * polled; once the animation and the child particle systems are done it destroys the object and
 * sets IsEffectEnd. During recovery the constructor and Play both return early.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    public class SkinEffectVfx : VfxBase, IEffectVfx
    {
        /// <summary>
        /// Called only in Play, so the effect object is fetched at play time, not at construction.
        /// </summary>
        private readonly Func<EffectBattle> _getLoadedEffectObject;
        protected EffectBattle _effectObject;

        public bool IsEffectEnd { get; private set; }
        private Transform _targetTransform;
        /// <summary>
        /// Sorting order applied to every particle renderer in the effect; it stays -1 unless the
        /// caller passes one.
        /// </summary>
        private int _order = -1;
        /// <summary>
        /// True selects layer 13 with no masking; false selects layer 15 and turns on sprite mask
        /// interaction.
        /// </summary>
        private bool _isEvolve = true;

        public SkinEffectVfx(Func<EffectBattle> getLoadedEffectObject, Transform baseTransform, int order = -1, bool isEvolve = true)
        {
            // In recovery the fields stay at their defaults and the delegate stays null; Play also
            // returns early in that state, so the delegate is never invoked.
            if (BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            _targetTransform = baseTransform;
            _getLoadedEffectObject = getLoadedEffectObject;
            _order = order;
            _isEvolve = isEvolve;
        }

        /// <summary>
        /// エフェクトのレイヤーと、sortingOrderの設定
        /// </summary>
        public static void SetLayerAndOrder(GameObject gameObject, int layerNo, int order, bool needSetChildren = true)
        {
            // A null object is ignored, so callers can pass a missing effect root directly.
            if (gameObject == null)
            {
                return;
            }

            //自分の分
            gameObject.layer = layerNo;
            // Every object in the tree gets the layer, but only ParticleSystemRenderer components
            // get the sorting order.
            var renderer = gameObject.GetComponent<ParticleSystemRenderer>();
            if (renderer != null)
            {
                renderer.sortingOrder = order;
            }

            if (!needSetChildren)
            {
                return;
            }

            //子の分
            foreach (Transform childTransform in gameObject.transform)
            {
                // Depth-first recursion over the whole hierarchy; passing false for
                // needSetChildren stops after the root.
                SetLayerAndOrder(childTransform.gameObject, layerNo, order, needSetChildren);
            }
        }

        public override void Play()
        {
            if (BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns().IsRecovery)
            {
                return;
            }

            base.Play();

            // A null result leaves IsEnd and IsEffectEnd unchanged; UpdateEffect later sees the
            // null effect and marks it ended.
            _effectObject = _getLoadedEffectObject();
            if (_effectObject == null)
            {
                return;
            }
            _ = _effectObject.GetComponent<ParticleSystemRenderer>();
            SetLayerAndOrder(_effectObject.gameObject, _isEvolve ? 13 : 15, _order);
            if (!_isEvolve)
            {
                // Masking starts from the root's children, so a renderer on the root itself is
                // left as it is.
                SetMaskSetting(_effectObject.transform);
            }
            _effectObject.gameObject.SetActive(true);
            IsEffectEnd = false;
            // IsEnd is set straight away so the vfx flow can move on while the effect keeps
            // playing; IsEffectEnd tracks the visual end separately.
            IsEnd = true;
        }

        /// <summary>
        /// PSのマスク有効
        /// </summary>
        /// <param name="effectObject"></param>
        private void SetMaskSetting(Transform effectObject)
        {
            // Recurses through every descendant, so nested particle systems also draw only inside
            // the sprite mask.
            foreach (Transform effectChild in effectObject)
            {
                var psRenderer = effectChild.GetComponent<ParticleSystemRenderer>();
                if (psRenderer != null)
                {
                    psRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                }
                SetMaskSetting(effectChild);
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void UpdateEffect()
        {
            // With no effect object there is nothing to wait for, so the effect counts as ended.
            if (_effectObject == null)
            {
                IsEffectEnd = true;
                return;
            }
            RemoveCheck();
        }

        public void RemoveCheck()
        {
            // Returns and keeps polling while the animation or a particle system is still running.
            if (!CheckEffectEnd(_effectObject))
            {
                return;
            }

            DestroyEffect();
        }

        public void DestroyEffect()
        {
            UnityEngine.Object.Destroy(_effectObject.gameObject);
            // Unity destroys the GameObject at the end of the current frame; IsEffectEnd is set at
            // once.
            IsEffectEnd = true;
        }

        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            base.Update(dt, effectVfxList);

            if (IsEnd)
            {
                // This instance is passed on together with the list only after Play has set IsEnd.
                VfxMgr.CheckAndAddEffectVfxList(this, effectVfxList);
            }
        }

        private bool CheckEffectEnd(EffectBattle effect)
        {
            //animationObjの確認
            if (effect.AnimationObj != null)
            {
                // The animation must stop first. Once it has, its object is deactivated so it no
                // longer shows while the particles finish.
                if (effect.AnimationObj.isPlaying)
                {
                    return false;
                }
                effect.AnimationObj.gameObject.SetActive(false);
            }

            //パーティクルの確認
            foreach (Transform childEffect in effect.transform)
            {
                // Checks the root's direct children; IsAlive() by default also includes each
                // child's own sub-systems and any remaining particles, while a particle system on
                // the root itself is not checked.
                ParticleSystem particleSystem = childEffect.GetComponent<ParticleSystem>();
                if (particleSystem != null && particleSystem.IsAlive())
                {
                    return false;
                }
            }

            return true;
        }
    }
}

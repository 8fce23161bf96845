/*
 * Plays the chapter-14 epilogue. An appearance effect plays at the label's position. After 0.25
 * seconds the typewriter text starts and the base sprite fades in over 1 second. After 1.5 more
 * seconds the next-scene icon appears with its effect. Effects come from the EffectManager, which
 * LoadResources fills asynchronously, and EffectType values are indices into its list.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.ScenarioAnimation.Section14Ending
{
    /// <summary>
    /// 14章 ：エピローグ .
    /// </summary>
    public class Section14EndingToBeContinued : AnimationBase
    {
        /// <summary>
        /// エフェクトタイプ.
        /// </summary>
        private enum EffectType
        {
            Appearance = 0,
            NextSceneIcon,

            Max,
        }

        [SerializeField]
        private EffectManager _effectManager = null;

        [SerializeField]
        private UILabel _label = null;

        [SerializeField]
        private TypewriterEffect _typewriter = null;

        [SerializeField]
        private UISprite _baseSprite = null;

        [SerializeField]
        private GameObject _nextSceneIconObject = null;

        private void Awake()
        {
            // Label, base sprite and icon stay hidden until their step in the play sequence.
            _label.gameObject.SetActive(false);
            _baseSprite.gameObject.SetActive(false);
            _nextSceneIconObject.gameObject.SetActive(false);

            UIManager.GetInstance().AttachAtlas(_baseSprite.gameObject, true);
        }

        public override void LoadResources()
        {
            _effectManager.CreateEffects();
        }

        public override void UnloadResources()
        {
            _effectManager.DestroyEffects();
        }

        protected override IEnumerator DerivedPlayCoroutine()
        {
            PlayAppearanceEffect();

            yield return new WaitForSeconds(0.25f);

            PlayTextAppearanceAnimation();
            PlayBaseSpriteAppearanceAnimation();

            yield return new WaitForSeconds(1.5f);

            DisplayNextSceneIcon();
        }

        private Effect GetEffect(EffectType effectType)
        {
            return _effectManager.Get((int)effectType);
        }

        private void PlayAppearanceEffect()
        {
            Effect effect = GetEffect(EffectType.Appearance);
            // Moves the effect to the label's world position before enabling it, so it appears
            // over the text.
            effect.Transform.position = _label.transform.position;
            effect.SetActive(true);
        }

        private void PlayTextAppearanceAnimation()
        {
            _label.gameObject.SetActive(true);
            // Restarts the typewriter so the text is typed from its first character on each play.
            _typewriter.ResetToBeginning();
        }

        private void PlayBaseSpriteAppearanceAnimation()
        {
            _baseSprite.gameObject.SetActive(true);

            // Setting zero alpha first makes the tween fade in from fully transparent.
            _baseSprite.alpha = 0.0f;

            TweenAlpha.Begin(_baseSprite.gameObject, 1.0f, 1.0f);
        }

        private void DisplayNextSceneIcon()
        {
            _nextSceneIconObject.gameObject.SetActive(true);

            // The icon object and its effect are turned on together.
            GetEffect(EffectType.NextSceneIcon).SetActive(true);
        }
    }
}

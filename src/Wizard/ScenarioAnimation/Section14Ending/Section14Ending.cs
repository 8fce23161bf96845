/*
 * Plays the chapter-14 ending. Still-image animations and a warp effect start first. After 6
 * seconds a logo effect plays, then a back logo sprite fades in while shrinking from double size,
 * and a front sprite is revealed by a fill sweep. About 2 seconds later the front fades out, the
 * back is cut, and a disappearance effect plays. LoadResources only starts the asynchronous
 * creation of effects and stills, and effects are looked up by EffectType index.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.ScenarioAnimation.Section14Ending
{
    /// <summary>
    /// 14章 ：エンディング .
    /// </summary>
    public class Section14Ending : AnimationBase
    {
        /// <summary>
        /// エフェクトタイプ.
        /// </summary>
        private enum EffectType
        {
            /// <summary>
            /// Values are indices into the EffectManager's serialized list, so this order must
            /// match the order of that list.
            /// </summary>
            Warp = 0,
            TitleLogoAppearance,
            TitleLogoDisappearance,

            Max,
        }

        [SerializeField]
        private EffectManager _effectManager = null;

        [SerializeField]
        private UISprite _titleLogoBackSprite = null;

        [SerializeField]
        private UISprite _titleLogoFrontSprite = null;

        [SerializeField]
        private StillAnimationController _stillAnimationController = null;

        private void Awake()
        {
            // Both logo sprites start hidden until the play sequence turns them on.
            _titleLogoBackSprite.gameObject.SetActive(false);
            _titleLogoFrontSprite.gameObject.SetActive(false);
        }

        public override void LoadResources()
        {
            // Both calls only start coroutines; the resources are ready later, when each
            // component's IsCreated flag turns true.
            _effectManager.CreateEffects();
            _stillAnimationController.CreateAnimations();
        }

        public override void UnloadResources()
        {
            _effectManager.DestroyEffects();
            _stillAnimationController.DestroyAnimations();
        }

        protected override IEnumerator DerivedPlayCoroutine()
        {
            _stillAnimationController.Play();
            GetEffect(EffectType.Warp).SetActive(true);

            // Timeline from the start of play: warp at 0s, logo effect at 6s, back logo at 6.5s,
            // front fill at 7s, front fade at 9s, disappearance at 9.3s, end at 11.3s.
            yield return new WaitForSeconds(6.0f);

            GetEffect(EffectType.TitleLogoAppearance).SetActive(true);
            yield return new WaitForSeconds(0.5f);

            PlayTitleLogoBackAppearanceAnimation();

            yield return new WaitForSeconds(0.5f);
            PlayTitleLogoFrontAppearanceAnimation();

            yield return new WaitForSeconds(2.0f);

            // Only the front fades here; the back is cut to zero 0.3 seconds later, when the
            // disappearance effect starts.
            TweenAlpha.Begin(_titleLogoFrontSprite.gameObject, 0.5f, 0.0f);

            yield return new WaitForSeconds(0.3f);

            _titleLogoBackSprite.alpha = 0.0f;
            GetEffect(EffectType.TitleLogoDisappearance).SetActive(true);

            yield return new WaitForSeconds(2.0f);
        }

        private Effect GetEffect(EffectType effectType)
        {
            return _effectManager.Get((int)effectType);
        }

        private void PlayTitleLogoBackAppearanceAnimation()
        {
            _titleLogoBackSprite.gameObject.SetActive(true);
            _titleLogoBackSprite.alpha = 0.0f;

            TweenAlpha.Begin(_titleLogoBackSprite.gameObject, 0.5f, 1.0f);
            _titleLogoBackSprite.transform.localScale = Vector3.one * 2.0f;
            // The scale tween runs alongside the alpha tween and has the same 0.5-second duration.
            iTween.ScaleTo(_titleLogoBackSprite.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutExpo));
        }

        private void PlayTitleLogoFrontAppearanceAnimation()
        {
            _titleLogoFrontSprite.gameObject.SetActive(true);

            _titleLogoFrontSprite.alpha = 1.0f;
            // The front is fully opaque but empty, and the fill tween then reveals it from 0 to 1
            // over 0.7 seconds.
            _titleLogoFrontSprite.fillAmount = 0.0f;

            // The tween targets this GameObject, so iTween sends each value to
            // UpdateTitleLogoFrontAmount by name; renaming that method stops the fill.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.7f,
                "onupdate", "UpdateTitleLogoFrontAmount",
                "easetype", iTween.EaseType.easeInQuad));
        }

        private void UpdateTitleLogoFrontAmount(float value)
        {
            _titleLogoFrontSprite.fillAmount = value;
        }
    }
}

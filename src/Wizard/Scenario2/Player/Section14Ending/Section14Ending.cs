/*
 * Plays an ending sequence of effects, a logo reveal and animated stills on fixed timings. Init
 * creates three effect packs, initializes the still manager and registers every resource handle,
 * so it must run before playback; the packs are null until then. The play coroutine hides the
 * logos, replaces any earlier effect instances with new ones and starts the stills. It then runs
 * the steps in order: warp, logo-appear effect, back logo scale-in, front logo fill, front
 * fade-out, back logo cut, and the disappear effect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player.Section14Ending
{
    public class Section14Ending : AnimationBase
    {
        [SerializeField]
        private UISprite _logoBackSprite;

        [SerializeField]
        private UISprite _logoFrontSprite;

        [SerializeField]
        private StillAnimationManager _stillAnimationManager;

        //--------------------------------------------------
        // Constant
        //--------------------------------------------------

        private const string EFFECT_ID_WARP = "cmn_ending_in_2";
        private const string EFFECT_ID_LOGO_APPEAR = "cmn_ending_logo_1";
        private const string EFFECT_ID_LOGO_DISAPPEAR = "cmn_ending_logo_2";

        /// <summary>
        /// Durations in seconds. Only the waits add to the length: 6 + 0.5 + 0.5 + 2 + 0.3 + 2 =
        /// 11.3 s from the warp to the end of the coroutine.
        /// </summary>
        private const float WARP_TIME = 6f;
        private const float LOGO_APPEAR_EFFECT_TIME = 0.5f;
        private const float LOGO_APPEAR_ANIMATION_TIME = 0.5f;
        private const float WAIT_BEFORE_LOGO_FRONT_SHOW_TIME = 0.5f;
        private const float LOGO_FRONT_APPEAR_ANIMATION_TIME = 0.7f;
        private const float WAIT_END_TIME = 2f;
        private const float LOGO_FRONT_HIDE_TIME = 0.5f;
        private const float WAIT_BEFORE_LOGO_BACK_HIDE_TIME = 0.3f;
        private const float WAIT_END_LOGO_DISAPPEAR_TIME = 2f;
        /// <summary>
        /// The back logo begins at twice its size and shrinks to normal size.
        /// </summary>
        private const float LOGO_BACK_START_SCALE = 2f;

        //--------------------------------------------------
        // Variable
        //--------------------------------------------------

        private class EffectVariablePack
        {
            /// <summary>
            /// Handle names the effect resource; Effect holds the instance most recently created
            /// from it, or null after DestroyEffect.
            /// </summary>
            public EffectHandle Handle { get; }

            public GameObject Effect { get; private set; }

            private readonly GameObject _parent;

            public EffectVariablePack(string effectId, GameObject parent)
            {
                Handle = new EffectHandle(effectId);
                _parent = parent;
            }

            public GameObject CreateEffect()
            {
                // The new instance is both stored in Effect and returned.
                return Effect = AnimationBase.CreateEffect(_parent, Handle);
            }

            public void DestroyEffect()
            {
                // The null check makes DestroyEffect safe to call repeatedly and before any
                // CreateEffect.
                if (Effect != null)
                {
                    Destroy(Effect);
                    Effect = null;
                }
            }
        }

        private EffectVariablePack _warpEffectPack;
        private EffectVariablePack _logoAppearEffectPack;
        private EffectVariablePack _logoDisappearEffectPack;
        /// <summary>
        /// Holds warp, appear and disappear in that order, so all three can be created or destroyed
        /// in one loop.
        /// </summary>
        private IReadOnlyList<EffectVariablePack> _effectVariablePacks;

        //--------------------------------------------------
        // Init
        //--------------------------------------------------

        public override void Init()
        {
            _warpEffectPack = new EffectVariablePack(EFFECT_ID_WARP, gameObject);
            _logoAppearEffectPack = new EffectVariablePack(EFFECT_ID_LOGO_APPEAR, gameObject);
            _logoDisappearEffectPack = new EffectVariablePack(EFFECT_ID_LOGO_DISAPPEAR, gameObject);
            _effectVariablePacks = new[] { _warpEffectPack, _logoAppearEffectPack, _logoDisappearEffectPack };

            // The still manager sets its ResourceHandles in its own Init, so this call must come
            // before the handles are gathered on the next line.
            _stillAnimationManager.Init();

            // Adds the three effect handles, then every still handle, to the inherited
            // ResourceHandles list.
            ResourceHandles.AddRange(_effectVariablePacks.Select(x => x.Handle).Concat(_stillAnimationManager.ResourceHandles));
        }

        //--------------------------------------------------
        // Play
        //--------------------------------------------------

        protected override IEnumerator DerivedPlayCoroutine()
        {
            // Both logos start hidden; each appear method reactivates its sprite when its turn
            // comes.
            _logoBackSprite.gameObject.SetActive(false);
            _logoFrontSprite.gameObject.SetActive(false);

            // Destroying first means a replay never leaves the previous run's effect instances
            // behind.
            DestroyEffects();
            CreateEffects();

            _stillAnimationManager.Play();

            // Activating the instance is what starts each effect; PlayEffect does no null check,
            // so CreateEffects must have run.
            PlayEffect(_warpEffectPack.Effect);
            yield return new WaitForSeconds(WARP_TIME);

            PlayEffect(_logoAppearEffectPack.Effect);
            yield return new WaitForSeconds(LOGO_APPEAR_EFFECT_TIME);
            // The back logo begins 0.5 s after the appear effect and fades and shrinks over 0.5 s.
            PlayLogoBackAppearAnimation(LOGO_APPEAR_ANIMATION_TIME);
            yield return new WaitForSeconds(WAIT_BEFORE_LOGO_FRONT_SHOW_TIME);
            // The front fill starts 0.5 s after the back animation begins, so it begins once the
            // 0.5 s back animation has run its length.
            PlayLogoFrontAppearAnimation(LOGO_FRONT_APPEAR_ANIMATION_TIME);
            yield return new WaitForSeconds(WAIT_END_TIME);

            // The front logo fades to 0 over 0.5 s, but the back logo is cut only 0.3 s later,
            // while this fade still has 0.2 s left.
            TweenAlpha.Begin(_logoFrontSprite.gameObject, LOGO_FRONT_HIDE_TIME, 0);
            yield return new WaitForSeconds(WAIT_BEFORE_LOGO_BACK_HIDE_TIME);

            // Set at once with no tween, at the same moment the disappear effect starts.
            _logoBackSprite.alpha = 0;
            PlayEffect(_logoDisappearEffectPack.Effect);
            yield return new WaitForSeconds(WAIT_END_LOGO_DISAPPEAR_TIME);
        }

        private void CreateEffects()
        {
            foreach (var x in _effectVariablePacks)
            {
                x.CreateEffect();
            }

            // ワープエフェクトにだけカメラDepthの影響を受けないようにする
            var warpTransform = _warpEffectPack.Effect.transform;
            // Only z is changed; the effect's x and y stay where CreateEffect placed them.
            var localPosition = warpTransform.localPosition;
            localPosition.z = 1f;
            warpTransform.localPosition = localPosition;
        }

        private void DestroyEffects()
        {
            foreach (var x in _effectVariablePacks)
            {
                x.DestroyEffect();
            }
        }

        //---------- Effect ----------

        private static void PlayEffect(GameObject effect)
        {
            effect.SetActive(true);
        }

        //---------- Common ----------

        // Frontから徐々に表示されるのを、Backで隠す
        private void PlayLogoBackAppearAnimation(float time)
        {
            // Alpha is reset to 0 before the tween, so each play fades in from fully transparent.
            _logoBackSprite.gameObject.SetActive(true);
            _logoBackSprite.alpha = 0;

            TweenAlpha.Begin(_logoBackSprite.gameObject, time, 1);

            // With time 0.5, the scale goes from 2 to 1 over 0.5 s with easeOutExpo, so most of
            // the shrink happens early.
            _logoBackSprite.transform.localScale = Vector3.one * LOGO_BACK_START_SCALE;
            iTween.ScaleTo(_logoBackSprite.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", time,
                "easetype", iTween.EaseType.easeOutExpo));
        }

        private void PlayLogoFrontAppearAnimation(float time)
        {
            _logoFrontSprite.gameObject.SetActive(true);
            // The front logo is fully opaque from the start; only fillAmount reveals it, beginning
            // at 0.
            _logoFrontSprite.alpha = 1;
            _logoFrontSprite.fillAmount = 0;

            // iTween calls UpdateLogoFrontAmount on this object each frame with a value going from
            // 0 to 1 on easeInQuad; nameof keeps the callback name matched to the method if it is
            // renamed.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", time,
                "onupdate", nameof(UpdateLogoFrontAmount),
                "easetype", iTween.EaseType.easeInQuad));
        }

        //--------------------------------------------------
        // Update
        //--------------------------------------------------

        private void UpdateLogoFrontAmount(float value)
        {
            _logoFrontSprite.fillAmount = value;
        }
    }
}

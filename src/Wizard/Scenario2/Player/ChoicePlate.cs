/*
 * Drives one tappable choice button in the choice window. Init sets its text and look and leaves
 * it invisible and untappable. PlayAppearAnimation fades and scales it in, and only then enables
 * its collider. PlayDisappearAnimation disables the collider before fading it out; the chosen
 * plate grows while the others shrink. Both animations run on the plate's own coroutines and call
 * their finish callback after a fixed wait rather than on tween completion.
 */
#nullable enable
using System.Collections;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class ChoicePlate : MonoBehaviour
    {
        static readonly float DEFAULT_ALPHA = 1;
        static readonly Vector2 DEFAULT_SCALE = Vector2.one;

        /// <summary>
        /// Plain text colour; past-chosen choices use the grey below instead.
        /// </summary>
        static readonly Color DEFAULT_TEXT_COLOR = new Color(1, 0.99215686f, 0.92156863f);
        static readonly Color PAST_CHOSEN_TEXT_COLOR = new Color(0.5019608f, 0.5019608f, 0.5019608f);

        static readonly float APPEAR_TIME = 0.2f;
        static readonly float APPEAR_START_ALPHA = 0;
        static readonly Vector2 APPEAR_START_SCALE = Vector2.zero;

        static readonly float DISAPPEAR_TIME = 0.2f;
        static readonly float DISAPPEAR_END_ALPHA = 0;
        static readonly Vector2 DISAPPEAR_END_SCALE = Vector2.zero;
        /// <summary>
        /// The chosen plate grows to 1.2 times its size as it fades, while every other plate
        /// shrinks to zero.
        /// </summary>
        static readonly Vector2 CHOSEN_DISAPPEAR_END_SCALE = new Vector2(1.2f, 1.2f);

        [SerializeField]
        UIWidget _widget = default!;

        [SerializeField]
        TweenAlpha _tweenAlpha = default!;

        [SerializeField]
        TweenScale _tweenScale = default!;

        [SerializeField]
        UILabel _choiceTextLabel = default!;

        [SerializeField]
        UIButton _button = default!;

        [SerializeField]
        BoxCollider _buttonCollider = default!;

        [SerializeField]
        GameObject _pastChosenMark = default!;

        /// <summary>
        /// The click callback may be null; Call is used on it rather than a direct invoke.
        /// </summary>
        public void Init(string chiceText, bool isChosenPast, System.Action? clickCallback)
        {
            EventDelegate.Set(_button.onClick, () =>
            {
                clickCallback.Call();
            });

            _choiceTextLabel.text = chiceText;
            _choiceTextLabel.color = isChosenPast ? PAST_CHOSEN_TEXT_COLOR : DEFAULT_TEXT_COLOR;
            _pastChosenMark.SetActive(isChosenPast);

            // The plate starts fully transparent with its collider off, so it can be neither seen
            // nor tapped until PlayAppearAnimation has run.
            _widget.alpha = 0;
            _buttonCollider.enabled = false;
        }

        public void PlayAppearAnimation(System.Action? finishCallback)
        {
            StartCoroutine(PlayAppearAnimationCoroutine(finishCallback));
        }

        IEnumerator PlayAppearAnimationCoroutine(System.Action? finishCallback)
        {
            PlayTweenAlpha(APPEAR_TIME, APPEAR_START_ALPHA, DEFAULT_ALPHA);
            PlayTweenScale(APPEAR_TIME, APPEAR_START_SCALE, DEFAULT_SCALE);

            // Waits for the same 0.2 seconds as the tweens instead of a tween-finished event, so
            // changing APPEAR_TIME keeps the two in step.
            yield return new WaitForSeconds(APPEAR_TIME);

            // The collider is enabled only after the full appear time, so a tap during the fade-in
            // is ignored.
            _buttonCollider.enabled = true;
            finishCallback.Call();
        }

        public void PlayDisappearAnimation(bool isChosen, System.Action? finishCallback)
        {
            StartCoroutine(PlayDisappearAnimationCoroutine(isChosen, finishCallback));
        }

        IEnumerator PlayDisappearAnimationCoroutine(bool isChosen, System.Action? finishCallback)
        {
            // The collider is turned off first, so a second tap while the plate fades cannot fire
            // the click callback again.
            _buttonCollider.enabled = false;
            PlayTweenAlpha(DISAPPEAR_TIME, DEFAULT_ALPHA, DISAPPEAR_END_ALPHA);
            Vector2 endScale = isChosen ? CHOSEN_DISAPPEAR_END_SCALE : DISAPPEAR_END_SCALE;
            PlayTweenScale(DISAPPEAR_TIME, DEFAULT_SCALE, endScale);

            yield return new WaitForSeconds(DISAPPEAR_TIME);

            finishCallback.Call();
        }

        /// <summary>
        /// ResetToBeginning before PlayForward makes the tween restart from the new from value even
        /// if it has played before.
        /// </summary>
        void PlayTweenAlpha(float time, float from, float to)
        {
            _tweenAlpha.duration = time;
            _tweenAlpha.from = from;
            _tweenAlpha.to = to;
            _tweenAlpha.ResetToBeginning();
            _tweenAlpha.PlayForward();
        }

        void PlayTweenScale(float time, Vector2 from, Vector2 to)
        {
            _tweenScale.duration = time;
            _tweenScale.from = from;
            _tweenScale.to = to;
            _tweenScale.ResetToBeginning();
            _tweenScale.PlayForward();
        }
    }
}

/*
 * Shows one scenario choice as a button that fades and scales in and out. Init sets the text,
 * colour and past-choice mark, hooks the click, and leaves the plate invisible and unclickable.
 * Fadein plays the tweens and enables the collider only once they end. Both fade-outs disable the
 * collider at once, then call the finish callback after the fade duration. The chosen plate grows
 * to _fadeoutFinishScaleWhenChosen while the others shrink to zero.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// シナリオの選択肢のプレート
    /// </summary>
    public class ScenarioChoicePlate : MonoBehaviour
    {
        /// <summary> 透明度を調整するための見た目のコンポーネント </summary>
        [SerializeField] UIWidget _widget;
        /// <summary> 透明度を変える tween </summary>
        [SerializeField] TweenAlpha _tweenAlpha;
        /// <summary> アニメーション 調整するためのtween </summary>
        [SerializeField] TweenScale _tweenScale;
        /// <summary> 選択肢のテキストラベル </summary>
        [SerializeField] UILabel _textLabel;
        /// <summary> 項目選択のボタン </summary>
        [SerializeField] UIButton _button;
        /// <summary> ボタンのobjのcollider </summary>
        [SerializeField] BoxCollider _buttonCollider;
        /// <summary> 未選択テキストの文字色 </summary>
        static readonly Color DEFAULT_CHOICE_TEXT_COLOR = new Color(255f / 255f, 253f / 255f, 235f / 255f);
        /// <summary> 選択済み項目のテキスト色 </summary>
        static readonly Color PAST_CHOSEN_CHOICE_TEXT_COLOR = new Color(128f / 255f, 128f / 255f, 128f / 255f);
        /// <summary> 選択済みのマーク </summary>
        [SerializeField] GameObject _pastChosenMark;

        /// <summary>
        /// 出るときのアニメーション時間[s]
        /// </summary>
        [Header("プランナー調整項目")]
        [SerializeField] float _fadeinDuration = .2f;

        /// <summary>
        /// 消えるときのアニメーション時間[s]
        /// </summary>
        [SerializeField] float _fadeoutDuration = .2f;

        /// <summary>
        /// 選択されて消えるときに拡大率
        /// </summary>
        [SerializeField] float _fadeoutFinishScaleWhenChosen = 1.2f;


        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="text">選択テキスト</param>
        /// <param name="isChosenPast">選択済みテキストか</param>
        /// <param name="clickCallback">クリック時に呼ばれるメソッド</param>
        public void Init(string text, bool isChosenPast, Action clickCallback)
        {
            _textLabel.text = text;
            // Past choices use the grey colour and show the mark, so a player can tell which
            // options they picked before.
            _textLabel.color = isChosenPast ? PAST_CHOSEN_CHOICE_TEXT_COLOR : DEFAULT_CHOICE_TEXT_COLOR;
            _pastChosenMark.SetActive(isChosenPast);


            // Assigning onClick replaces any earlier handler, so calling Init again on the same
            // plate does not stack clicks. The decide sound plays before the callback runs.
            UIEventListener.Get(_button.gameObject).onClick = (g) =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                clickCallback.Call();
            };

            //初期化
            _widget.alpha = 0;
            // The plate starts hidden with its collider off, so it cannot be clicked until Fadein
            // finishes.
            _buttonCollider.enabled = false;
        }


        public void Fadein(Action finishCallback = null)
        {
            // Each public fade starts its own coroutine on this component, so the GameObject must
            // be active when it is called.
            StartCoroutine(FadeinCoroutine(finishCallback));
        }


        public void Fadeout(Action finishCallback = null)
        {
            // A finish scale of 0 makes the plate shrink from full size down to nothing while it
            // fades out.
            StartCoroutine(FadeoutCoroutine(0, finishCallback));
        }


        public void FadeoutWhenChosen(Action finishCallback = null)
        {
            // With the default 1.2, the chosen plate grows to 120% while it fades, which sets it
            // apart from the others shrinking to zero.
            StartCoroutine(FadeoutCoroutine(_fadeoutFinishScaleWhenChosen, finishCallback));
        }




        IEnumerator FadeinCoroutine(Action finishCallback)
        {
            PlayTweenAlpha(0, 1, _fadeinDuration);
            PlayTweenScale(Vector2.zero, Vector2.one, _fadeinDuration);

            yield return new WaitForSeconds(_fadeinDuration);
            // The collider is enabled only after the fade-in time has passed, so clicks during the
            // fade-in are ignored.
            _buttonCollider.enabled = true;

            finishCallback.Call();
        }




        IEnumerator FadeoutCoroutine(float finishScale, Action finishCallback)
        {
            // StartCoroutine runs this part right away, before the first yield. The collider is
            // therefore off as soon as the fade starts, which blocks a second click on this plate.
            _buttonCollider.enabled = false;
            PlayTweenAlpha(1, 0, _fadeoutDuration);
            PlayTweenScale(Vector3.one, Vector3.one * finishScale, _fadeoutDuration);

            // The finish callback runs after the fade duration in scaled time, not when the tween
            // reports it has finished.
            yield return new WaitForSeconds(_fadeoutDuration);

            finishCallback.Call();
        }


        void PlayTweenAlpha(float from, float to, float duration)
        {
            _tweenAlpha.from = from;
            _tweenAlpha.to = to;
            _tweenAlpha.duration = duration;
            // ResetToBeginning makes the tween start again from the new from value, even if it
            // played before.
            _tweenAlpha.ResetToBeginning();
            _tweenAlpha.PlayForward();
        }


        void PlayTweenScale(Vector3 from, Vector3 to, float duration)
        {
            _tweenScale.from = from;
            _tweenScale.to = to;
            _tweenScale.duration = duration;
            _tweenScale.ResetToBeginning();
            _tweenScale.PlayForward();
        }
    }
}

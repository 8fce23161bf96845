/*
 * Animates a single UILabel. Initialize applies the font size and gradient colors. PlayCoroutine
 * shows the label at zero alpha, waits, fades it in with an alpha tween, holds it, fades it out,
 * waits again and hides it. IsPlaying stays true from the start of that sequence until its last
 * step.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Wizard.ScenarioAnimation
{
    // END文字アニメーション
    public class BadEndingEndLabel : MonoBehaviour
    {
        [SerializeField] private UILabel _endLabel;

        private BadEndingEndLabelParameter _param;

        // 再生中かどうか
        public bool IsPlaying { get; private set; }

        private void Awake()
        {
            // Hidden on wake-up so the label stays invisible until a play begins.
            this._endLabel.gameObject.SetActive(false);
        }

        // 初期化処理
        public void Initialize(BadEndingEndLabelParameter param)
        {
            // The parameters are stored for PlayCoroutine, while the visual settings are applied
            // at once.
            this._param = param;

            // 指定のパラメータを設定する
            this._endLabel.fontSize = param.FontSize;
            this._endLabel.gradientTop = param.GradientTop;
            this._endLabel.gradientBottom = param.GradientBottom;
        }

        // アニメーションを再生する
        public IEnumerator PlayCoroutine()
        {
            IsPlaying = true;

            _endLabel.gameObject.SetActive(true);
            // Alpha is reset to 0 before the begin wait, so the label never shows at full opacity.
            // Example: waits of 0.5, 1, 2, 1 and 0.5 s make a 5 s run.
            this._endLabel.alpha = 0;

            // 開始待ち
            yield return new WaitForSeconds(this._param.BeginWaitTimeSec);

            // フェードイン
            yield return this.FadeInCoroutine(this._param.FadeInTimeSec);

            // 表示維持
            yield return new WaitForSeconds(this._param.DisplayTimeSec);

            // フェードアウト
            yield return this.FadeOutCoroutine(this._param.FadeOutTimeSec);

            // 終了待ち
            yield return new WaitForSeconds(this._param.EndWaitTimeSec);

            this._endLabel.gameObject.SetActive(false);

            IsPlaying = false;
        }

        // フェードインコルーチン
        private IEnumerator FadeInCoroutine(float timeSec)
        {
            // The wait is as long as the tween, so the next step starts once the tween should have
            // reached its target.
            TweenAlpha.Begin(_endLabel.gameObject, timeSec, 1);
            yield return new WaitForSeconds(timeSec);
        }

        // フェードアウトコルーチン
        private IEnumerator FadeOutCoroutine(float timeSec)
        {
            TweenAlpha.Begin(_endLabel.gameObject, timeSec, 0);
            yield return new WaitForSeconds(timeSec);
        }
    }

    /// <summary>
    /// Look and timing of the label, set in the Inspector and passed through Initialize. All times
    /// are in seconds.
    /// </summary>
    [Serializable]
    public class BadEndingEndLabelParameter
    {
        public int FontSize;            // フォントサイズ
        public Color GradientTop;       // グラデーション上の色
        public Color GradientBottom;    // グラデーション下の色
        public float BeginWaitTimeSec;  // 開始待ち（演出の一番初めから起算）
        public float FadeInTimeSec;     // フェードインにかける時間
        public float DisplayTimeSec;    // 表示しつづける時間
        public float FadeOutTimeSec;    // フェードアウトにかける時間
        public float EndWaitTimeSec;    // 終了待ち（アニメーションが終わってから演出終了するまで）
    }
}

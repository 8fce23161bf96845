/*
 * Plays one part of a war-background staging. After a serialized delay, it replays a TweenPosition
 * from the start and fires its SE and effect ids through callbacks supplied by Init. The tween's
 * finish callback, hooked in Awake, calls the same single-play routine, so once started the part
 * repeats, firing SE and effect each cycle, until Stop disables the tween. Stop also cancels a
 * pending delayed start, snaps the part back to the local origin and stops the effect. Init must
 * run before Play or Stop whenever an id is non-empty, because those ids go straight to the stored
 * callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// 戦争背景演出の演出パーツのビュークラス.
    /// </summary>
    public class WarBackgroundStagingParts : MonoBehaviour
    {
        #region SerializeField
        /// <summary>再生開始までの時間.</summary>
        [SerializeField] private float _startDelayTime;

        /// <summary>TweenPositionコンポーネント.</summary>
        [SerializeField] private TweenPosition _tweenPosition;

        /// <summary>再生するSEのID.</summary>
        [SerializeField] private string _seId;

        /// <summary>再生するエフェクトのID.</summary>
        [SerializeField] private string _effectId;
        #endregion

        /// <summary>SEのID.</summary>
        public string SeId { get { return _seId; } }

        /// <summary>エフェクトのID.</summary>
        public string EffectId { get { return _effectId; } }

        /// <summary>再生時にコールバックするサウンド再生処理.</summary>
        private Action<string> _sePlayFunc;

        /// <summary>再生時にコールバックするエフェクト再生処理.</summary>
        private Action<string> _effectPlayFunc;

        /// <summary>停止時にコールバックするエフェクト停止処理.</summary>
        private Action<string> _effectStopFunc;

        /// <summary>再生用コルーチン.</summary>
        private Coroutine _playCoroutine;

        /// <summary>
        /// Mono.Awake.
        /// </summary>
        private void Awake()
        {
            // TweenPositionの再生完了時にコールバックする関数を設定する.
            _tweenPosition.SetOnFinished(PlayOnce);
        }

        /// <summary>
        /// クラスの初期化処理を行います.
        /// </summary>
        /// <param name="sePlayFunc">再生時にコールバックするサウンド再生処理.</param>
        /// <param name="effectPlayFunc">再生時にコールバックするエフェクト再生処理.</param>
        /// <param name="effectStopFunc">停止時にコールバックするエフェクト停止処理.</param>
        public void Init(Action<string> sePlayFunc, Action<string> effectPlayFunc, Action<string> effectStopFunc)
        {
            _sePlayFunc = sePlayFunc;
            _effectPlayFunc = effectPlayFunc;
            _effectStopFunc = effectStopFunc;
        }

        /// <summary>
        /// 演出パーツを再生します.
        /// </summary>
        public void Play()
        {
            // 再生中のコルーチンを停止する.
            StopPlayCoroutine();

            // 指定時間後に再生するためのコルーチンを開始する.
            _playCoroutine = StartCoroutine(PlayCoroutine());
        }

        /// <summary>
        /// 一定時間後に演出パーツを再生するコルーチン.
        /// </summary>
        /// <returns>コルーチン情報.</returns>
        private IEnumerator PlayCoroutine()
        {
            // 開始するまで待機する.
            yield return new WaitForSeconds(_startDelayTime);

            // 1度だけ再生する.
            PlayOnce();

            // Cleared on completion, so a later StopPlayCoroutine does not try to stop a finished
            // coroutine.
            _playCoroutine = null;
        }

        /// <summary>
        /// 演出パーツを1度だけ再生します.
        /// </summary>
        private void PlayOnce()
        {
            // 演出パーツを再生する.
            _tweenPosition.enabled = true;
            // Rewinds the tween so every cycle, including those started from the finish callback,
            // begins at the first position.
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();
            // SE and effect fire on every cycle, not only on the first play.
            PlaySe();
            PlayEffect();
        }

        /// <summary>
        /// 演出パーツの再生を停止します.
        /// </summary>
        public void Stop()
        {
            // 再生中のコルーチンを停止する.
            StopPlayCoroutine();

            // 演出パーツの再生を停止する.
            _tweenPosition.enabled = false;
            // The disabled tween leaves the part wherever it stopped, so it is returned to the
            // local origin here.
            transform.localPosition = Vector3.zero;
            StopEffect();
        }

        /// <summary>
        /// 実行中の再生コルーチンが存在すれば停止します.
        /// </summary>
        private void StopPlayCoroutine()
        {
            // A null handle means no delayed start is pending, either because none was started or
            // because it already finished.
            if (_playCoroutine != null)
            {
                StopCoroutine(_playCoroutine);
                _playCoroutine = null;
            }
        }

        /// <summary>
        /// 演出に設定したサウンドを再生します.
        /// </summary>
        private void PlaySe()
        {
            // 再生するSEが設定されていなければ(文字が空なら)演出に使用していないので処理を抜ける.
            if (string.IsNullOrEmpty(_seId))
                return;

            _sePlayFunc(_seId);
        }

        /// <summary>
        /// 演出に設定したエフェクトを再生します.
        /// </summary>
        private void PlayEffect()
        {
            //再生するエフェクトが設定されていなければ(文字が空なら)演出に使用していないので処理を抜ける.
            if (string.IsNullOrEmpty(_effectId))
                return;

            _effectPlayFunc(_effectId);
        }

        /// <summary>
        /// 演出に設定したエフェクトを停止します.
        /// </summary>
        private void StopEffect()
        {
            // 再生するエフェクトが設定されていなければ(文字が空なら)演出に使用していないので処理を抜ける.
            if (string.IsNullOrEmpty(_effectId))
                return;

            // Only the effect is stopped; an SE that was already played is left as it is.
            _effectStopFunc(_effectId);
        }
    }
}

/*
 * Runs the chat's requests and its polling. A per-frame timer counts up to PollingInterval
 * seconds, then calls the event given to Init unless a request is already connecting or an error
 * dialog is open; replies can change the interval, and 0 stops it. Every request goes through
 * StartConnectCommon, which either runs quietly for polls or shows the loading indicator, and
 * drops success callbacks once Close or OnDestroy has cleared _isOpenChat. Result errors stop
 * polling, except listed codes on non-polling requests, and call the owner's error handler.
 */
using System.Linq;
using UnityEngine;
using Cute;
using static Cute.Toolbox;

namespace Wizard
{
    using static Cute.Toolbox;
    public class ChatConnectController : MonoBehaviour
    {
        // 通信エラーの際に処理を止めない定義.
        private static readonly int[] ERROR_CODE_NOT_STOP_POLLING = new int[]
        {
            207,
        };
        // チャット仕様のポーリング時間設定.
        public const int DEFAULT_POLLING_TIME = 3;
        // ポーリング停止時間.
        private const int INVALID_POLLING_TIME = 0;

        // ポーリング管理時間.
        public int PollingInterval { get; private set; } = DEFAULT_POLLING_TIME;
        // ポーリングの処理を止める.
        private bool _isPausePolling = false;
        // 定期ログ確認の通信中かどうか.
        private bool _isConnectPolling = false;
        // 定期ログ確認中に、画面を離れる場合に元に戻すために、フォースで閉じるかのフラグ.
        private bool _isActiveCenterLoading = false;
        // チャットシステムが開いているかどうか(処理止める系の処理以外で、接続エラーにより強制終了する際に使用する).
        private bool _isOpenChat = false;


        // ポーリング管理.
        private float _pollingIntervalCount;

        // ログ更新ポーリングイベント.
        private System.Action _eventOnPolling;
        // 定期ログで通信エラーが発生した時の通信.
        // ※エラーダイアログ表示後に終了させたいイベント.
        private System.Action _onConnectResultError;

        #region <公開メソッド>

        #region <初期化・終了>

        // 初期化.
        public void Init(
            System.Action eventOnPolling,
            System.Action onConnectResultError)
        {
            // This chat's own flag (another chat's Close or OnDestroy leaves it); while false, success
            // callbacks are dropped, so replies that arrive after closing are ignored.
            _isOpenChat = true;
            _eventOnPolling = eventOnPolling;
            _onConnectResultError = onConnectResultError;


            // ポーリング監視開始(新着チャットの確認など).
            UpdatePollingInterval(DEFAULT_POLLING_TIME);
            // The timer starts here at 3 seconds from zero; there is no separate start call.
            ResetPolling();
        }

        // 閉じる.
        public void Close()
        {
            if (_isConnectPolling)
            {
                // Does something only when the loading indicator flag is set, and then closes the
                // indicator without force.
                SetActiveCenterLoading(false, false);
            }
            
            // ポーリング停止.
            StopPolling();
            _isOpenChat = false;
        }
        
        #endregion

        #region <ポーリング制御>

        // ポーリングを停止する.
        public void StopPolling()
        {
            // An interval of 0 is the stopped state that UpdatePolling checks; ResetPolling and
            // ResumePolling do not undo it, only a nonzero UpdatePollingInterval does.
            PollingInterval = INVALID_POLLING_TIME;
            _pollingIntervalCount = 0f;
        }

        // ポーリング待機の経過時間を初期化する.
        // メッセージ送信時に遅延で新メッセージが取得してしまうのを防ぐため.
        public void ResetPolling()
        {
            // Unpauses as well as zeroing the wait, so a caller that paused polling is resumed by
            // this too.
            ResumePolling();
            _pollingIntervalCount = 0f;
        }

        // ポーリングの処理を止める.
        public void PausePolling()
        {
            _isPausePolling = true;
        }

        // ポーリングの処理を再開する.
        public void ResumePolling()
        {
            _isPausePolling = false;
        }

        // ポーリング更新間隔更新する.
        public void UpdatePollingInterval(int intervalTime)
        {
            // No range check: 0 from a reply halts polling like StopPolling, and a later nonzero
            // value starts it again without zeroing the count.
            PollingInterval = intervalTime;
        }

        #endregion

        #endregion

        #region <別処理へのイベント受け取り>

        private void OnDestroy()
        {
            // Covers destruction without a prior Close.
            _isOpenChat = false;
        }

        #endregion

        #region <ポーリング機能部>

        private void Update()
        {
            UpdatePolling();
        }

        // ログ更新処理.
        private void UpdatePolling()
        {
            // ポーリング設定が無効の場合は処理しない.
            // ポーリング停止中は処理しない.
            if(PollingInterval == INVALID_POLLING_TIME || _isPausePolling)
            {
                return;
            }

            // 待機時間計算.
            _pollingIntervalCount += Time.deltaTime;

            // ポーリング時間経過判定.
            if (PollingInterval <= _pollingIntervalCount)
            {
                // 通信接続できる状態か.
                if (NetworkManager.isConnect || NetworkUI.GetInstance().IsOpenErrorDialog())
                {
                    // While another request runs or an error dialog is up, the wait restarts from
                    // zero, so the next poll comes a full interval later, e.g. 3 seconds.
                    ResetPolling();
                }
                else
                {
                    // ポーリング後の処理を行う.
                    _eventOnPolling.Call();

                    // 一連の処理を開始する度に経過時間初期化してたが、通信中などして処理を行わない場合などにポーリング間隔を無視することがあったので通信開始時に初期化するようにする.
                }
            }
        }
        #endregion

        #region <通信部>

        /// <summary>
        /// Chooses error handlers by isPolling: polls skip the library's timeout, HTTP and
        /// result-code popups and show no icon, while other requests show the loading indicator.
        /// The coroutine runs on the UIManager instance, so it keeps going after this object is
        /// destroyed, which is why the success callback checks _isOpenChat.
        /// </summary>
        public void StartConnectCommon(
            NetworkTask task,
            System.Action<NetworkTask.ResultCode> callbackOnSuccess,
            bool isPolling = false)
        {
            System.Action<NetworkTask.ResultCode> onConnectFailure;
            System.Action<int> onConnectResultError;
            if (isPolling)
            {
                // 定期ログ確認の場合はデフォルト処理を行わないようにする.
                task.SkipCuteTimeOutPopup();
                task.SkipCuteHttpStatusErrorPopup();
                task.SkipAllCuteResultCodeCheckErrorPopup();

                _isConnectPolling = true;
                onConnectFailure = OnConnectFailureErrorPolling;
                onConnectResultError = OnConnectResultErrorPolling;
            }
            else
            {
                // ロード表示を行う.
                SetActiveCenterLoading(true);
                onConnectFailure = OnConnectFailureError;
                onConnectResultError = OnConnectResultError;
            }

            UIManager.GetInstance().StartCoroutine(
                NetworkManager.Connect(
                task,
                (code) =>
                {
                    if (isPolling)
                    {
                        _isConnectPolling = false;
                    }
                    else
                    {
                        SetActiveCenterLoading(false);
                    }

                    // チャットを開いている場合のみ成功処理を呼ぶようにする(強制終了している場合は呼ばないチェック).
                    if (_isOpenChat)
                    {
                        callbackOnSuccess.Call(code);
                    }
                },
                onConnectFailure,
                onConnectResultError,
                isAsync: true,
                isDialogClose: false,
                isShowIcon: !isPolling,
                isDelayRunningFalse: true)); // UI処理を停止していると、猶予を与えられないことがあり通信開始しなくなる場合があるので、後処理を行うようにする.
        }

        /// <summary>
        /// A failed poll shows nothing and keeps polling; restarting the wait makes the next try
        /// come one full interval later.
        /// </summary>
        private void OnConnectFailureErrorPolling(NetworkTask.ResultCode code)
        {
            _isConnectPolling = false;

            // 次のポーリングを少し経過させて(3秒後という感じで)ログを再取得しに行く.
            // 何も通信がないとメイン画面に戻るとすぐにログ確認をしに行こうとしていたので、間隔をちゃんと経過させる.
            ResetPolling();
        }

        private void OnConnectResultErrorPolling(int error)
        {
            if (_isOpenChat)
            {
                // The error dialog is shown only while the chat is open, but polling stops and the
                // owner's handler runs either way.
                Wizard.ErrorDialog.Dialog.Create(error);
            }
            
            _isConnectPolling = false;

            // エラーが発生した場合は、続けて通信してほしくないのでポーリング停止する.
            StopPolling();

            _onConnectResultError.Call();
        }

        private void OnConnectFailureError(NetworkTask.ResultCode code)
        {
            // A failed foreground request only hides the indicator; polling goes on unchanged.
            SetActiveCenterLoading(false);
        }

        private void OnConnectResultError(int error)
        {
            SetActiveCenterLoading(false);

            // エラー種別によってはポーリング処理は止めない.
            if (!ERROR_CODE_NOT_STOP_POLLING.Contains(error))
            {
                StopPolling();
            }

            // Runs for every result error, listed codes included.
            _onConnectResultError.Call();
        }

        #endregion
        
        // 待機画面の表示を切り替える.
        private void SetActiveCenterLoading(bool isActive, bool force = true)
        {
            // 現在の状態から変化がない場合は処理しない.
            if(_isActiveCenterLoading == isActive)
            {
                // Repeated calls with the same state do nothing, so the indicator is created or
                // closed once per change.
                return;
            }

            _isActiveCenterLoading = isActive;

            if (isActive)
            {
                UIManager.GetInstance().createInSceneCenterLoading(false, false, force);
            }
            else
            {
                UIManager.GetInstance().closeInSceneCenterLoading(force);
            }
        }
    }
}

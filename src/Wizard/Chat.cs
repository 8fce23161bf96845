/*
 * Drives the chat screen: Init wires the connection controller, the text and stamp send panels,
 * the log view and any extra action panels together, then fetches the first page of messages. The
 * start point comes from the last read message ID kept through PlayerPrefsWrapper. If too few
 * visible messages came back, older pages are pulled in a chain before the finish callback runs.
 * After that the controller's timer calls PollingChatLog to append new messages, while each send
 * pauses polling, fetches the newest log and scrolls to it. ReadyClose stops polling and marks the
 * chat closed; ExecuteClose then tears the view down.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;

namespace Wizard
{
    public class Chat : UIBase
    {
        // メッセージ取得まで最新ログ送信要求の回数.
        private const int MAX_PAST_MESSAGE_REQUEST = 30;
        // メッセージ取得まで最新ログ送信要求の回数.
        private int _pastMessageRequestCnt = 0;

        // チャットの設定(各APIなど).
        private IChatSettings _chatSettings;
        // チャットの通信管理.
        [SerializeField] private ChatConnectController _chatConnectController = null;
        // チャットのログリストUI.
        [SerializeField] private ChatLogUI _chatLogUI = null;
        // チャットの送信文字UI.
        [SerializeField] private ChatSendTextUI _chatSendTextUI = null;
        // チャットのスタンプ送信UI.
        [SerializeField] private ChatSendStampUI _sendStampUI = null;
        // チャットの送信UIのクローズエリア.
        [SerializeField] private UIEventListener _sendUICloseArea = null;
        // 報酬の外枠オブジェクト.
        [SerializeField] private RewardBase _rewardBase = null;

        #region <プロパティ>

        // チャットが追加された際の処理.
        public System.Action<ChatInfo> OnAddNewChatMessage { get; set; }
        // ミッションクリアした際の処理.
        public System.Action<List<string>> OnMissionCleared { get; set; }

        #endregion

        // ログ終了位置に訪れたか.
        private bool _isPastLogComplete = false;
        // 古い「見えている」メッセージを初期表示から何件読み込んだか.
        // 初期化時は次の表示の描画を行わせない為に遅延読み込みを行うが、見えるログが無かったり少なかったりすることがある為、足りなければ古いログを読み込む.
        // ※見えていないログの場合もメッセージIDは送られてくるが、こちらでは管理しない.
        // ※スクロール位置における挙動をシンプルにする為、1つも描画されないと永遠に過去に遡っていかないような仕様にはなっていない.
        private int _pastVisibleMessageCnt = 0;
        // ログ初期化が終了したか.
        private bool _isInitComplete = false;

        // チャットUI初期化.
        public void Init(
            IChatSettings chatSettings,
            List<IChatActionUI> chatActionUIList,
            List<int> stampList,
            NetworkDefine.MAINTENANCE_TYPE maintenanceType,
            System.Action<ChatInfo> OnFinish)
        {
            // Stored first because the send handlers, the action panels and every fetch read the
            // API settings and the PlayerPrefs key from this field. The controller Init that
            // follows already starts the 3-second polling timer, but UpdatePolling keeps
            // restarting the wait while NetworkManager.isConnect is set, which includes the first
            // fetch.
            _chatSettings = chatSettings;

            // 通信管理初期化.
            _chatConnectController.Init(
                PollingChatLog,
                OnConnectResultError);

            // 送信文字UI初期化.
            _chatSendTextUI.Init(
                    SendTextMessage,
                    OnOpenTextInputUI,
                    OnCloseTextInputUI);

            // チャットメンテナンス対象の場合はチャット送信UIを非アクティブにする.
            UIManager.SetObjectToGrey(
                _chatSendTextUI.gameObject,
                Data.MaintenanceCodeList.Contains(maintenanceType));

            // スタンプ送信UI初期化.
            _sendStampUI.Init(
                    SendStamp,
                    OnOpenStampUI,
                    OnCloseStampUI,
                    stampList);

            // ログ表示エリアUI初期化.
            _chatLogUI.Init(
                chatSettings,
                _chatConnectController,
                stampList);

            // ChatActionUIの初期化.
            foreach (var chatActionUI in chatActionUIList)
            {
                // Every action panel shares this controller and log view, and gets the same
                // fetch-and-scroll-to-newest step that follows a text or stamp send.
                chatActionUI.Init(
                    _chatSettings,
                    _chatConnectController,
                    _chatLogUI,
                    () => { AddNewChatLogAfterSendChat(); });
            }

            // 送信UI非表示のタップエリア.
            _sendUICloseArea.onClick += delegate (GameObject g)
            {
                // Tapping outside closes both send panels with no follow-up callback, so no log
                // fetch happens here.
                _chatSendTextUI.CloseInputUI(false, null);
                _sendStampUI.CloseStampList();
            };

            // チャットシステムのチャットログを初期化する(ここから通信開始).
            StartConnectChatInfo((ChatInfo chatInfo) =>
            {
                // Set only after the first page and any chained older pages have loaded.
                _isInitComplete = true;

                // OnFinish gets the ChatInfo of the first fetch, not that of any older page loaded
                // after it.
                OnFinish.Call(chatInfo);
            });
        }

        /// <summary>
        /// First half of closing: stops polling and clears the controller's open flag, so a reply
        /// still in flight no longer reaches its success callback.
        /// </summary>
        public void ReadyClose()
        {
            _chatConnectController.Close();
        }

        /// <summary>
        /// Second half of closing: shuts the log view, then destroys this GameObject with
        /// everything under it.
        /// </summary>
        public void ExecuteClose()
        {
            _chatLogUI.CloseChatLogView();
            Destroy(gameObject);
        }

        #region <別処理へのイベント受け取り>

        /// <summary>
        /// Handed to the controller in Init; it runs after a result error on any request, polling
        /// or not, including codes that keep polling alive.
        /// </summary>
        private void OnConnectResultError()
        {
            // コネクトエラーは強制的に終了する.
            // NOTE:通信しているUIの通信が終わった際に、通信中だったUIが閉じることがあるので、強制的にすべてのダイアログを閉じる.
            UIManager.GetInstance().CloseNotLatestDialogAll();
            _chatLogUI.CloseDeckView();
        }

        #region <チャット送信(文字)>

        // テキスト送信UIを開く.
        private void OnOpenTextInputUI(ChatOpenCloseAnimation openCloseAnim)
        {
            // スタンプ送信UI非表示.
            _sendStampUI.CloseStampList();
            // テキスト送信UIのアニメーションに合わせてチャットログの高さを変更.
            _chatLogUI.ChangeLogViewSizeByInputUIAnimation(openCloseAnim);
        }

        // テキスト送信UIを閉じる.
        private void OnCloseTextInputUI(ChatOpenCloseAnimation openCloseAnim)
        {
            // 送信スタンプUIが開いていない場合は、テキスト送信UIと一緒に閉じていく.
            if (!_sendStampUI.IsOpen)
            {
                // テキスト送信UIのアニメーションに合わせてチャットログの高さを変更.
                _chatLogUI.ChangeLogViewSizeByInputUIAnimation(openCloseAnim);
            }
        }

        // テキスト送信(通信開始).
        private void SendTextMessage(string text)
        {
            // テキストメッセージ送信.
            var task = new ChatPostTask(_chatSettings.ApiSettings.ApiChatPost);
            // Parameters are set by index, so text and stamp posts share one task type and
            // endpoint.
            task.SetParameter(ChatPostTask.eParameterIndex.Text, text);
            _chatConnectController.StartConnectCommon(
                task,
                (code) =>
                {
                    // Pausing freezes the controller's timer during the close animation, so a poll
                    // cannot start before the post-send fetch; that fetch calls ResetPolling
                    // itself, which also unpauses and zeros the wait.
                    _chatConnectController.PausePolling();
                    _chatSendTextUI.CloseInputUI(
                        true,
                        () =>
                        {
                            // Fetches messages newer than the last shown entry, then scrolls to
                            // the newest.
                            AddNewChatLogAfterSendChat();
                            _chatConnectController.ResumePolling();
                        });
                });
        }
        #endregion

        #region <チャット送信(スタンプ)>

        // スタンプ送信UIを開く.
        private void OnOpenStampUI(ChatOpenCloseAnimation openCloseAnim)
        {
            // テキスト送信UI非表示.
            _chatSendTextUI.CloseInputUI(false, null);
            // スタンプ送信UIのアニメーションに合わせてチャットログの高さを変更.
            _chatLogUI.ChangeLogViewSizeByInputUIAnimation(openCloseAnim);
        }

        // スタンプ送信UIを閉じる.
        private void OnCloseStampUI(ChatOpenCloseAnimation openCloseAnim)
        {
            // テキスト送信UIが開いていない場合は、スタンプ送信UIと一緒に閉じていく.
            if (!_chatSendTextUI.IsOpen)
            {
                // スタンプ送信UIのアニメーションに合わせてチャットログの高さを変更.
                _chatLogUI.ChangeLogViewSizeByInputUIAnimation(openCloseAnim);
            }
        }

        // スタンプ送信(通信開始).
        private void SendStamp(int id)
        {
            // Only the parameter slot differs from a text post; the stamp ID is sent as its
            // decimal string.
            var task = new ChatPostTask(_chatSettings.ApiSettings.ApiChatPost);
            task.SetParameter(ChatPostTask.eParameterIndex.Stamp, id.ToString());
            _chatConnectController.StartConnectCommon(
                task,
                (code) =>
                {
                    _chatConnectController.PausePolling();
                    // The fetch and the resume go to CloseStampList as its callback, while the
                    // reward dialog below is built right away without waiting for the list to
                    // close.
                    _sendStampUI.CloseStampList(() =>
                    {
                        AddNewChatLogAfterSendChat();
                        _chatConnectController.ResumePolling();
                    });

                    // お知らせ.
                    if (task.AchievedInfo != null && task.AchievedInfo._rewards.Count > 0)
                    {
                        // The dialog opens only when AchievedInfo has at least one reward; a
                        // response with missions but no rewards raises no OnMissionCleared.
                        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
                        DialogBase container = UIManager.GetInstance().CreateDialogClose();
                        container.SetSize(DialogBase.Size.M);
                        container.SetTitleLabel(Data.SystemText.Get("Story_0029"));
                        container.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

                        // The reward prefab is cloned under the dialog so it appears and goes away
                        // with it; every reward is added before EndCreate is called once.
                        RewardBase reward = NGUITools.AddChild(container.gameObject, _rewardBase.gameObject).GetComponent<RewardBase>();
                        for (int i = 0; i < task.AchievedInfo._rewards.Count; i++)
                        {
                            reward.AddReward(task.AchievedInfo._rewards[i]);
                        }

                        // 達成ミッションメッセージを送信する.
                        List<string> messages = new List<string>();
                        // Built now and captured by the close handler: one achieved_message per
                        // mission, in mission order.
                        for (int i = 0; i < task.AchievedInfo._missions.Count; i++)
                        {
                            messages.Add(task.AchievedInfo._missions[i].achieved_message);
                        }
                        // OnMissionCleared is read when the dialog closes, not when it opens, so a
                        // handler set in between still runs; with no handler the messages are
                        // dropped.
                        container.OnClose = () =>
                        {
                            if (OnMissionCleared != null)
                            {
                                OnMissionCleared(messages);
                            }
                        };

                        reward.EndCreate();
                    }
                });
        }

        #endregion

        // チャット送信した後にログを追加する処理.
        private void AddNewChatLogAfterSendChat()
        {
            // After any send the log scrolls to the newest message; polling instead calls
            // AddNewChatLog with no callback: the log follows the newest only where it showed it.
            AddNewChatLog(() =>
            {
                // Runs only after AddChatLogView has added the new entries, since AddNewChatLog
                // passes this callback through to it; on an empty reply AddNewChatLog calls it
                // directly.
                _chatLogUI.MoveNewMessagePosition();
            });
        }

        #endregion

        // チャットシステムのログを更新する描画を許可するかどうか.
        private bool GetCanUpdateUI()
        {
            // ダイアログが開いていたら更新を許可しない.
            if (UIManager.GetInstance().isOpenDialog())
            {
                return false;
            }

            // デッキ閲覧UIが開いていたら更新を許可しない.
            if (_chatLogUI.IsShowDeckView())
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Turns the log view's updates back on at the first frame where GetCanUpdateUI allows it.
        /// AddNewChatLog passes the same check to AddChatLogView, so updates held back while a
        /// dialog or the deck view was open are enabled once both are gone.
        /// </summary>
        private void Update()
        {
            // 更新フラグが立っており、「更新UIを許可する条件」を満たせば更新する.
            if (!_chatLogUI.IsEnableUpdateUI && GetCanUpdateUI())
            {
                _chatLogUI.SetEnableUpdateUI();
            }
        }

        #region <定期通信(チャットログ取得)>

        // チャットログ取得ポーリング.
        private void PollingChatLog()
        {
            // isPolling makes the controller skip its timeout, HTTP and result-code popups and the
            // loading icon, and send errors to its polling handlers.
            AddNewChatLog(null, true);
        }
        
        // 初回にチャット情報を取得するための通信を行う.
        private void StartConnectChatInfo(System.Action<ChatInfo> callbackOnSuccess)
        {
            // 最後に読んだメッセージIDを取得する.
            var latestMessageId = PlayerPrefsWrapper.GetValue(_chatSettings.PlayerPrefsKeyLatestReadChatMessageId);
            // メッセージを一度でも開いていたら、最後に読んだメッセージIDの前後を取得する
            if (latestMessageId >= 0)
            {
                // Any negative stored value takes the latest-only path below instead.
                CreateChatLogReadMessage(latestMessageId, callbackOnSuccess);
            }
            // なければ、最新のログを取得する
            else
            {
                CreateChatLog(callbackOnSuccess);
            }
        }
        
        // 最後に読んだメッセージの前後からチャットログを作成する.
        private void CreateChatLogReadMessage(int latestMessageId, System.Action<ChatInfo> callbackOnSuccess)
        {
            var task = new ChatGetMessagesTask(_chatSettings.ApiSettings.ApiChatMessages);
            // BOTH is OLD | NEW (value 3), asking for messages on either side of the last read ID.
            // The first request passes the default polling time of 3, not the current
            // PollingInterval that later requests pass.
            task.SetParameter(latestMessageId, eRequestDirection.BOTH, ChatConnectController.DEFAULT_POLLING_TIME);
            _chatConnectController.StartConnectCommon(
                task,
                (code) =>
                {
                    // Every reply's wait interval replaces the polling interval; a value of 0
                    // halts polling, because the controller treats 0 as stopped.
                    ChatInfo chatInfo = task.ChatInfo;
                    // ポーリング間隔を更新する.
                    _chatConnectController.UpdatePollingInterval(chatInfo.WaitInterval);

                    // 未読メッセージIDを取得.
                    int unreadMessageId = -1;
                    {
                        List<ChatMessageInfo> visibleMessageList = chatInfo.VisibleMessageList;
                        if (visibleMessageList.Count > 0)
                        {
                            // 最後に表示しているメッセージと最新のメッセージの差分計算
                            int lastMessageId = visibleMessageList.Last().MessageId;
                            if (latestMessageId != lastMessageId)
                            {
                                // Example: visible IDs 10, 12, 15, 18 and a stored ID of 12: the
                                // last is 18, FindIndex gives 1, index becomes 2, so the first
                                // unread is 15 and 18 is saved. If 12 is not in the list,
                                // FindIndex gives -1, index 0 fails the check and the unread ID
                                // stays -1.
                                int index = visibleMessageList.FindIndex(x => x.MessageId == latestMessageId) + 1;
                                if (index > 0 && index < visibleMessageList.Count)
                                {
                                    unreadMessageId = visibleMessageList[index].MessageId;
                                }

                                // The newest visible ID is saved even when the stored ID was not
                                // found; if the stored ID is already the newest, nothing is
                                // written.
                                SaveReadLatestId(lastMessageId);
                            }
                        }
                    }

                    // 古い「見えている」メッセージを初期表示から何件読み込んだか計算.
                    _pastVisibleMessageCnt += chatInfo.VisibleMessageList.Count;
                    // ログデータの作成処理.
                    _chatLogUI.CreateChatLogView(
                            chatInfo.MessageList,
                            OnInitializeOldestLog,
                            () =>
                            {
                                // CHAT項目入力無し && 古い「見えている」メッセージが10件以下.
                                if (CheckNeedsPastVisibleMessage(chatInfo))
                                {
                                    // 古いログを探していく.
                                    AddPastChatLog(() =>
                                    {
                                        //スクロールをメッセージ表示位置にセットする.
                                        _chatLogUI.ResetScrollDefaultPosition(unreadMessageId);
                                        // The scroll is reset to the unread message only in this
                                        // branch, after the older pages were added; OnFinish waits
                                        // until the whole chain has ended.
                                        callbackOnSuccess.Call(chatInfo);
                                    });
                                }
                                else
                                {
                                    callbackOnSuccess.Call(chatInfo);
                                }
                            },
                            unreadMessageId);
                });
        }
        
        // 最新からチャットログを作成する.
        private void CreateChatLog(System.Action<ChatInfo> callbackOnSuccess)
        {
            var task = new ChatGetMessagesTask(_chatSettings.ApiSettings.ApiChatMessages);
            // First visit: only the latest page is requested and there is no unread marker, so -1
            // goes to CreateChatLogView and to the scroll reset.
            task.SetParameterLatestLog(ChatConnectController.DEFAULT_POLLING_TIME);
            _chatConnectController.StartConnectCommon(
                task,
                (code) =>
                {
                    ChatInfo chatInfo = task.ChatInfo;
                    // ポーリング間隔を更新する.
                    _chatConnectController.UpdatePollingInterval(chatInfo.WaitInterval);

                    // 最新ログのメッセージIDを保存する.
                    if (chatInfo.VisibleMessageList.Count > 0)
                    {
                        SaveReadLatestId(chatInfo.VisibleMessageList.Last().MessageId);
                    }

                    // ログデータの作成処理.
                    // 古い「見えている」メッセージを初期表示から何件読み込んだか計算.
                    _pastVisibleMessageCnt += chatInfo.VisibleMessageList.Count;
                    _chatLogUI.CreateChatLogView(
                        chatInfo.MessageList,
                        OnInitializeOldestLog,
                        () =>
                        {
                            // CHAT項目入力無し && 古い「見えている」メッセージが10件以下.
                            if (CheckNeedsPastVisibleMessage(chatInfo))
                            {
                                // 古いログを探していく.
                                AddPastChatLog(() =>
                                {
                                    // スクロールの開始位置をセットする.
                                    _chatLogUI.ResetScrollDefaultPosition(-1);
                                    callbackOnSuccess.Call(chatInfo);
                                });
                            }
                            else
                            {
                                callbackOnSuccess.Call(chatInfo);
                            }
                        },
                        -1);
                });
        }

        // 初期化終了後に古い方へ探索を開始する処理.
        private void OnInitializeOldestLog()
        {
            // Passed to CreateChatLogView as a callback. Until Init's completion sets
            // _isInitComplete it does nothing, so while initializing, older pages come only from
            // the chain that CheckNeedsPastVisibleMessage drives.
            if (_isInitComplete)
            {
                AddPastChatLog();
            }
        }

        // 古い「見えている」ログも探すか.
        private bool CheckNeedsPastVisibleMessage(ChatInfo chatInfo)
        {
            // APIを一定回数以上呼んでもログが追加されなかったらログ探索を終了する.
            if (_pastMessageRequestCnt > MAX_PAST_MESSAGE_REQUEST)
            {
                // The request count only grows in AddPastChatLog's reply, so this ends the chain
                // after the 31st older-page request; both counters are zeroed so the next chain
                // starts fresh.
                ResetPastMessageCnt();
                return false;
            }

            // Whatever ends the chain resets both counters, so the 10-message and request limits
            // apply per chain.
            bool isNeeds = NeedsPastMessage(chatInfo);
            if (!isNeeds)
            {
                ResetPastMessageCnt();
            }

            return isNeeds;
        }

        // 古い「見えている」ログが必要か.
        private bool NeedsPastMessage(ChatInfo chatInfo)
        {
            // ログ終了判定.
            if (_isPastLogComplete)
            {
                // After one OLD request came back empty, no chain continues, because this flag is
                // only ever set to true.
                return false;
            }

            // チャット入力無しメッセージの確認.
            // ※スタンプやデッキ送信などを行っていない会話のみのログが見つかる場合がある為.
            if (!chatInfo.IsIncludeInvisibleMessage)
            {
                // A batch with no invisible entries ends the search; only batches that held some
                // lead to another OLD request.
                return false;
            }

            // ログ数確認.
            // ※スクロールする(見えている)ログが無い状況は作らないようにする.
            if (_pastVisibleMessageCnt > 10)
            {
                // Example: 4 visible on the first page, then 5 from an older page makes 9 and the
                // chain goes on; 3 more makes 12, over 10, and it stops.
                return false;
            }

            return true;
        }

        // メッセージが発見できない時の最新ログ要求の回数をリセットする.
        private void ResetPastMessageCnt()
        {
            _pastVisibleMessageCnt = 0;
            _pastMessageRequestCnt = 0;
        }

        // 最近のチャットログを読み込む処理.
        // MEMO:isPollingを送る際は、他の通信による名前や画像の更新処理に干渉しないように気をつける.
        private void AddNewChatLog(System.Action callbackOnSuccess = null, bool isPolling = false)
        {
            // The ResetPolling below zeros and unpauses the poll timer before the request, so the
            // next poll waits a full interval from now, whether this call came from the timer or
            // from a send.
            var task = new ChatGetMessagesTask(_chatSettings.ApiSettings.ApiChatMessages);

            // ポーリング待機カウントの初期化.
            _chatConnectController.ResetPolling();
            // Usual case: ask for messages newer than the last entry already in the log view.
            if (_chatLogUI.ChatAllLogList.Count > 0)
            {
                // 基本的にこちらになる(チャットログが見えている状態でログを読み込む時).
                int latest = _chatLogUI.ChatAllLogList.Last().MessageId;
                // 最新ログを要求.
                task.SetParameter(latest, eRequestDirection.NEW, _chatConnectController.PollingInterval);
            }
            else {
                // MEMO:通信成功時に要求してチャットログがウインドウの高さを超えないケースがあり、
                // その場合に新着があった際に増え続けるのを防ぐため(見えていないログは大丈夫)、
                // itemListが無く、かつcurrentへの通信の場合は常に最新を要求するようにしてみる.
                // 最新ログを要求.
                task.SetParameterLatestLog(_chatConnectController.PollingInterval);
            }

            _chatConnectController.StartConnectCommon(
                task,
                (code) =>
                {
                    // Everything below runs when the reply arrives: GetCanUpdateUI is checked
                    // then, so a dialog opened while waiting holds back redraws, and
                    // OnAddNewChatMessage gets the whole ChatInfo, not only its visible list.
                    ChatInfo chatInfo = task.ChatInfo;
                    // ポーリング間隔を更新する.
                    _chatConnectController.UpdatePollingInterval(chatInfo.WaitInterval);

                    // チャットも見えないログも無いチャット.
                    if (chatInfo.MessageList.Count <= 0)
                    {
                        // An empty reply still runs the callback, so a send still scrolls, but it
                        // saves no ID and raises no OnAddNewChatMessage.
                        callbackOnSuccess.Call();
                        return;
                    }

                    // 最新ログのメッセージIDを保存する.
                    if (chatInfo.VisibleMessageList.Count > 0)
                    {
                        SaveReadLatestId(chatInfo.VisibleMessageList.Last().MessageId);
                    }

                    // ログデータの更新処理.
                    // ※このゲームでは新着が追加された時はログが最下層(最新)にあるのでcurrentへの処理は行わない.
                    _chatLogUI.AddChatLogView(chatInfo, eRequestDirection.NEW, GetCanUpdateUI(), callbackOnSuccess);

                    // 新着メッセージが追加された時の処理を呼ぶ.
                    OnAddNewChatMessage.Call(chatInfo);
                },
                isPolling);
        }

        // 現在読み込んでいるチャットログから古いチャットログを読み込む処理.
        private void AddPastChatLog(System.Action onFinish = null)
        {
            // ログ終了判定.
            if (_isPastLogComplete)
            {
                // The history already ended on an earlier empty reply; onFinish still runs so
                // initialization can complete.
                ResetPastMessageCnt();
                onFinish.Call();
                return;
            }

            // 現在表示しているログの先頭から過去ログを読み込む.
            int oldsest = _chatLogUI.ChatAllLogList[0].MessageId;
            // Expects the log view to hold at least one entry; the ID of its first entry anchors
            // the OLD request.
            var task = new ChatGetMessagesTask(_chatSettings.ApiSettings.ApiChatMessages);
            task.SetParameter(oldsest, eRequestDirection.OLD, _chatConnectController.PollingInterval);
            // 過去ログ要求.
            _chatConnectController.StartConnectCommon(
                task,
                (code) =>
                {
                    // 過去メッセージ取得APIの呼び出しが行われた.
                    _pastMessageRequestCnt++;

                    // The request count grows before the empty check, so an empty reply still
                    // counts toward MAX_PAST_MESSAGE_REQUEST, and the flag set below stops every
                    // later chain.
                    ChatInfo chatInfo = task.ChatInfo;
                    // 追加ログが無い場合.
                    if (chatInfo.MessageList.Count <= 0)
                    {
                        // 終端を超えられないように制御する.(onSuccessを通らなくする).
                        _isPastLogComplete = true;
                    }
                    // ポーリング間隔を更新する.
                    _chatConnectController.UpdatePollingInterval(chatInfo.WaitInterval);

                    // ログデータの更新処理.
                    // ※どう更新しても本体には変化を与えないので、更新OK状態を送る.
                    _chatLogUI.AddChatLogView(chatInfo, eRequestDirection.OLD, true);

                    // 古い「見えている」メッセージを初期表示から何件読み込んだか計算.
                    _pastVisibleMessageCnt += chatInfo.VisibleMessageList.Count;
                    // Each reply decides from its own ChatInfo whether one more OLD request
                    // follows; onFinish is passed down, so only the last link in the chain calls
                    // it.
                    if (CheckNeedsPastVisibleMessage(chatInfo))
                    {
                        AddPastChatLog(onFinish);
                    }
                    else
                    {
                        onFinish.Call();
                    }
                });
        }

        /// <summary>
        /// Stores the ID under the settings' PlayerPrefs key; StartConnectChatInfo reads it back on
        /// the next open to start around that message.
        /// </summary>
        private void SaveReadLatestId(int latestMessageId)
        {
            // 最新のメッセージIDを保存する.
            PlayerPrefsWrapper.SetValue(_chatSettings.PlayerPrefsKeyLatestReadChatMessageId, latestMessageId);
        }

        #endregion

        // 各UIクラスから直接通信を呼ぶと連打防止が効かない場合があるため.
        public void StartConnectCommon(
            NetworkTask task,
            System.Action<NetworkTask.ResultCode> callbackOnSuccess,
            bool isPolling = false)
        {
            // Outside requests get the same loading display, error handlers and closed-chat guard
            // as the chat's own requests.
            _chatConnectController.StartConnectCommon(task, callbackOnSuccess, isPolling);
        }

        #region <定義, 構造体>

        //=============================================
        // 定義
        //=============================================

        // リクエストの方向.
        public enum eRequestDirection
        {
            // 現在のログから取得する.
            OLD = 1,
            // 最新のログから取得する.
            NEW = 1 << 1,
            // 新古両方.
            BOTH = OLD | NEW,
        }

        #endregion
    }
}

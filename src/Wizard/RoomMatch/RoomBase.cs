/*
 * Drives the room-match lobby screen as an abstract Unity component that concrete room types
 * extend through abstract and virtual hooks. Initialize registers the static instance, copies
 * settings from the shared static RoomConnectController, picks a matching object and starts the
 * Setup coroutine. Setup loads the background, the deck lists and the player event handlers, and
 * handles a fresh entry, a return from battle or a recovery, before it signals that the view is
 * ready. Each frame, Update polls matching, runs batched UI refresh requests, and through
 * CheckMatching either starts matching once the room is ready or releases an idle room after 30
 * minutes. Static fields (ConnectController, _matchingInstance, _isReturnFromBattle,
 * _saveOpponentData) outlive one room screen and are cleared by DestroyMyRoomInfo or
 * OnSoftwareReset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using static Wizard.ToolboxGame;
using Wizard.UIFriend;

namespace Wizard.RoomMatch
{
    public abstract partial class RoomBase : MonoBehaviour
    {
        /// <summary>
        /// Has the same shape as UIManager.ChangeViewScene, which CreateChangeSceneDialog and
        /// OnClickTournamentExitButton pass to ExitOrRelease; ExitOrRelease calls it with a null
        /// sceneParam.
        /// </summary>
        public delegate void ChangeScene(UIManager.ViewScene in_NextScene, UIManager.ChangeViewSceneParam in_Param, object sceneParam);
        /// <summary>
        /// Keeps this default unless CopyConnectControllerSetting runs, which happens in Initialize
        /// only while the connection is active.
        /// </summary>
        public long SelfSleeveIdForTwoPick { get; private set; } = 3000011L;

        /// <summary>
        /// SetBgSpriteScale uses these background constants: with a 2048x1024 sprite and scale 1 it
        /// gives (56, 68, 1), and with BG_SCALE 1.25 it gives (70, 85, 1).
        /// </summary>
        private const float BG_SCALE = 1.25f;
        private const int BG_ORIGINAL_WIDTH = 2048;
        private const int BG_ORIGINAL_HEIGHT = 1024;
        private const float BG_WIDTH_SCALE = 56;
        private const float BG_HEIGHT_SCALE = 68;
        public abstract bool IsNeedStopNodeReceive();

        /// <summary>
        /// The static instance reference, set in Initialize and read by GetInstance and the static
        /// dialog-loading helpers.
        /// </summary>
        private static RoomBase _main;
        /// <summary>
        /// Shared across scenes. Initialize reads IsGathering, ConventionInfo and IsConvention from
        /// it without a null check, so it must be assigned before Initialize runs.
        /// </summary>
        public static RoomConnectController ConnectController;

        /// <summary>
        /// Chooses Setup's return-from-battle branch and makes Initialize create a new matching
        /// object. SetupFirstOnly and OnAlreadySetup set it, and DestroyMyRoomInfo and
        /// OnSoftwareReset clear it.
        /// </summary>
        protected static bool _isReturnFromBattle;

        //戦闘前の相手の表示用データ
        protected static Player _saveOpponentData;

        /// <summary>
        /// Static so it outlives the room scene. Update polls it, OnRoomReady configures it,
        /// SetupReturnFromBattle reconnects with it, and DestroyMyRoomInfo disconnects it and sets
        /// it to null.
        /// </summary>
        private static Matching _matchingInstance;

        /// <summary>
        /// Set to true by the OnRoomReady player events and cleared by OnRoomReady, which moves the
        /// state on to _isMatchingStart.
        /// </summary>
        private bool _isRoomReady = false;                                    //部屋作成が完了し、バトル開始待ちの状態

        /// <summary>
        /// Once this is true, UpdateUI drops refresh requests and CheckMatching does nothing more;
        /// Initialize resets it to false.
        /// </summary>
        private bool _isMatchingStart = false;                                //マッチングシーンを開始した

        /// <summary>
        /// Supplies the subclass assets that RunUpdateUIRequest loads before each UpdateUIBody
        /// refresh.
        /// </summary>
        abstract protected List<string> GetResourcePathList();
        /// <summary>
        /// Records every path that LoadResource has already loaded, so that later requests load
        /// only new paths; ReleaseResource removes the whole group.
        /// </summary>
        private List<string> _roomResourcePathListForUpdateUI;
        /// <summary>
        /// Holds the card assets for the open deck view. DeckViewClose releases them only after
        /// _finishLoadCardAsset is true; before that, CardLoadCoroutine releases them itself when
        /// it sees the close request.
        /// </summary>
        private List<string> _loadCardAssetList;
        private bool _finishLoadCardAsset;

        /// <summary>
        /// Starts with the background image and material in SetupBase, then gains the shader paths
        /// returned while SetupBG builds the effect, so that ReleaseResource removes all of them
        /// together.
        /// </summary>
        public List<string> RoomResourcePathList { get; set; }

        public UICardList UICardListInstance { get; private set; }

        public CardDetailUI CardDetail { get; set; }

        protected DialogBase _treasureCpDialog { get; set; }

        public DialogBase TreasureCpGradeUpConditionDialog { get; set; }

        //UI
        [SerializeField]
        private GameObject _CardDetailPrefab;
        [SerializeField]
        private GameObject _DeckViewPrefab;
        [SerializeField]
        public Wizard.UIFriend.RoomFriendTask FriendTaskClass;
        [SerializeField]
        public RoomInviteFriend RoomInviteFriendClass;
        [SerializeField]
        public GameObject m_commentDialog;
        [SerializeField]
        public GameObject _stageSelectPrefab;

        //背景等
        [SerializeField]
        private SpriteRenderer _BgSprite;
        [SerializeField]
        private GameObject _BgEffect;

        //ボタン
        private GameObject _readyButtonRoot;
        [SerializeField]
        private UISprite m_btnReady;
        [SerializeField]
        private UILabel _labelReady;
        [SerializeField]
        private UISprite m_btnCancelReady;

        [SerializeField]
        private GameObject _firstTurnSelectRoot;
        [SerializeField]
        public UIButton _firstTurnChangeButton;
        [SerializeField]
        public UIButton _firstTurnChangeButtonBG;
        [SerializeField]
        public UILabel _firstTurnLabel;
        [SerializeField]
        public UIButton ReturnTournamentButton;//大会終了時に大会会場に戻るボタン

        /// <summary>
        /// Write-only setter that does nothing when the serialized button is not assigned.
        /// </summary>
        public bool ReturnTournamentButtonVisible
        {
            set
            {
                if (ReturnTournamentButton != null)
                {
                    ReturnTournamentButton.gameObject.SetActive(value);
                }
            }
        }

        //準備中解除
        private const float WAIT_CANCEL_READY_TIME = 1f;    //---準備中解除ボタンをタッチできなくする時間(秒)

        /// <summary>
        /// Changed through SetReady. UpdateReadyButton hides the Ready button only when this is
        /// true and an opponent is present.
        /// </summary>
        private bool _isReady;                                         //準備完了を送信した状態
        /// <summary>
        /// Set when a cancel-ready request is sent and cleared in SuccessCancelReady when the
        /// server confirms it; while it is set, further cancel presses are ignored.
        /// </summary>
        private bool _isWaitSetupCancel;
        /// <summary>
        /// DeckCardListView clears it and DeckViewClose sets it. CardLoadCoroutine checks it after
        /// each wait, so that it can drop a view the user already closed.
        /// </summary>
        private bool _deckViewCloseRequest;                                //デッキ編成を再び押してリクエストを出す場合はtrue

        /// <summary>
        /// This coroutine runs on UIManager and not on this component, so SetReady and onClose must
        /// stop it explicitly; destroying the room does not stop it.
        /// </summary>
        private Coroutine _waitCancelReady = null;

        //ルーム情報
        [SerializeField]
        public UILabel m_labelRoomID;              //ルームID
        /// <summary>
        /// SetupDeckList hides this root for gathering rooms.
        /// </summary>
        [SerializeField]
        private GameObject _roomIdRoot;           //バグ修正で改変したため、ID表示制御がLabelを含めたroot要素になってしまっている
        [SerializeField]
        public GameObject RoomIDBaseObject;        //部屋情報背景

        /// <summary>
        /// Makes AttachEvent run its handler wiring once per instance. Setup resets it to false
        /// only on a fresh entry, so a return from battle keeps the current value.
        /// </summary>
        private bool _isEventSetting = false;

        /// <summary>
        /// Created in Initialize. SetExistOpponent starts or stops its alive checks, and onClose
        /// and ReleaseNetworkAndCreateExitDialog stop it and set it to null, after which the
        /// owner's OnExitRoom handler does nothing.
        /// </summary>
        private RoomConnectChecker _roomConnectChecker;

        /// <summary>
        /// Changed through SetExistOpponent, which also resets the ready state when the opponent
        /// leaves.
        /// </summary>
        private bool _isExistOppo;

        //会場での部屋建てかどうか
        private ConventionInfo _conventionInfo;
        public bool IsConvention { get; private set; }

        public bool IsRecoveryRoom { protected get; set; }


        /// <summary>
        /// Fetched in SetupDeckList for gathering rooms only; until then IsTournament stays false.
        /// </summary>
        private GatheringGetSelfInfoTask _gatheringGetSelfInfoTask;

        // バック用エフェクトの生成オブジェクト
        private GameObject _backEffectObject;
        //背景画像の名前
        private const string BG_IMAGE_NAME = "bg_mausoleum_1_1";

        //背景用マテリアルの名前
        private const string BG_MATERIAL_NAME = "scn_bg_mausoleum_1";

        //30分後に放置されたルームの開放を行う。
        private const float TIMEOUT_RELEASE_TIME = (60.0f * 30.0f);

        /// <summary>
        /// CheckMatching adds unscaled RealTime.deltaTime to this while the room waits, and
        /// releases the room when it reaches 60 * 30 = 1800 seconds.
        /// </summary>
        private float _roomTimeoutReleaseTimer;
        /// <summary>
        /// Set true in Setup and false by ExitOrRelease, OnRoomReady and the timeout itself, so one
        /// room is released by timeout at most once.
        /// </summary>
        private bool _roomTimeoutReleasePossible;

        public bool IsGathering { get; private set; }

        /// <summary>
        /// Each link is null-checked, so this is false before SetupDeckList has fetched the
        /// gathering info and for rooms that are not gatherings.
        /// </summary>
        public bool IsTournament
        {
            get
            {
                return _gatheringGetSelfInfoTask != null &&
                       _gatheringGetSelfInfoTask.Info != null &&
                       _gatheringGetSelfInfoTask.Info.Rule != null &&
                       _gatheringGetSelfInfoTask.Info.Rule.Type == GatheringRule.eType.TOURNAMENT;
            }
        }

        /// <summary>
        /// Becomes true when the idle timer in CheckMatching releases the room.
        /// </summary>
        public bool IsTimeoutRelease { get; private set; }

        /// <summary>
        /// Switched by the static StartDialogLoading and FinishDiloagLoading, through the current
        /// instance.
        /// </summary>
        protected bool IsDialogLoading { get; private set; }

        public UIBase UIBase
        {
            get { return _roomRoot; }
        }


        /// <summary>
        /// Set when the opponent's kick event arrives or when the room is released by
        /// CreateReleaseRoomDialog.
        /// </summary>
        public bool IsReceiveExitRoom { get; private set; }

        /// <summary>
        /// Counts LoadResource calls still running, so that UpdateUIBody runs once after the last
        /// one. For example, requests in two frames raise it to 1 and then 2; the first callback
        /// lowers it to 1 and does not refresh, and the second lowers it to 0 and refreshes.
        /// </summary>
        private int _resourceLoadingCounter;


        /// <summary>
        /// UpdateUI only raises this flag, and Update consumes it once per frame, so many UpdateUI
        /// calls in one frame lead to a single load and refresh.
        /// </summary>
        private bool _isUpdateUIRequest;

        /// <summary>
        /// Set by the OnReadyViewScene callback at the end of Setup or in the recovery timeout.
        /// CheckMatching will not call OnRoomReady until it is true.
        /// </summary>
        private bool _isFinishReadyViewScene;

        public static bool IsMatchingFinish;

        private RoomRoot _roomRoot;

        /// <summary>
        /// Kept so that the recovery timeout in Setup can stop the rest of Setup.
        /// </summary>
        private Coroutine _setupCorutine;

        /// <summary>
        /// Setup hooks: SetupReturnFromBattle runs SetupOnlyReturnRoom, and Setup runs SetupFinish
        /// only when IsConnectSuccess holds.
        /// </summary>
        protected abstract IEnumerator SetupOnlyReturnRoom(bool isBattleEnd);
        protected abstract IEnumerator SetupFinish(bool isBattleEnd);
        /// <summary>
        /// Set by the owner's OnReceiveSetupComplete event and cleared in SetReady.
        /// WaitCancelReadyCoroutine keeps the cancel button grey until this is set.
        /// </summary>
        private bool _isReceiveSetupComplete;

        /// <summary>
        /// Subclass reactions to player events; AttachEvent wires them into the owner and opponent
        /// event holders.
        /// </summary>
        protected abstract void OnPlayerEventOwnReady();
        protected abstract void OnPlayerEventOwnReadyCancel();
        protected abstract void OnPlayerEventOwnKick();
        protected abstract void OnPlayerEventOpponentEnterRoom();
        protected abstract void OnPlayerEventOpponentExit();
        protected abstract void OnPlayerEventOpponentReady();
        protected abstract void OnPlayerEventOpponentReadyCancel();
        protected abstract void OnPlayerEventOpponentSelectDeckOpen();
        protected abstract void OnCloseRoom();
        protected abstract void AttachPlayerEvent();

        public static RoomBase GetInstance()
        {
            return _main;
        }

        /// <summary>
        /// Coroutines here call this again after each wait, because the real-time network can be
        /// destroyed while they are suspended.
        /// </summary>
        public static bool IsConnectControllerActive()
        {
            return ConnectController != null && ConnectController.IsConnect;
        }

        /// <summary>
        /// ソフトリセット時はフィールドを初期化しなければならない。(ConnectControllerは破棄する)
        /// </summary>
        public static void OnSoftwareReset()
        {
            _saveOpponentData = null;
            _isReturnFromBattle = false;
            _matchingInstance = null;
            if (IsConnectControllerActive())
            {
                ConnectController.DestroyRealTimeNetwork();
                ConnectController = null;
            }
        }

        /// <summary>
        /// True from the room-ready event until the screen is set up again, which blocks OnBtnReady
        /// and SendReady.
        /// </summary>
        public bool IsRoomReadyComplete
        {
            get { return _isRoomReady || _isMatchingStart; }
        }

        public TopBar TopBar { get; private set; }

        protected DialogBase _deckDialog { get; set; }

        /// <summary>
        /// Receives the new and the previous opponent presence; it is called only when
        /// SetExistOpponent is asked to raise events.
        /// </summary>
        abstract protected void OnChangeExistOpponent(bool exist,bool beforeValue);

        public abstract void SetPlayerAliveCheckDisp(bool disp);

        public abstract void SetOpponentAliveCheckDisp(bool disp);

        public static DialogBase DeckConfirmDialog { get; set; }

        /// <summary>
        /// Loads only the paths not yet recorded. For example, with [A, B] loaded, a request for
        /// [B, C] loads [C] and appends it to the record. An empty difference calls onFinish at
        /// once, in the same call, and the loading coroutine runs on UIManager, so its lifetime
        /// follows UIManager and not this component.
        /// </summary>
        protected void LoadResource(List<string> pathList, Action onFinish)
        {
            var newLoadList = pathList.Except(_roomResourcePathListForUpdateUI).ToList();
            if (newLoadList.Count == 0)
            {
                onFinish.Call();
                return;
            }

            UIManager.GetInstance().StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(newLoadList, () =>
            {
                _roomResourcePathListForUpdateUI.AddRange(newLoadList);
                onFinish.Call();
            }, true));
        }

        /// <summary>
        /// Raises the pending counter before loading and lowers it in the callback, so the refresh
        /// waits for overlapping loads.
        /// </summary>
        private void RunUpdateUIRequest()
        {
            _resourceLoadingCounter++;
            LoadResource(GetResourcePathList(), () =>
            {
                _resourceLoadingCounter--;
                if (_resourceLoadingCounter <= 0)
                {
                    //UIUpdate処理を行う
                    UpdateUIBody();
                }
            });
        }

        /// <summary>
        /// Only raises a flag that Update handles later, so callers can ask for refreshes freely;
        /// once matching has started, requests are dropped.
        /// </summary>
        protected void UpdateUI()
        {
            //マッチングに入っていたら、それは無効
            if (_isMatchingStart)
            {
                return;
            }

            _isUpdateUIRequest = true;
        }

        /// <summary>
        /// The base refresh sets only the ready buttons, so an override that skips base leaves them
        /// out of date.
        /// </summary>
        protected virtual void UpdateUIBody()
        {
            //準備ボタンの表示・非表示は共通処理
            UpdateReadyButton();
        }

        /// <summary>
        /// 準備ボタンの表示、非表示
        /// </summary>
        private void UpdateReadyButton()
        {
            if (IsTournamentRoomEnd()||OwnRole==RoomConnectController.PositionMode.WATCHER)
            {
                _readyButtonRoot.SetActive(false);
                return;
            }

            bool isActiveReady = true;
            if (_isExistOppo && _isReady)
            {
                isActiveReady = false;
            }

            m_btnReady.gameObject.SetActive(isActiveReady);
            m_btnCancelReady.gameObject.SetActive(!isActiveReady);
        }
        /**
	    * 相手が存在して何かをしたときに来る
	    * 特にプレイヤーが存在しなくなったときに呼ばれる
	    * 相手が準備状態を取り消した場合や色々変更点を保存する。
	    */
        protected virtual void OnChangeReady(bool ready)
        {
            //共通の処理で更新する準備ができた。
            UpdateUI();
        }
        /// <summary>
        /// Called with false from SetupFirstOnly when the own target is invalid and from the
        /// watcher branch of the owner's OnExitRoom, and with true from the owner's OnEnterRoom.
        /// </summary>
        protected virtual void OnChangeExistOwner(bool exist)
        {
            UpdateUI();
        }
        public abstract void OnInviteCancel();

        public abstract IEnumerator DisplayInviteFriendInfo(RoomMatch.RoomVisitor friend);

        /// <summary>
        /// The owner of a room that is not a tournament sees the RoomBattle_0026 text, and everyone
        /// else sees RoomBattle_0049. Tournament rooms destroy the room info and go to MyPage when
        /// the dialog closes; other rooms destroy it at once and return to the back scene on close.
        /// </summary>
        public virtual void DisconnectForceExitRoom()
        {
            SystemText systemText = Data.SystemText;
            string disMessage;

            if (OwnRole == RoomConnectController.PositionMode.OWNER && !IsTournament)
            {
                disMessage = systemText.Get("RoomBattle_0026");
            }
            else
            {
                disMessage = systemText.Get("RoomBattle_0049");
            }

            DialogBase dialogClose = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), disMessage);
            if (IsTournament)
            {
                dialogClose.OnClose = () =>
                {
                    DestroyMyRoomInfo();
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, null, null);
                };
            }
            else
            {
                SettingDialogCloseToGoBackScene(dialogClose);
            }
        }

        /// <summary>
        /// Hook run near the end of CloseAllDialog, before the shared RoomDialog closes.
        /// </summary>
        protected virtual void CloseDialog()
        {
        }

        /**
	    * マッチングが開始したときに通知される、戦闘最終設定を行う	
	    */
        protected virtual void OnMatchingStart()
        {
        }

        /**
	    * ノード受信をしていないと必ず行わなければいけない処理を行う。
	    * ノード受信後に呼ばれます
	    */
        protected virtual void SetupFinishAfterNodeParse(bool isBattleEnd)
        {
        }

        /**
	    * buffをして存在するだけでノード受信をしていなくても良い処理を実行する
	    * ここでは、NetworkControllerのセットアップが終わった状態の情報で処理をして良い
	    * 
	    * NetWorkControllerからのデータ適用情報でカバーできない情報で
	    * RoomController側でしか情報を持たないものはここで設定されている必要がある。
	    */
        protected virtual void SetupFirstOnly()
        {
            if (ConnectController.RecoveryTask != null &&
                !_roomDeckList._isRecoveryGatheringDeckListGetError)
            {
                ConnectController.RecoveryTask.ParseDeckList(DeckGroupListData);
            }

            //プレイヤーが存在しなければ
            if (!ConnectController.OwnCtrl.Target.IsValid)
            {
                OnChangeExistOwner(false);
            }

            //相手が存在しなければ
            SetExistOpponent(ConnectController.OppoCtrl.Target.IsValid, false);
            _isReturnFromBattle = true;

            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_MINE, -1);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY, -1);
        }

        /// <summary>
        /// Puts a new root object between the two ready buttons and their parent, so that both can
        /// be shown or hidden together.
        /// </summary>
        private void SetupReadyButton()
        {
            var parent = m_btnReady.transform.parent.gameObject;

            _readyButtonRoot = new GameObject();
            _readyButtonRoot.name = "ReadyButtonRoot";
            SetParent(parent, _readyButtonRoot);

            SetParent(_readyButtonRoot, m_btnReady.gameObject);
            SetParent(_readyButtonRoot, m_btnCancelReady.gameObject);
        }
        /// <summary>
        /// Assigning transform.parent keeps the world position, so the local values are saved first
        /// and put back after. The new root has no parent at first and sits at the origin, so it
        /// ends at local (0,0,0) with scale 1, and each button keeps its original local offset.
        /// </summary>
        private void SetParent(GameObject parent, GameObject child)
        {
            Vector3 pos = child.transform.localPosition;
            Vector3 scale = child.transform.localScale;

            child.transform.parent = parent.transform;
            child.transform.localPosition = pos;
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = scale;
        }

        /// <summary>
        /// The first subclass hook in Setup, run before first-turn settings and before any asset
        /// loading.
        /// </summary>
        protected virtual void SetupSoon()
        {
        }

        /// <summary>
        /// Run during a return from battle only when opponent data was saved before the battle.
        /// </summary>
        protected virtual void SetupRecovery()
        {
        }

        /// <summary>
        /// Sets up the room in order: ready buttons and first-turn settings, background loading,
        /// events, deck lists and deck viewer, then either first-entry setup or return-from-battle
        /// reconnection, SetupFinish, emote restore, recovery, node receive and the ready-view
        /// signal. If the connection is lost while a watcher waits, the method stops before
        /// IsInitializeDone and the ready-view signal.
        /// </summary>
        private IEnumerator Setup()
        {
            // Counts as after a battle when the return flag is set or when SettingOpponentDispData
            // stored opponent data.
            bool isBattleEnd = false;
            if (_isReturnFromBattle || _saveOpponentData != null)
            {
                isBattleEnd = true;
            }

            SetupReadyButton();

            SetupSoon();
            // This is null for other controller types, so the calls to OnRoomInitializeStart and
            // StartReceive are guarded.
            var controllerForOpponent = ConnectController.OppoCtrl as PlayerControllerForOpponent;

            FirstTurnSelect.UpdateFirstTurnSetting(ConnectController.FirstTurnType);

            if (_firstTurnSelectRoot != null)
            {
                _firstTurnSelectRoot.gameObject.SetActive(ConnectController.IsEnableTurnSelect);
            }

            if (controllerForOpponent != null)
            {
                // Paired with StartReceive further down, after SetupFinish and RecoveryRoom have
                // run.
                controllerForOpponent.OnRoomInitializeStart();
            }

            // Loads the background and registers this instance with ConnectController before
            // events are attached.
            yield return SetupBase();

            // Resetting this only on a fresh entry lets AttachEvent wire handlers on a new room,
            // while a return from battle keeps the value it has.
            if (!_isReturnFromBattle)
            {
                _isEventSetting = false;
            }

            AttachEvent();
            SetPlayerAliveCheckDisp(false);
            SetOpponentAliveCheckDisp(false);

            // The idle-release timer starts over each time the room is set up.
            _roomTimeoutReleaseTimer = 0;
            _roomTimeoutReleasePossible = true;
            IsTimeoutRelease = false;

            //ルーム情報を保存
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_DISPLAY_ID, ConnectController.DisplayRoomID);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_RULE, (int)BattleParameterInstance.Rule);

            //デッキリストの準備
            yield return SetupDeckList();

            InitializeDeckConfirm();

            // On a fresh entry, a watcher waits until both watching controllers have received
            // their initial watch data; a lost connection ends the wait and also ends Setup.
            if (!_isReturnFromBattle)
            {
                //観戦で入るときは初期化待ち
                if (IsConnectControllerActive() && ConnectController.PositionModeValue == RoomConnectController.PositionMode.WATCHER)
                {
                    while (IsNeedWaitInitWatch())
                    {
                        yield return null;
                    }
                }

                if (!IsConnectControllerActive())
                {
                    yield break;
                }

                //通常立ち上げ後の初期設定
                SetupFirstOnly();
            }
            else
            {
                //バトルから戻ってきた場合
                yield return StartCoroutine(SetupReturnFromBattle(isBattleEnd));
            }

            //Gungnirのパケット送受信判定用にタイプスタンプ更新
            UpdateLastGungnirSuccessTime();

            // onClose sets the HUD scene back to Home.
            VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.RoomMatchRobby);

            // Skipped when the connection is inactive or the connect result is ERROR or
            // CONNECT_ERROR.
            if (IsConnectSuccess)
            {
                yield return StartCoroutine(SetupFinish(isBattleEnd));
            }
            //バトル終了時にemoteを再送信
            SetupCommentRestore(isBattleEnd);

            // Saved opponent data is cleared here, after SetupReturnFromBattle has used it.
            _saveOpponentData = null;

            // Applies the recovered first turn and the multi-deck win lists before node receiving
            // starts.
            if (RecoveryTask != null && IsConnectControllerActive())
            {
                yield return StartCoroutine(RecoveryRoom());
            }

            if (controllerForOpponent != null)
            {
                controllerForOpponent.StartReceive();
            }

            //ノード受信後の初期処理
            SetupFinishAfterNodeParse(isBattleEnd);

            // Clears the flag that a battle has already started.
            RoomConnectController.IsAlreadyStartBattle = false;

            // During recovery, waits until the opponent's last received sequence number reaches
            // SkipSeqNumber (for example, 48 against 50 keeps waiting), then until the stocked
            // received data is empty. If 10 seconds pass first, the timeout coroutine destroys the
            // network, stops Setup and shows an error dialog whose only button returns to the
            // title.
            if (RecoveryTask != null && IsConnectControllerActive() && controllerForOpponent != null)
            {
                // The timeout is measured on absolute time by StartTimeOutCorutine. The layer
                // callback runs first, so _isFinishReadyViewScene is set even though Setup is
                // stopped.
                var timeoutCoroutine =
                    StartCoroutine(StartTimeOutCorutine(10, () =>
                    {
                        //レイヤー合わせ
                        UIManager.GetInstance().OnReadyViewScene(true, () => { _isFinishReadyViewScene = true; },
                            null);

                        ConnectController.DestroyRealTimeNetwork();
                        StopCoroutine(_setupCorutine);

                        //エラーで終了ダイアログを出す
                        var dlg = UIManager.GetInstance().CreateDialogClose(true);
                        dlg.SetSize(DialogBase.Size.S);
                        dlg.SetTitleLabel(Data.SystemText.Get("ErrorHeader_0006"));
                        dlg.SetText(Data.SystemText.Get("Error_0006"));
                        dlg.AddButton(DialogBase.ButtonType.BackToTitle);
                        dlg.SetPanelDepth(5000);
                        dlg.SetFadeButtonEnabled(false);
                    }));

                // Leaves the loop on disconnect as well, so the timeout is then stopped below and
                // not left to fire.
                while (true)
                {
                    if (!IsConnectControllerActive())
                    {
                        break;
                    }

                    if (controllerForOpponent.LastReceiveSeqNo >= RecoveryTask.SkipSeqNumber)
                    {
                        break;
                    }

                    yield return null;
                }

                // Sequence skipping is turned off once the recovered range has been reached.
                controllerForOpponent.DisableSkipSeqNumber();

                //送信しなければいけないデータがあった場合はそれも終えてから進む
                while (RealTimeNetworkAgent.StockReceiveCount >= 1)
                {
                    yield return null;
                }

                StopCoroutine(timeoutCoroutine);

                //ノード受信後の復旧処理
                yield return StartCoroutine(RecoveryRoomAfterNodeReceive());
            }

            // Recovery info is cleared on every path that reaches this line, with or without a
            // recovery task.
            ConnectController.ClearRoomRecoveryInfo();

            // After recovery, the subclass emits its data, the room is left if the recovered
            // opponent status was offline, and a pending invite is shown when no opponent is
            // present.
            if (RecoveryTask != null)
            {
                RecoveryEndToEmitData();

                if (controllerForOpponent.IsRecoveryOpponentStatusOffLineForExitRoom)
                {
                    controllerForOpponent.ExitRoom(ConnectController.RoomID);
                }

                //招待情報があった場合は表示しておく
                if (!IsExistOppo && RecoveryTask.InviteData != null)
                {
                    // Copies the recovered invite fields into a RoomVisitor for the subclass
                    // invite display.
                    var visitor = new RoomVisitor();
                    var i = RecoveryTask.InviteData;
                    visitor.ViewerId = i.ViewerId;
                    visitor.Name = i.Name;
                    visitor.Emblem = i.EmblemId;
                    visitor.Degree = i.DegreeId;
                    visitor.Country = i.CountryCode;
                    visitor.Rank = i.Rank;
                    visitor.IsFriend = i.IsFriend;
                    visitor.IsSameGuildMember = i.IsSameGuild;

                    yield return StartCoroutine(DisplayInviteFriendInfo(visitor));
                }
            }

            // Requests a first refresh; Update carries it out on a later frame.
            UpdateUI();

            //レイヤー合わせ
            UIManager.GetInstance().OnReadyViewScene(true, () => { _isFinishReadyViewScene = true; }, null);

            //一回実行したら以後は回復しない。
            RecoveryTask = null;

            // Marks Setup as complete; Initialize reset this to false.
            IsInitializeDone = true;
        }
        /// <summary>
        /// Holds the room's deck lists; the properties below read from it.
        /// </summary>
        private RoomDeckList _roomDeckList = new RoomDeckList();

        public DeckGroupListData DeckGroupListData
        {
            get { return _roomDeckList.DeckGroupListData; }
        }

        protected ConventionDeckList ConventionDeckList
        {
            get { return _roomDeckList.ConventionDeckList; }
        }

        public bool EnableFirstViewLastUseDeck
        {
            get { return _roomDeckList.EnableFirstViewLastUseDeck; }
        }

        public List<DeckData> HoFDeckList
        {
            get { return _roomDeckList.HoFDeckList; }
        }

        public List<DeckData> WindFallDeckList
        {
            get { return _roomDeckList.WindFallDeckList; }
        }

        public List<DeckData> AvatarDeckList
        {
            get { return _roomDeckList.AvatarDeckList; }
        }

        /// <summary>
        /// For gathering rooms, fetches the player's gathering info first (which also feeds
        /// IsTournament), waits until the task reports success and hides the room ID; then builds
        /// the deck lists with that task, or with null for other rooms.
        /// </summary>
        private IEnumerator SetupDeckList()
        {
            if (ConnectController.IsGathering)
            {
                _gatheringGetSelfInfoTask = new GatheringGetSelfInfoTask(false);
                yield return UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(
                    _gatheringGetSelfInfoTask, null, null, null,
                    true, false, true, true));

                while (!_gatheringGetSelfInfoTask.IsResultSuccess)
                {
                    yield return null;
                }

                if (_roomIdRoot != null)
                {
                    _roomIdRoot.SetActive(false);
                }
            }

            yield return _roomDeckList.SetupDeckList(this, _gatheringGetSelfInfoTask);
        }

        /// <summary>
        /// Compares elapsed absolute time, not frame time, with the limit. With timer 10 it loops
        /// while 10 minus the elapsed seconds is above 0, and calls onTimeOut once 10 seconds have
        /// passed.
        /// </summary>
        private IEnumerator StartTimeOutCorutine(int timer, Action onTimeOut = null)
        {
            var oldTimer = TimeUtil.GetAbsoluteTime().Ticks;
            while (timer - NetworkUtility.GetTimeSpanSecond(oldTimer) > 0)
            {
                yield return null;
            }

            onTimeOut.Call();
        }

        /// <summary>
        /// Returns false when disconnected, so the waiting loops end. The casts expect watching
        /// controllers, which is what the WATCHER callers have.
        /// </summary>
        private bool IsNeedWaitInitWatch()
        {
            if (!IsConnectControllerActive())
            {
                return false;
            }

            var own = ConnectController.OwnCtrl as PlayerControllerForWatching;
            var oppo = ConnectController.OppoCtrl as PlayerControllerForWatching;

            if (!own.IsReceivedInitWatch || !oppo.IsReceivedInitWatch)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops the old real-time network and reconnects with the static matching object; any
        /// connect result other than NONE ends this step. It then marks the opponent present
        /// without events, waits for watcher init data, runs the subclass return hook, and puts
        /// back the opponent display data and the first turn saved before the battle.
        /// </summary>
        private IEnumerator SetupReturnFromBattle(bool isBattleEnd)
        {
            ReleaseRealTimeNetwork();
            yield return StartCoroutine(ConnectController.ReSetConnectCoroutine(_matchingInstance));

            if (ConnectController.ConnectRoomResultType != RoomConnectController.ConnectRoomResult.NONE)
            {
                yield break;
            }

            // Marks the opponent present without calling OnChangeExistOpponent; for players this
            // also starts the alive checks.
            SetExistOpponent(true, false);

            if (ConnectController.PositionModeValue == RoomConnectController.PositionMode.WATCHER)
            {
                while (IsNeedWaitInitWatch())
                {
                    yield return null;
                }
            }

            //回復情報として自分が保持して移行
            if (_saveOpponentData != null)
            {
                SetupRecovery();
            }

            //バトル終了後処理
            yield return SetupOnlyReturnRoom(isBattleEnd);

            // Overwrites the opponent target's display fields with the values captured by
            // SettingOpponentDispData.
            if (_saveOpponentData != null)
            {
                //設定を戦闘前の状態に戻す
                ConnectController.OppoCtrl.Target.Name = _saveOpponentData.Name;
                ConnectController.OppoCtrl.Target.Emblem = _saveOpponentData.Emblem;
                ConnectController.OppoCtrl.Target.Degree = _saveOpponentData.Degree;
                ConnectController.OppoCtrl.Target.Country = _saveOpponentData.Country;
                ConnectController.OppoCtrl.Target.Rank = _saveOpponentData.Rank;
                ConnectController.OppoCtrl.Target.IsOfficialUser = _saveOpponentData.IsOfficialUser;
                ConnectController.OppoCtrl.Target.HighFormatRank = _saveOpponentData.HighFormatRank;

                //ゲームからの情報で Networkに入っていないデータ
                ConnectController.OppoCtrl.Target.IsFriend =
                    PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_FRIEND);
                ConnectController.OppoCtrl.Target.IsSameGuildMember =
                    PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_SAME_GUILD);
                ConnectController.OppoCtrl.Target.IsJoinGuild =
                    PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_JOIN_GUILD);
                // The OnFirstTurn handlers store this int, and it is cast back to the enum here.
                ConnectController.FirstTurnType =
                    (RoomConnectController.FirstTurn)PlayerPrefsWrapper.GetValue(
                        PlayerPrefsWrapper.ROOM_MATCH_OWNER_IS_FIRST_TURN);
                FirstTurnSelect.UpdateFirstTurnSetting(ConnectController.FirstTurnType);
            }
            else
            {
                FirstTurnSelect.UpdateFirstTurnSetting(ConnectController.FirstTurnType);
            }

            // -1 marks no emote, so the opponent's pre-battle emote is not shown again.
            ConnectController.OppoCtrl.Target.LastEmoteId = -1;
        }

        /// <summary>
        /// Skipped for watchers and when there is no network agent.
        /// </summary>
        private void UpdateLastGungnirSuccessTime()
        {
            if (!ConnectController.IsWatch && ConnectController.NetworkAgent != null)
            {
                //Gungnirのデータ送受信状況取得
                ConnectController.NetworkAgent.UpdateLastGungnirSuccessTime();
            }
        }

        /// <summary>
        /// Copies the recovered first turn and the win-class lists for both players into their
        /// targets, then yields one frame.
        /// </summary>
        protected virtual IEnumerator RecoveryRoom()
        {
            ConnectController.FirstTurnType = ConnectController.RecoveryTask.FirstTurnType;
            FirstTurnSelect.UpdateFirstTurnSetting(ConnectController.FirstTurnType);

            //デッキ情報入力
            var own = ConnectController.OwnCtrl.Target;
            var oppo = ConnectController.OppoCtrl.Target;

            own.MultiDeckWinClassList = RecoveryTask.SelfWinClassIdList;
            oppo.MultiDeckWinClassList = RecoveryTask.OpponentWinClassIdList;
            own.MultiDeckBattleHistory = RecoveryTask.SelfWinClassListRawData;
            oppo.MultiDeckBattleHistory = RecoveryTask.OpponentWinClassListRawData;

            yield return null;
        }

        /// <summary>
        /// ノードデータの破棄が終わっている状態で行わなければいけない復旧処理
        /// </summary>
        /// <returns></returns>
        protected IEnumerator RecoveryRoomAfterNodeReceive()
        {
            if (!IsConnectControllerActive() ||
                !ConnectController.OppoCtrl.Target.NeedRoomRecoverHistoryClear)
            {
                yield break;
            }

            //部屋建てのみで送信
            if (OwnRole != RoomConnectController.PositionMode.OWNER)
            {
                yield break;
            }

            var task = new OpenRoomBattleResetHistoryTask(ConnectController);
            task.SetParameter(false);
            bool finishTask = false;
            ConnectController.OwnCtrl.ConnectAPI(task, () => { finishTask = true; });

            ConnectController.OwnCtrl.Target.ClearDeckListAndWin();
            ConnectController.OppoCtrl.Target.ClearDeckListAndWin();

            while (!finishTask)
            {
                if (!IsConnectControllerActive())
                {
                    yield break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Hook run after recovery finishes, before the offline exit and the invite display.
        /// </summary>
        protected virtual void RecoveryEndToEmitData()
        {
        }

        /// <summary>
        /// Reads the emote ids stored by the OnEmote handlers into both targets. After a battle, a
        /// player who is not watching sends the own stored emote again, so an id of 5 leads to
        /// Emote(5) and -1 sends nothing.
        /// </summary>
        private void SetupCommentRestore(bool isBattleEnd)
        {
            if (!IsConnectControllerActive() || OwnRole == RoomConnectController.PositionMode.WATCHER)
            {
                return;
            }

            ConnectController.OwnCtrl.Target.LastEmoteId =
                PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_MINE);
            ConnectController.OppoCtrl.Target.LastEmoteId =
                PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY);

            //前回の戦闘終了時間と一緒にした方がいいかもしれない
            if (isBattleEnd && !ConnectController.IsWatch &&
                ConnectController.OwnCtrl.Target.LastEmoteId != -1)
            {
                ConnectController.OwnCtrl.Emote(ConnectController.OwnCtrl.Target.LastEmoteId);
            }
        }

        //画面初期化のうち、重い処理を行う
        private IEnumerator SetupBase()
        {
            UIManager.GetInstance()._Footer.InviteIconDisp(false);

            //フォールバック用、入っていない場合は1勝で
            if (ConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Invalid)
            {
                ConnectController.BattleParameterInstance.Rule = RoomConnectController.BattleRule.Bo1;
            }

            //リソース取得
            this.RoomResourcePathList = new List<string>();
            this._roomResourcePathListForUpdateUI = new List<string>();

            RoomResourcePathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(BG_IMAGE_NAME,
                ResourcesManager.AssetLoadPathType.StoryBackground, false));
            RoomResourcePathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(BG_MATERIAL_NAME, ResourcesManager.AssetLoadPathType.Effect2D, false));

            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(RoomResourcePathList, null, true));

            SetupBG();

            // Sets the room ID label with at least five digits, padded with zeros: 42 shows
            // "00042", and 123456 shows "123456".
            if (IsConnectControllerActive())
            {
                ConnectController.RoomUIClass = this;
                ConnectController.MatchingClass = _matchingInstance;

                // 部屋IDセット
                m_labelRoomID.text = String.Format("{0:00000}", ConnectController.DisplayRoomID);
            }
        }

        /// <summary>
        /// Builds a sprite from the whole background texture with its pivot at the bottom-left and
        /// scales it at 1. The effect is created only while none exists, its shader paths are added
        /// for release, and the sprite and effect root are then scaled by BG_SCALE. AdjustBg
        /// compounds, so the guard keeps it from running twice.
        /// </summary>
        private void SetupBG()
        {
            var rm = Cute.Toolbox.ResourcesManager;
            //テクスチャを元にスプライトを生成する。
            var tex = rm.LoadObject<Texture2D>(rm.GetAssetTypePath(BG_IMAGE_NAME, Cute.ResourcesManager.AssetLoadPathType.StoryBackground, true), true, false);
            var sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            sp.name = tex.name;
            _BgSprite.sprite = sp;

            SetBgSpriteScale(_BgSprite, 1);

            // 背景エフェクトインスタンス生成
            if (_backEffectObject == null)
            {
                _backEffectObject =
                    UnityEngine.Object.Instantiate(rm.LoadObject(rm.GetAssetTypePath(
                        BG_MATERIAL_NAME,ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject);

                _backEffectObject.transform.SetParent(_BgEffect.transform);
                _backEffectObject.transform.localScale = Vector3.one * 320;
                RoomResourcePathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_backEffectObject, null, false, false));
                _backEffectObject.SetActive(true);

                AdjustBg(_BgSprite.transform, _BgEffect.transform, BG_SCALE);

                SetBgSpriteScale(_BgSprite, BG_SCALE);
            }
        }
        /// <summary>
        /// Gives the same on-screen size whatever the sprite's pixel size. A 2048x1024 rect at
        /// scale 1.25 gives (70, 85, 1), and a 1024x512 rect at scale 1 gives (112, 136, 1).
        /// </summary>
        public static void SetBgSpriteScale(SpriteRenderer spriteRenderer, float bgScale)
        {
            Rect rect = spriteRenderer.sprite.rect;
            spriteRenderer.transform.localScale =
                new Vector3(BG_ORIGINAL_WIDTH * bgScale * BG_WIDTH_SCALE / rect.width,
                            BG_ORIGINAL_HEIGHT * bgScale * BG_HEIGHT_SCALE / rect.height,
                            1);
        }

        /// <summary>
        /// Scales the sprite root's world x and y and sets z to 0, and scales the effect root's
        /// local x and y and sets z to 1. For example, position (2, -1, 5) at 1.25 becomes (2.5,
        /// -1.25, 0).
        /// </summary>
        public static void AdjustBg(Transform bgSpriteRoot, Transform bgEffectRoot, float bgScale)
        {
            Vector3 originalPosition = bgSpriteRoot.position;
            bgSpriteRoot.position = new Vector3(bgScale * originalPosition.x, bgScale * originalPosition.y, 0);

            Vector3 originalLocalScale = bgEffectRoot.localScale;
            bgEffectRoot.localScale =
                new Vector3(bgScale * originalLocalScale.x, bgScale * originalLocalScale.y, 1);
        }

        /// <summary>
        /// Must be called before Initialize, because InitializeTopBarAndSceneChange uses
        /// _roomRoot.gameObject.
        /// </summary>
        public void InitializeRoot(RoomRoot root)
        {
            _roomRoot = root;
        }

        /// <summary>
        /// Order matters: settings are copied before the top bar, which needs
        /// BattleParameterInstance, and before Setup, which needs RecoveryTask. The matching object
        /// is chosen before Setup, which uses it when returning from battle.
        /// </summary>
        public virtual void Initialize()
        {
            _main = this;
            IsInitializeDone = false;
            CommonEventHandler = new RoomCommonEventHandler(this);
            FirstTurnSelect = new RoomFirstTurnSelect(this);

            if (IsConnectControllerActive())
            {
                CopyConnectControllerSetting();
            }

            //会場かどうか
            IsGathering = ConnectController.IsGathering;
            _conventionInfo = ConnectController.ConventionInfo;
            IsConvention = ConnectController.IsConvention;

            UIEventListener.Get(m_btnReady.gameObject).onClick += OnBtnReady;
            UIEventListener.Get(m_btnCancelReady.gameObject).onClick += OnBtnCancelReady;

            if (ReturnTournamentButton != null)
            {
                UIEventListener.Get(ReturnTournamentButton.gameObject).onClick += OnClickTournamentExitButton;
            }
            FirstTurnSelect.Initialize();

            // ヘッダーとか
            InitializeTopBarAndSceneChange();

            if (ConnectController.IsConvention || ConnectController.IsGathering)
            {
                UIManager.GetInstance()._Footer.UpdateCurrentIndex(3);
            }
            else
            {
                UIManager.GetInstance()._Footer.UpdateCurrentIndex(2);
            }

            //loading消す
            UIManager.GetInstance().CloseInSceneLoadingBattle();

            _isRoomReady = false;
            _isMatchingStart = false;
            _isWaitSetupCancel = false;

            // After a battle, watchers get a new Matching_RoomWatch and players get a new matching
            // room made from the convention and gathering flags and the battle parameters; a fresh
            // entry reuses the controller's MatchingClass.
            if (_isReturnFromBattle)
            {
                //マッチングへ移る
                if (ConnectController.IsWatch)
                {
                    _matchingInstance = new Matching_RoomWatch();
                }
                else
                {
                    //新規にフラグを作って記録しなければいけないのは再戦だけ。
                    _matchingInstance = ConnectController.CreateMatchingRoom(ConnectController.IsConvention, ConnectController.IsGathering, ConnectController.BattleParameterInstance);
                }
            }
            else
            {
                _matchingInstance = ConnectController.MatchingClass;
            }

            _roomConnectChecker = new RoomConnectChecker(this, ConnectController);

            // Unity treats -1 as never sleep; onClose sets -2, the system setting, again.
            Screen.sleepTimeout = -1;

            if (RoomIDBaseObject != null)
            {
                // The room ID background is hidden in gathering rooms.
                RoomIDBaseObject.gameObject.SetActive(!IsGathering);
            }

            // The handle is kept so that the recovery timeout can stop Setup.
            _setupCorutine = StartCoroutine(Setup());
        }

        /// <summary>
        /// 参加している大会ルームが終了しているかを判定
        /// </summary>
        /// <returns></returns>
        public bool IsTournamentRoomEnd()
        {
            if (!IsTournament)
                return false;
            return ConnectController.IsTournamentSettled;
        }

        /// <summary>
        /// 共通で入れておくデータはここ。
        /// </summary>
        private void CopyConnectControllerSetting()
        {
            OwnRole = ConnectController.PositionModeValue;

            //デッキ公開ルール
            IsDeckOpenRule = ConnectController.BattleParameterInstance.IsOpenDeckRoom;

            BattleParameterInstance = ConnectController.BattleParameterInstance;

            RecoveryTask = ConnectController.RecoveryTask;

            SelfSleeveIdForTwoPick = ConnectController.SelfSleeveIdForTwoPick;
        }

        /// <summary>
        /// Creates the card detail view under this object and hides it, with a format behavior only
        /// for convention rooms. It then creates the hidden deck list view wired to DeckViewClose,
        /// and limits it to 30 cards for two-pick and 35 for Windfall; other formats keep the
        /// view's default.
        /// </summary>
        private void InitializeDeckConfirm()
        {
            int detailLayer = LayerMask.NameToLayer("Detail");

            IFormatBehavior formatBehavior = null;
            if (IsConvention)
            {
                formatBehavior = FormatBehaviorManager.Create(BattleParameterInstance.DeckFormat, _roomDeckList.ConventionDeckList);
            }

            CardDetail = Instantiate(_CardDetailPrefab).GetComponent<CardDetailUI>();
            CardDetail.transform.parent = transform;
            CardDetail.transform.localPosition = Vector3.zero;
            CardDetail.transform.localScale = Vector3.one;
            CardDetail.Initialize(detailLayer,
                FormatBehaviorManager.GetDefaultBehaviour(ConnectController.BattleParameterInstance.DeckFormat).CardMasterId, formatBehavior);
            // The flavor-text, voice and evolution buttons appear only when voice is allowed for
            // the player's own deck.
            if (EnableFlavorVoice(true))
            {
                CardDetail.IsShowFlavorTextButton = true;
                CardDetail.IsShowVoiceButton = true;
                CardDetail.IsShowEvolutionButton = true;
            }
            CardDetail.gameObject.SetActive(false);

            UICardListInstance = Instantiate(_DeckViewPrefab).GetComponent<UICardList>();
            UICardListInstance.Init(gameObject, CardDetail, null, DeckViewClose, LayerMask.LayerToName(detailLayer),true);
            UICardListInstance.SetActive(false);

            if (ConnectController.IsTwoPick)
            {
                UICardListInstance.SetMaxCardNum(30);
            }
            else if (ConnectController.BattleParameterInstance.DeckFormat == Format.Windfall)
            {
                UICardListInstance.SetMaxCardNum(35);
            }
        }

        /// <summary>
        /// Stays true while CardLoadCoroutine runs; CheckMatching will not start matching until it
        /// is false.
        /// </summary>
        protected bool IsExistLoadCoroutine { get; private set; }

        /// <summary>
        /// 指定したルールではボイス再生を抑制
        /// </summary>
        /// <param name="isLocalPlayersDeck"></param>
        /// <returns></returns>
        public bool EnableFlavorVoice(bool isLocalPlayersDeck)
        {
            if (ConnectController == null)
            {
                return true;
            }
            if (ConnectController.IsTwoPick ||
                ConnectController.BattleParameterInstance.DeckFormat == Format.Hof ||
                ConnectController.BattleParameterInstance.DeckFormat == Format.Windfall)
            {
                return false;
            }

            if (!isLocalPlayersDeck)
            {
                if (ConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo3Ban ||
                    ConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo5Ban)
                {
                    return false;
                }
            }

            if (!isLocalPlayersDeck)
            {
                if (ConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo1 ||
                    ConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo3 ||
                    ConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo5)
                {
                    if (IsConvention)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Destroys the room info at once; only the scene change waits for the dialog to close.
        /// </summary>
        protected void SettingDialogCloseToGoBackScene(DialogBase dialog)
        {
            DestroyMyRoomInfo();
            dialog.OnClose = () =>
            {
                UIManager.ViewScene scene;
                UIManager.ChangeViewSceneParam param;
                GetBackSceneAndParam(out scene, out param);
                UIManager.GetInstance().ChangeViewScene(scene, param);
            };
        }

        /// <summary>
        /// Gathering rooms go back to the Gathering scene with no parameter. Others go to MyPage
        /// with menu index 2, or 3 for conventions, and after the view changes they open the
        /// convention action menu (not for watchers) or the room-match menu.
        /// </summary>
        protected void GetBackSceneAndParam(out UIManager.ViewScene scene,
            out UIManager.ChangeViewSceneParam param)
        {
            if (IsGathering)
            {
                scene = UIManager.ViewScene.Gathering;
                param = null;
            }
            else
            {
                scene = UIManager.ViewScene.MyPage;
                param = new UIManager.ChangeViewSceneParam();

                param.MyPageMenuIndex = 2;
                if (IsConvention)
                {
                    param.MyPageMenuIndex = 3;
                }

                param.IsCutCardMotion = true;

                param.OnFinishChangeView = () =>
                {
                    if (IsConvention)
                    {
                        if (OwnRole != RoomConnectController.PositionMode.WATCHER)
                        {
                            MyPageMenu.Instance.GoToConventionActionMenu(_conventionInfo);
                        }
                    }
                    else
                    {
                        MyPageMenu.Instance.GoToRoomMatch();
                    }
                };
            }
        }

        /// <summary>
        /// Removes the current scene's back-button parameter before creating the top bar, so that
        /// its back button targets the same scene as GetBackSceneAndParam.
        /// </summary>
        private void InitializeTopBarAndSceneChange()
        {
            UIManager.ViewScene scene;
            UIManager.ChangeViewSceneParam param;
            GetBackSceneAndParam(out scene, out param);

            string topBarString = RoomRuleSetting.GetTopBarString(BattleParameterInstance,
                ConnectController.IsConvention || ConnectController.IsGathering);

            {
                UIManager.GetInstance().RemoveNowSceneBackButtonParameter();
                TopBar = UIManager.GetInstance().CreateTopBar(_roomRoot.gameObject, topBarString, scene, false, param);
            }
        }

        /// <summary>
        /// Releases the room assets, turns the back buttons on again, destroys the deck view, stops
        /// the alive checks and the cancel-ready coroutine, and restores the HUD scene and the
        /// sleep setting.
        /// </summary>
        public virtual void onClose()
        {
            ReleaseResource();

            //戻るボタンを有効に戻す
            SetFooterBackBtnEnable(true);

            if (UICardListInstance != null)
            {
                Destroy(UICardListInstance.gameObject);
            }

            if (CardDetail != null)
            {
                CardDetail.gameObject.SetActive(false);
            }

            if (_roomConnectChecker != null)
            {
                _roomConnectChecker.StopAlive();
                _roomConnectChecker = null;
            }

            //コメント系だけじゃなく、ID変わった時は全部開放
            if (IsConnectControllerActive())
            {
                // New event holders drop every handler attached by AttachEvent, so later network
                // events no longer reach this closed room.
                ConnectController.OwnCtrl.Target.EventHolder = new RoomEventHolder();
                ConnectController.OppoCtrl.Target.EventHolder = new RoomEventHolder();
            }

            if (_waitCancelReady != null)
            {
                UIManager.GetInstance().StopCoroutine(_waitCancelReady);
            }

            VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.Home);
            Screen.sleepTimeout = -2;
        }

        /// <summary>
        /// Removes both asset groups from the resource manager and empties the lists, so calling it
        /// again removes nothing.
        /// </summary>
        private void ReleaseResource()
        {
            if (RoomResourcePathList != null)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(RoomResourcePathList);
                RoomResourcePathList.Clear();
            }

            if (_roomResourcePathListForUpdateUI != null)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(_roomResourcePathListForUpdateUI);
                _roomResourcePathListForUpdateUI.Clear();
            }
        }

        /// <summary>
        /// The dialog is created first, because CreateDialog closes every other dialog. The alive
        /// checks and the network are then stopped, and if matching has started, the matching scene
        /// is told to quit without changing scenes.
        /// </summary>
        protected DialogBase ReleaseNetworkAndCreateExitDialog(string title, string msg)
        {
            var dialog = CreateDialog(title, msg);

            if (_roomConnectChecker != null)
            {
                _roomConnectChecker.StopAlive();
                _roomConnectChecker = null;
            }

            //一旦この段階でネットワークを解除する
            ReleaseRealTimeNetwork();

            if (_isMatchingStart)
            {
                Matching_Room scene = _matchingInstance as Matching_Room;
                if (scene != null)
                {
                    scene.IsStopChangeScene = true;
                    scene.isOffViewAllEnable = false;
                    scene.QuitMatching(true);
                    scene = null;
                }
            }

            return dialog;
        }

        private void ReleaseRealTimeNetwork()
        {
            if (IsConnectControllerActive())
            {
                ConnectController.DestroyRealTimeNetwork();
            }
        }

        /// <summary>
        /// 部屋作成者としてのルーム情報を解除する
        /// 戦闘で抜けた際に誤ってこれが呼ばれないように
        /// </summary>
        protected void ExitOrRelease(ChangeScene in_Change, UIManager.ViewScene in_NextScene,
            UIManager.ChangeViewSceneParam in_Param, Action onDestroyEnd = null)
        {
            _roomTimeoutReleasePossible = false;
            UIManager.GetInstance().OpenNotTouch();
            Action changeScene = () =>
            {
                LocalLog.AddRoomCreateLog("ExitOrRelease ");

                DestroyMyRoomInfo();
                UIManager.GetInstance().offNotTouch();

                if (in_Change != null)
                {
                    in_Change(in_NextScene, in_Param, null);
                }

                onDestroyEnd.Call();
            };

            if (ConnectController.OwnCtrl.Target.IsOwner && !IsTournament)
            {
                ConnectController.OwnCtrl.Target.EventHolder.OnCloseRoom = changeScene;
                ConnectController.OwnCtrl.CloseRoom();
            }
            else
            {
                ConnectController.OwnCtrl.Target.EventHolder.OnExitRoom = changeScene;
                ConnectController.OwnCtrl.ExitRoom(ConnectController.RoomID);
            }
        }

        /// <summary>
        /// Static, so it also works without a room instance, but it needs a non-null
        /// ConnectController. It releases both player controllers and the network, disconnects the
        /// matching object, and clears the two-pick deck data and the saved opponent data.
        /// </summary>
        public static void DestroyMyRoomInfo()
        {
            _isReturnFromBattle = false;
            if (ConnectController.OwnCtrl != null)
            {
                ConnectController.OwnCtrl.Release();
            }

            if (ConnectController.OppoCtrl != null)
            {
                ConnectController.OppoCtrl.Release();
            }

            ConnectController.DestroyRealTimeNetwork();

            if (_matchingInstance != null)
            {
                _matchingInstance.DisConnect();
                _matchingInstance = null;
            }
            GameMgr.GetIns().GetDataMgr()._roomTwoPickDeckData = null;
            Data.RoomTwoPickMultiDeckInfo.Reset();
            ResetOpponentData();
        }

        // ディアログを全て閉じる
        public void CloseAllDialog()
        {
            FriendTaskClass.DialogDestroy();
            RoomInviteFriendClass.DialogAllClose();
            if (AvatarAbilityDetailDialog.LiveDialog())
            {
                AvatarAbilityDetailDialog.CloseDialog();
            }

            if (_deckDialog != null)
            {
                _deckDialog.Close();
            }
            if (CardDetail != null)
            {
                CardDetail.Hide();
            }
            if (DeckConfirmDialog != null)
            {
                DeckConfirmDialog.Close();
            }

            if (_treasureCpDialog != null)
            {
                _treasureCpDialog.Close();
            }

            if (TreasureCpGradeUpConditionDialog != null)
            {
                TreasureCpGradeUpConditionDialog.Close();
            }
            CloseDialog();
            RoomConnectController.RoomDialog.CloseDialog();
        }

        /// <summary>
        /// Destroys the room info and goes straight to the back scene.
        /// </summary>
        protected void ForceCloseRoom()
        {
            DestroyMyRoomInfo();

            UIManager.ViewScene scene;
            UIManager.ChangeViewSceneParam param;
            GetBackSceneAndParam(out scene, out param);
            UIManager.GetInstance().ChangeViewScene(scene, param);
        }

        public bool IsExistOppo
        {
            get { return _isExistOppo; }
        }

        public bool IsReady
        {
            get { return _isReady; }
        }

        public RoomCommonEventHandler CommonEventHandler { get; private set; }

        /// <summary>
        /// When disconnected, this only sets presence to false, with no alive-check changes or
        /// events. Players with an opponent get alive checks; otherwise the checks stop and the
        /// player's alive indicator is hidden. Ready is reset before the flag changes, which is
        /// fine because the refresh it requests runs later in Update. Events receive the previous
        /// value.
        /// </summary>
        private void SetExistOpponent(bool exist, bool enableEventCall)
        {
            var before = _isExistOppo;

            if (!IsConnectControllerActive())
            {
                _isExistOppo = false;
                return;
            }

            if (!ConnectController.IsWatch && exist)
            {
                _roomConnectChecker.StartAlive();
            }
            else
            {
                if (_roomConnectChecker != null)
                {
                    _roomConnectChecker.StopAlive();
                }

                SetPlayerAliveCheckDisp(false);
            }

            if (exist)
            {
                RoomInviteFriendClass.DialogAllClose();
            }

            if (!exist)
            {
                SetReady(false);
            }
            _isExistOppo = exist;
            if (enableEventCall)
            {
                OnChangeExistOpponent(exist, before);
            }
        }

        public RoomFirstTurnSelect FirstTurnSelect { get; private set; }

        public RoomRoot RoomRoot
        {
            get { return _roomRoot; }
        }

        public RoomConnectController.PositionMode OwnRole { get; private set; }

        public bool IsDeckOpenRule { get; private set; }

        public BattleParameter BattleParameterInstance { get; private set; }

        public OpenRoomBattleGetRecoveryParamTask RecoveryTask { get; private set; }

        public bool IsInitializeDone { get; private set; }

        /// <summary>
        /// False when disconnected or when the connect result is ERROR or CONNECT_ERROR; any other
        /// result counts as success.
        /// </summary>
        public bool IsConnectSuccess
        {
            get
            {
                return IsConnectControllerActive() &&
                       ConnectController.ConnectRoomResultType != RoomConnectController.ConnectRoomResult.ERROR &&
                       ConnectController.ConnectRoomResultType != RoomConnectController.ConnectRoomResult.CONNECT_ERROR;
            }
        }

        public RoomConnectChecker RoomConnectChecker
        {
            get { return _roomConnectChecker; }
        }

        /// <summary>
        /// The footer and top-bar back buttons stay off while the player is ready. Becoming ready
        /// restarts the coroutine that keeps the cancel button grey, and the first-turn control and
        /// the subclass are told about the change afterwards.
        /// </summary>
        protected void SetReady(bool ready)
        {
            _isReady = ready;
            _isReceiveSetupComplete = false;
            SetFooterBackBtnEnable(!_isReady);

            if (_waitCancelReady != null)
            {
                UIManager.GetInstance().StopCoroutine(_waitCancelReady);
                _waitCancelReady = null;
            }

            if (ready)
            {
                UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, true);
                _waitCancelReady = UIManager.GetInstance().StartCoroutine(WaitCancelReadyCoroutine());
            }

            FirstTurnSelect.OnSetReady();
            OnChangeReady(ready);
        }

        /// <summary>
        /// エラー発生時にステージ選択に戻れないマッチを考慮してボタン制御を行う
        /// </summary>
        public void UpdateBackKeyEnable()
        {
            bool isBackKeyEnable = true;
            //自分が準備完了を送った後は戻れない制御
            if (IsConnectControllerActive() && ConnectController.OwnCtrl.Target.IsReady)
            {
                isBackKeyEnable = false;
            }
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = isBackKeyEnable;
        }

        protected void SetReadyButtonLabel(string text)
        {
            _labelReady.text = text;
        }

        /// <summary>
        /// Needs a UILabel in the children and a UIButton with a UISprite on the object. It sets
        /// the label colour and the button state, and resets the sprite to the button's normal
        /// sprite.
        /// </summary>
        protected void SetButtonEnable(GameObject inButtonObject, bool inIsEnable)
        {
            inButtonObject.GetComponentInChildren<UILabel>().color =
                inIsEnable ? LabelDefine.TEXT_COLOR_BUTTON_ENABLE : LabelDefine.TEXT_COLOR_BUTTON_DISABLE;

            var button = inButtonObject.GetComponent<UIButton>();
            button.isEnabled = inIsEnable;
            button.GetComponent<UISprite>().spriteName = button.normalSprite;
        }

        protected bool ReadyButtonEnable
        {
            set { SetButtonEnable(m_btnReady.gameObject, value); }
        }
        /// <summary>
        /// Does nothing before SetupReadyButton has created the root.
        /// </summary>
        protected void SetReadyButtonGameObjectActive(bool enable)
        {
            if (_readyButtonRoot != null)
            {
                _readyButtonRoot.SetActive(enable);
            }
        }

        // ボタンイベントアクセッサ
        public void DeckViewClose()
        {
            UICardListInstance.SetActive(false);

            if (_loadCardAssetList != null && _finishLoadCardAsset)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
                _loadCardAssetList = null;
            }

            _deckViewCloseRequest = true;
        }

        /// <summary>
        /// Runs the load on this component, so it stops if the room object is destroyed.
        /// </summary>
        public void DeckCardListView(DeckData deck, bool isLocalPlayersDeck)
        {
            _deckViewCloseRequest = false;
            UIManager.GetInstance().createInSceneCenterLoading(false);
            StartCoroutine(CardLoadCoroutine(deck, isLocalPlayersDeck));
        }

        /// <summary>
        /// For the opponent's deck in formats that use a sub class, the deck name is rebuilt from
        /// its two classes. Opening card detail turns the back key on and closing it restores the
        /// earlier value. After loading, a pending close or a lost connection ends the coroutine; a
        /// close seen after the one-frame wait keeps the assets, which DeckViewClose has already
        /// released.
        /// </summary>
        private IEnumerator CardLoadCoroutine(DeckData deck, bool isLocalPlayersDeck)
        {
            _finishLoadCardAsset = false;
            IsExistLoadCoroutine = true;

            {
                if (deck == null)
                {
                    IsExistLoadCoroutine = false;
                    yield break;
                }

                IList<int> targetCard;

                if (!isLocalPlayersDeck &&
                    FormatBehaviorManager.GetDefaultBehaviour(BattleParameterInstance.DeckFormat).UseSubClass)
                {
                    //デッキクラス名の作成
                    //プレイヤーのデッキ情報としては毎回新しいを使用する。
                    var classSet = new ClassSet((CardBasePrm.ClanType)deck.GetDeckClassID(),
                        (CardBasePrm.ClanType)deck.GetDeckSubClassID());

                    deck.SetDeckName(DeckUtil.CreateDefaultDeckName(classSet, true, new List<string>(),
                        BattleParameterInstance.DeckFormat, null));
                }

                targetCard = deck.GetCardIdList();
              
                deck.GetDeckName();
                UICardListInstance.RemoveData();

                var oldBackKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
                UICardListInstance.OnCardDetailOpen = () =>
                {
                    GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
                };
                UICardListInstance.OnCardDetailClose = () =>
                {
                    GameMgr.GetIns().GetInputMgr().isBackKeyEnable = oldBackKeyEnable;
                };

                // targetCard comes from GetCardIdList and is passed as a List<int>.
                _loadCardAssetList = UICardListInstance.GetLoadFileList(targetCard as List<int>);
                yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList, null, true));
                _finishLoadCardAsset = true;

                if (_deckViewCloseRequest)
                {
                    UIManager.GetInstance().closeInSceneCenterLoading();
                    Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
                    _loadCardAssetList = null;
                    IsExistLoadCoroutine = false;
                    yield break;
                }

                if (!IsConnectControllerActive())
                {
                    IsExistLoadCoroutine = false;
                    yield break;
                }

                //カード情報受信でデッキ分のカード情報(要望の確認が未確定だが、対戦相手のカード情報は見れることにする。)
                UICardListInstance.SetDeck(deck, _roomDeckList.ConventionDeckList, ConnectController.IsTwoPick);
               
                SetupDeckCardList(deck);

                yield return null;

                if (_deckViewCloseRequest)
                {
                    UIManager.GetInstance().closeInSceneCenterLoading();
                    IsExistLoadCoroutine = false;
                    yield break;
                }

                //自分のデッキのときにQRを表示するために必要
                if (isLocalPlayersDeck)
                {
                    UICardListInstance.SetQRSmallTexture();
                }

                UICardListInstance.SetActive(true);
                UIManager.GetInstance().closeInSceneCenterLoading();
            }
            IsExistLoadCoroutine = false;
        }

        /// <summary>
        /// デッキのフォーマットに応じて設定を変更する関数
        /// </summary>
        /// <param name="deck"></param>
        private void SetupDeckCardList(DeckData deck)
        {
            if (ConnectController.IsTwoPick)
            {
                UICardListInstance.SetDeckName("");
            }

            if (ConnectController.IsTwoPick)
            {
                if (ConnectController.BattleParameterInstance.IsDisplayTwoPickIcon)
                {
                    UICardListInstance.SetFormatIcon("icon_2pick");
                }
                else
                {
                    //2pickかつアイコン無効の場合は空にしてアイコンを消す
                    UICardListInstance.SetFormatIcon(string.Empty);
                }
                UICardListInstance.SetLabelPositionToNoDeckName();
            }
            else
            {
                UICardListInstance.SetFormat(deck.Format, _roomDeckList.ConventionDeckList);
            }

            if (FormatBehaviorManager.Create(BattleParameterInstance.DeckFormat, _roomDeckList.ConventionDeckList)
                .UseSubClass)
            {
                //大会用主クラス表示
                UICardListInstance.SetClassSet(new ClassSet(deck.GetDeckClassID(), deck.GetDeckSubClassID()));
            }
            else
            {
                if (BattleParameterInstance.DeckFormat == Format.MyRotation)
                {
                    //マイローテではクランをセットしない(Enumがおかしい値になるのを防ぐため)
                }
                else
                {
                    //任意ローテーションの場合に表示するクラス名の表題を設定
                    UICardListInstance.SetClan(new CardBasePrm.ClanType?((CardBasePrm.ClanType)deck.GetDeckClassID()));
                }
            }

            if (ConnectController.IsChaosFormat)
            {
                if (ConnectController.BattleParameterInstance.TwoPickFormat == TwoPickFormat.BackdraftChaos)
                {
                    UICardListInstance.SetClassName(ChaosUtil.GetDeckName(deck.GetDeckClassID(), Data.MyPageNotifications.data.RoomRule.RoomChaosNum));
                }
                else//カオス2ピック
                {
                    UICardListInstance.SetClassName(ChaosUtil.GetDeckName(Data.RoomTwoPickInfo.CandidateChaos.SelectedChaosId, Data.MyPageNotifications.data.RoomRule.RoomChaosNum));
                }

            }
            if (ConnectController.IsAvatar)
            {
                UICardListInstance.UpdataAvatarFormatDisplay(true,deck);
            }
        }

        /// <summary>
        /// Switches every footer under-button and the top-bar back button together.
        /// </summary>
        protected void SetFooterBackBtnEnable(bool in_Enable)
        {
            Footer footer = UIManager.GetInstance()._Footer;
            for (int i = 0; i < footer._underButtons.Length; i++)
            {
                footer.SetButtonEnableColorChange(i, in_Enable);
            }
            TopBar.SetBackButtonEnable(in_Enable);
        }
        /// <summary>
        /// Closes every open dialog first, so at most one room dialog from this method is shown.
        /// </summary>
        public DialogBase CreateDialog(string title, string msg, GameObject setObject = null)
        {
            CloseAllDialog();

            return RoomConnectController.RoomDialog.CreateDialog(title, msg, setObject);
        }

        /// <summary>
        /// The owner of a room that is not a tournament gets the RoomBattle_0025/0034 texts, and
        /// others get RoomBattle_0035/0036; a settled tournament replaces the body text. The
        /// confirm button starts ExitOrRelease and runs in_MoveCallBack at once, before the exit
        /// event has arrived.
        /// </summary>
        public void CreateChangeSceneDialog(UIManager.ViewScene in_NextScene,
            UIManager.ChangeViewSceneParam in_Param = null, Action in_MoveCallBack = null)
        {
            var systemText = Data.SystemText;

            CloseAllDialog();

            string alternativeText = GetAlternativeChangeSceneDialogText();
            string dialogText;

            if (ConnectController.PositionModeValue == RoomConnectController.PositionMode.OWNER && !IsTournament)
            {
                dialogText = alternativeText ?? systemText.Get("RoomBattle_0034");
                var dialog = CreateDialog(systemText.Get("RoomBattle_0025"), dialogText);
                dialog.SetButtonText(systemText.Get("RoomBattle_0038"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
                dialog.onPushButton1 = () =>
                {
                    ExitOrRelease(UIManager.GetInstance().ChangeViewScene, in_NextScene, in_Param);
                    in_MoveCallBack.Call();
                };
            }
            else
            {
                dialogText = alternativeText ?? systemText.Get("RoomBattle_0036");
                var dialog = CreateDialog(systemText.Get("RoomBattle_0035"), dialogText);
                dialog.SetButtonText(systemText.Get("RoomBattle_0037"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
                dialog.onPushButton1 = () =>
                {
                    ExitOrRelease(UIManager.GetInstance().ChangeViewScene, in_NextScene, in_Param);
                    in_MoveCallBack.Call();
                };
            }
        }

        /// <summary>
        /// Gives a replacement dialog body for a settled tournament room and null otherwise.
        /// </summary>
        protected virtual string GetAlternativeChangeSceneDialogText()
        {
            if (IsTournamentRoomEnd())
            {
                return Data.SystemText.Get("Gathering_Room_0004");
            }
            return null;
        }

        /// <summary>
        /// Ignored once the room is ready or matching has started. The base SendReady returns true,
        /// and only an override can fail; a failure in a gathering room shows the gathering error
        /// dialog and goes to MyPage. Success marks the player ready locally.
        /// </summary>
        public void OnBtnReady(GameObject g)
        {
            if (IsRoomReadyComplete)
            {
                return;
            }

            bool isSendSuccessReady = SendReady();
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            if (!isSendSuccessReady)
            {
                if (IsGathering)
                {
                    //もし会場に居る状態の切断の場合は専用のダイアログを出さなければいけない
                    ConnectController.OwnCtrl.OnGatheringErrorCloseOrExitWithDialog(Data.SystemText.Get("ErrorHeader_5304"
                   ),
                        Data.SystemText.Get("Error_5304"),
                        UIManager.ViewScene.MyPage);
                }

                return;
            }

            SetReady(true);
        }

        /// <summary>
        /// Sends the ready request and reports success without waiting for a reply.
        /// </summary>
        protected virtual bool SendReady()
        {
            if (IsRoomReadyComplete)
            {
                return true;
            }
            ConnectController.OwnCtrl.Ready();

            return true;
        }

        /// <summary>
        /// Confirms leaving a tournament room and exits through ExitOrRelease to the back scene.
        /// </summary>
        private void OnClickTournamentExitButton(GameObject obj)
        {
            var systemText = Data.SystemText;
            var dialog = CreateDialog(systemText.Get("RoomBattle_0035"), systemText.Get("Gathering_Room_0004"));
            dialog.SetButtonText(systemText.Get("RoomBattle_0037"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
            dialog.onPushButton1 = () =>
            {
                UIManager.ViewScene scene;
                UIManager.ChangeViewSceneParam param;
                GetBackSceneAndParam(out scene, out param);
                ExitOrRelease(UIManager.GetInstance().ChangeViewScene, scene, param);
            };
        }

        /// <summary>
        /// Ignored while the room is ready, matching has started or a cancel is pending. The cancel
        /// is sent and the button greyed, and the ready state is reset only when the confirmation
        /// arrives in SuccessCancelReady.
        /// </summary>
        private void OnBtnCancelReady(GameObject g)
        {
            if (_isRoomReady || _isMatchingStart || _isWaitSetupCancel)
            {
                return;
            }

            if (_isExistOppo)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL, false);
            }

            ConnectController.OwnCtrl.CancelReady();
            _isWaitSetupCancel = true;
            UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, true);
        }

        /// <summary>
        /// Acts only when a cancel is pending. The opponent's exit and kick handlers also call it,
        /// so a pending cancel does not stay open.
        /// </summary>
        private void SuccessCancelReady()
        {
            if (_isWaitSetupCancel)
            {
                SetReady(false);
                _isWaitSetupCancel = false;
                UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, false);
            }
        }

        /// <summary>
        /// Loops while under one second has passed or the setup-complete event has not arrived. A
        /// confirmation at 0.3 s keeps the button grey until just past 1 s, and one at 2.5 s keeps
        /// it grey until 2.5 s. Time.deltaTime is scaled time.
        /// </summary>
        private IEnumerator WaitCancelReadyCoroutine()
        {
            float timer = 0;
            UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, true);

            while (timer <= WAIT_CANCEL_READY_TIME || !_isReceiveSetupComplete)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            UIManager.SetObjectToGrey(m_btnCancelReady.gameObject, false);
        }
        /// <summary>
        /// Polls matching first, then sends at most one refresh request this frame, then checks the
        /// matching and idle-timer state, then shows queued room dialogs.
        /// </summary>
        protected virtual void Update()
        {
            if (_matchingInstance != null)
            {
                _matchingInstance.UpdateOffLineMatching();
            }

            if (_isUpdateUIRequest)
            {
                _isUpdateUIRequest = false;
                RunUpdateUIRequest();
            }

            CheckMatching();

            RoomConnectController.RoomDialog.DispDialog();
        }

        /// <summary>
        /// When the room is ready, matching starts once the view is ready and no card load is
        /// running. Otherwise the idle timer counts. Visitors in rooms that are not tournaments
        /// never time out, and tournaments count only when the controller enables the check. After
        /// 1800 seconds the room is released with no scene change, and the back-scene move waits
        /// for the dialog shown after the release.
        /// </summary>
        private void CheckMatching()
        {
            if (!_isMatchingStart)
            {
                if (_isRoomReady)
                {
                    //部屋レディでマッチング移行開始処理が呼ばれていない状態
                    if (_isFinishReadyViewScene && !IsExistLoadCoroutine)
                    {
                        OnRoomReady();
                    }
                }
                else
                {
                    if (!IsConnectControllerActive() || !_roomTimeoutReleasePossible)
                        return;

                    //大会の放置タイマー判定は大会のフローにのせる
                    if (!IsTournament && ConnectController.PositionModeValue == RoomConnectController.PositionMode.VISITOR)
                        return;

                    if (IsTournament && !ConnectController.IsTournamentTimeOutCheack)
                        return;

                    _roomTimeoutReleaseTimer += RealTime.deltaTime;

                    if (_roomTimeoutReleaseTimer >= TIMEOUT_RELEASE_TIME)
                    {
                        _roomTimeoutReleasePossible = false;
                        IsTimeoutRelease = true;
                        ExitOrRelease(null, UIManager.ViewScene.MyPage, null, () =>
                        {
                            CreateDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026")).OnClose = () =>
                            {
                                UIManager.ViewScene scene;
                                UIManager.ChangeViewSceneParam param;
                                GetBackSceneAndParam(out scene, out param);
                                UIManager.GetInstance().ChangeViewScene(scene, param);
                            };
                        });
                    }
                }
            }
        }
        //マッチング開始処理
        private void OnRoomReady()
        {
            _roomTimeoutReleasePossible = false;

            CloseAllDialog();

            NetworkUI.GetInstance().CloseErrorDialog();

            if (ConnectController.OwnCtrl != null && ConnectController.OwnCtrl is PlayerControllerForOwn)
            {
                ((PlayerControllerForOwn)ConnectController.OwnCtrl).StopEscapeRoomReceiveCorutineAndCloseDialog();
            }
            FriendTaskClass.DialogStop();  // フレンド招待画面停止

            // Watchers of a two-pick room set the local battle type and two-pick format
            // themselves.
            if (BattleParameterInstance.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick &&
                ConnectController.IsWatch)
            {
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomTwoPick;
                GameMgr.GetIns().GetDataMgr().TwoPickFormat = BattleParameterInstance.TwoPickFormat;
            }

            _roomConnectChecker.StopAlive();

            UIManager.GetInstance().createInSceneLoadingMatching();
            UIManager.GetInstance().closeInSceneLoading();

            int classId = GameMgr.GetIns().GetDataMgr().GetPlayerClassId();
            int deckId = GameMgr.GetIns().GetDataMgr().GetSelectDeckId();
            _matchingInstance.FirstSetting(classId, deckId, false);

            if (ConnectController.NetworkAgent != null)
            {
                // Clears the network agent's acknowledgement callback before matching.
                ConnectController.NetworkAgent.OnAck = null;
            }

            _isRoomReady = false;
            _isMatchingStart = true;
            if (IsConnectControllerActive())
            {
                ConnectController.FormatEventHandler.OnMatchingStart();
            }
            OnMatchingStart();
        }

        /// <summary>
        /// 電話などからバトル情報を経由して、すでに立ち上がっていたことだけは通知できる
        /// </summary>
        public static void OnAlreadySetup()
        {
            _isReturnFromBattle = true;
        }

        /// <summary>
        /// 戦闘前に保持していた表示用のデータを設定する
        /// 2回目移行にRoomBase_Visitorが使われる前提になっている
        /// </summary>
        public static void SettingOpponentDispData
            (bool isOwner, string name, long Emblem, int degree, string contry, int rank, bool isOfficialUser,
            int highFormatRank)
        {
            if (isOwner)
            {
                _saveOpponentData = new RoomOwner();
            }
            else
            {
                _saveOpponentData = new RoomVisitor();
            }

            _saveOpponentData.Name = name;
            _saveOpponentData.Emblem = Emblem;
            _saveOpponentData.Degree = degree;
            _saveOpponentData.Country = contry;
            _saveOpponentData.Rank = rank;
            _saveOpponentData.IsOfficialUser = isOfficialUser;
            _saveOpponentData.HighFormatRank = highFormatRank;
        }

        public static void ResetOpponentData()
        {
            _saveOpponentData = null;
        }

        /// <summary>
        /// Wires the owner and opponent event holders once per instance, then lets the subclass add
        /// its own handlers last.
        /// </summary>
        private void AttachEvent()
        {
            if (_isEventSetting)
            {
                return;
            }

            _isEventSetting = true;
            var owner = ConnectController.OwnCtrl.Target;

            //観戦の場合は第三者が部屋建てなのでStart時に呼ばれる
            if (ConnectController.IsWatch)
            {
                owner.OnStartBattle = () =>
                {
                    //Watch時シーンが次に映る前にログを送ってから生存監視
                    if (ConnectController.IsWatch)
                    {
                        LocalLog.SendLastTraceLog();
                    }
                    _matchingInstance.GotoBattle();
                };
            }

            // The owner's ready and cancel events go to the subclass. The setup-complete event
            // ends the cancel button's grey state, and the setup-cancel event confirms a pending
            // cancel.
            owner.EventHolder.OnReady = () => { OnPlayerEventOwnReady(); };
            owner.EventHolder.OnReceiveSetupComplete = () => { _isReceiveSetupComplete = true; };
            owner.EventHolder.OnCancelReady = () => { OnPlayerEventOwnReadyCancel(); };
            owner.EventHolder.OnReceiveSetupCancel = () => { SuccessCancelReady();};
            owner.EventHolder.OnSelectDeck = () => { UpdateUI(); };
            // Removes the opponent: it raises absence events, rechecks the gathering room,
            // resolves a pending cancel and shows RoomBattle_0048 if the opponent timed out, or
            // RoomBattle_0045 otherwise.
            owner.EventHolder.OnKickRoom = () =>
            {
                (ConnectController.OwnCtrl as PlayerControllerForOwn).StopEscapeRoomReceiveCorutineAndCloseDialog();

                if (IsConnectControllerActive())
                {
                    SetExistOpponent(false, true);

                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ROOM_OUT, false);

                    if (IsGathering)
                    {
                        ConnectController.OwnCtrl.CheckGatheringRoom();
                    }

                    SuccessCancelReady();

                    CloseAllDialog();
                    string dispText;
                    if (_roomConnectChecker.IsOpponentTimeout)
                    {
                        dispText = Data.SystemText.Get("RoomBattle_0048");
                    }
                    else
                    {
                        dispText = Data.SystemText.Get("RoomBattle_0045");
                    }
                    CreateDialog(Data.SystemText.Get("Common_0021"), dispText);

                    OnPlayerEventOwnKick();
                    FirstTurnSelect.RefreshEnableFirstTurnChange();
                }
            };

            // Attached only when no handler exists, so one set earlier by ExitOrRelease is kept. A
            // watcher who did not disconnect sees a notice and owner absence. Because && binds
            // tighter than ||, a visitor with a shown opponent disconnect or a self disconnect
            // leaves, and so does anyone when IsDisconnectSelf is true.
            if (owner.EventHolder.OnExitRoom == null)
            {
                owner.EventHolder.OnExitRoom = () =>
                {
                    if (_roomConnectChecker == null)
                    {
                        return;
                    }
                    // 観戦者の場合

                    if (ConnectController.PositionModeValue == RoomConnectController.PositionMode.WATCHER && !ConnectController.IsDisconnectSelf)
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ROOM_OUT, false);

                        CreateDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0048"));
                        OnChangeExistOwner(false);
                    }
                    //部屋のいる人か建てている人。
                    else if ((ConnectController.PositionModeValue == RoomConnectController.PositionMode.VISITOR &&
                              _roomConnectChecker.IsDispOpponentDisconnect) ||
                             (ConnectController.PositionModeValue == RoomConnectController.PositionMode.VISITOR &&
                              _roomConnectChecker.IsSelfDisconnect ||
                              ConnectController.IsDisconnectSelf)
                        )
                    {
                        DialogBase dialogClose = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"),
                            Data.SystemText.Get("RoomBattle_0049"));

                        //ダイアログが閉じられたら、戻るボタンなどの親のものから呼び出す
                        SettingDialogCloseToGoBackScene(dialogClose);
                    }
                };
            }
           
            // The room is force-closed after the exit dialog is dismissed.
            owner.EventHolder.OnForceCloseRoom = () =>
            {
                ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026"))
                    .OnClose = () =>
                        {
                            ForceCloseRoom();
                        };
            };

            // Stores the player's own emote so that SetupCommentRestore can send it again after a
            // battle.
            owner.EventHolder.OnEmote =
                (id) =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                    UpdateUI();
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_MINE, id);
                };

            // Both first-turn handlers store the value that SetupReturnFromBattle reads back.
            owner.EventHolder.OnFirstTurn = (turn) =>
            {
                FirstTurnSelect.UpdateFirstTurnSetting(turn);

                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_OWNER_IS_FIRST_TURN, (int)turn);
            };

            // Plays the enter sound only after the initial watch data has arrived.
            owner.EventHolder.OnEnterRoom = () =>
            {
                if (ConnectController.IsReceivedInitWatch)
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ROOM_IN, false);
                }

                OnChangeExistOwner(true);
            };

            // Watchers receive the room-ready event on the owner target too.
            if (ConnectController.IsWatch)
            {
                owner.EventHolder.OnRoomReady = () =>
                {
                    _isRoomReady = true;
                    ConnectController.NetworkAgent.ClearStockEmitData();
                };
            }

            var opponent = ConnectController.OppoCtrl.Target;
            opponent.EventHolder.OnReady = () =>
            {
                OnPlayerEventOpponentReady();
                FirstTurnSelect.RefreshEnableFirstTurnChange();
            };

            opponent.EventHolder.OnCancelReady = () =>
            {
                OnPlayerEventOpponentReadyCancel();
                FirstTurnSelect.RefreshEnableFirstTurnChange();
            };

            opponent.EventHolder.OnSelectDeckOpen = () => { OnPlayerEventOpponentSelectDeckOpen(); };


            // For owners, watchers and tournament rooms, marks the opponent present, clears the
            // stored enemy emote, cancels the player's own ready, and sends the player's last
            // emote again if one is set. The opponent's friend and guild flags are saved for
            // restoring after a battle.
            opponent.EventHolder.OnEnterRoom = () =>
            {
                if (ConnectController.PositionModeValue != RoomConnectController.PositionMode.VISITOR ||
                    IsTournament)
                {
                    SetExistOpponent(true, true);

                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY, -1);

                    if (IsReady)
                    {
                        ConnectController.OwnCtrl.CancelReady();
                    }

                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ROOM_IN, false);

                    //来た人が前回コメントを入力していた場合、送信
                    if (ConnectController.OwnCtrl.Target.LastEmoteId != -1)
                    {
                        ConnectController.OwnCtrl.Emote(ConnectController.OwnCtrl.Target.LastEmoteId);
                    }

                    OnPlayerEventOpponentEnterRoom();
                }

                //相手情報設定(自分の情報に共通で持たせている)
                if (ConnectController.OwnCtrl is PlayerControllerForOwn)
                {
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_FRIEND,
                        ConnectController.OppoCtrl.Target.IsFriend ? 1 : 0);
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_SAME_GUILD,
                        ConnectController.OppoCtrl.Target.IsSameGuildMember ? 1 : 0);
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_ENEMY_IS_JOIN_GUILD,
                        ConnectController.OppoCtrl.Target.IsJoinGuild ? 1 : 0);
                }
            };

            // Marks the opponent absent and resolves a pending cancel before the subclass and
            // first-turn control react.
            opponent.EventHolder.OnExitRoom = () =>
            {
                SetExistOpponent(false, true);
                if (IsGathering)
                {
                    ConnectController.OwnCtrl.CheckGatheringRoom();
                }

                SuccessCancelReady();
                CreateDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0048"));
                OnPlayerEventOpponentExit();
                FirstTurnSelect.RefreshEnableFirstTurnChange();

                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ROOM_OUT, false);
            };

            // Shows the RoomBattle_0046 exit dialog, leaves the network and goes back to the scene
            // on close. It also destroys the card detail view, so CardDetail is gone afterwards.
            opponent.EventHolder.OnKickRoom = () =>
            {
                CloseLoadingScene();

                IsReceiveExitRoom = true;

                CloseAllDialog();
                DialogBase dialogClose = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"),
                    Data.SystemText.Get("RoomBattle_0046"));

                SettingDialogCloseToGoBackScene(dialogClose);

                Destroy(CardDetail.gameObject);
            };

            // The opponent's close-room event releases the room through CreateReleaseRoomDialog.
            opponent.EventHolder.OnCloseRoom = () => { CreateReleaseRoomDialog(); };

            opponent.EventHolder.OnForceCloseRoom = () =>
            {
                CloseLoadingScene();
                ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0026"))
                    .OnClose = () => { ForceCloseRoom(); };
            };

            opponent.EventHolder.OnEmote =
                (id) =>
                {
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_EMOTE_ENEMY, id);
                    UpdateUI();
                };

            opponent.EventHolder.OnFirstTurn = (turn) =>
            {
                FirstTurnSelect.UpdateFirstTurnSetting(turn);

                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_OWNER_IS_FIRST_TURN, (int)turn);
            };

            // Allows CheckMatching to start matching; the stocked emit data is cleared first.
            opponent.EventHolder.OnRoomReady = () =>
            {
                _isRoomReady = true;
                ConnectController.NetworkAgent.ClearStockEmitData();
            };

            // Runs last so that subclass handlers can replace the ones set above.
            AttachPlayerEvent();
        }
        private void CloseLoadingScene()
        {
            UIManager.GetInstance().closeInSceneCenterLoading();
            UIManager.GetInstance().closeInSceneLoading();
        }
        /// <summary>
        /// Marks the opponent absent with events, closes the loading screens and dialogs, and shows
        /// the RoomBattle_0026 exit dialog. The room info is destroyed at once, and the back-scene
        /// move waits for the dialog to close.
        /// </summary>
        public void CreateReleaseRoomDialog()
        {
            SetExistOpponent(false, true);

            IsReceiveExitRoom = true;

            CloseLoadingScene();

            CloseAllDialog();
            DialogBase dialogClose = ReleaseNetworkAndCreateExitDialog(Data.SystemText.Get("Common_0021"),
                Data.SystemText.Get("RoomBattle_0026"));

            //ダイアログが閉じられたら、戻るボタンなどの親のものから呼び出す
            SettingDialogCloseToGoBackScene(dialogClose);

            OnCloseRoom();
        }

        // ルームからディアログ表示
        public static void StartDialogLoading()
        {
            if (GetInstance() != null)
            {
                GetInstance().IsDialogLoading = true;
            }
        }

        // ルームからディアログ終了
        public static void FinishDiloagLoading()
        {
            if (GetInstance() != null)
            {
                GetInstance().IsDialogLoading = false;
            }
        }
        /// <summary>
        /// Sends the gathering not-joined result code to the own controller, which handles the
        /// error dialog and the move to MyPage.
        /// </summary>
        public void OnGatheringDeckListIsEmpty()
        {
            ConnectController.OwnCtrl.OnGatheringErrorCloseOrExitWithErrorDialog(Matching_Room.RESULT_CODE_GATHERING_NOT_JOIN,
                UIManager.ViewScene.MyPage);
        }
        public DeckData GetDeckByDeckId(int deckId)
        {
            return _roomDeckList.GetDeckByDeckId(this, deckId);
        }
        /// <summary>
        /// In a PreRotation room the selected deck format becomes PreRotation, whatever format the
        /// deck itself has.
        /// </summary>
        public void SetBattleDeckData(DeckData deck)
        {
            //キャッシュケアは呼び出し元に任せる
            DataMgr dmg = GameMgr.GetIns().GetDataMgr();
            DeckListUtility.DataMgrSaveLastSelectDeckData(deck);

            //プレローテーションの時は上書き
            Format format = BattleParameterInstance.DeckFormat == Format.PreRotation ? Format.PreRotation : deck.Format;

            dmg.SetSelectDeckFormat(format);
        }

        /// <summary>
        /// Static error dialog with a back-to-title button, drawn above other panels, and its fade
        /// button turned off.
        /// </summary>
        public static void ExitFailuredErrorDialog()
        {
            DialogBase dlg = UIManager.GetInstance().CreateDialogClose(true);
            dlg.SetSize(DialogBase.Size.M);
            dlg.SetTitleLabel(Data.SystemText.Get("ErrorHeader_0014"));
            dlg.SetText(Data.SystemText.Get("Error_0014"));
            dlg.AddButton(DialogBase.ButtonType.BackToTitle);
            dlg.SetPanelDepth(5000);
            dlg.SetFadeButtonEnabled(false);
        }
    }
}

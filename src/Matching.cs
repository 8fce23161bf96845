/*
 * Runs one network battle matchmaking session. It covers the first matching request, the server's
 * answer, the connection to the game server and the loading of battle data, then hands off to the
 * battle scene. On a disconnect or an error it tears the session down. The constructor creates a
 * hidden GameObject that runs every coroutine here, and registers four interval actions that
 * UpdateMatching ticks and StopMatchingAction stops. Realtime messages then move the session
 * along: Matched starts loading and BattleStart leads to GotoBattle. Error paths go through
 * DisConnect, which acts once until FirstSetting resets it, destroys the coroutine host and only
 * then builds the single shared error dialog.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.RoomMatch;

public partial class Matching : MatchingBase
{
    /// <summary>
    /// Passed as the log argument to DoMatching; FirstSetting passes FIRST.
    /// </summary>
    public enum DO_MATCHING_LOG
    {
        TEST = 0,
        FIRST = 1,
        RETRY = 2,
        DEBUG = 3,
    }

    /// <summary>
    /// Filled from the server's integer matchingState in DoMatchingResultSetting. Values that
    /// OnFinishedDoMatching has no case for, such as NONE or the gathering and room codes, make
    /// that method do nothing.
    /// </summary>
    public enum DoMatchingResult
    {
        NONE = 0,
        RC_BATTLE_MATCHING_ILLEGAL = 3001,
        RC_BATTLE_MATCHING_RETRY = 3002,
        RC_BATTLE_MATCHING_WAITING = 3003,
        RC_BATTLE_MATCHING_SUCCEEDED = 3004,
        RC_BATTLE_MATCHING_RETRY_PERIOD_ERROR = 3005,
        RC_BATTLE_MATCHING_INIT = 3006,
        RC_BATTLE_MATCHING_SUCCEEDED_OWNER = 3007,
        COLOSSEUM_BATTLE_MATCHING_RETRY = 3008,
        RC_BATTLE_MATCHING_IN_BATTLE_PHASE = 3009,
        AI_BATTLE_MATCHING_SUCCEEDED = 3011,
        COMPETITION_BATTLE_MATCHING_RETRY = 3012,
        RC_BATTLE_MATCHING_NOT_JOINED_GATHERING = 5304,
        RC_BATTLE_MATCHING_GATHERING_BATTLE_END = 5311,
        RC_BATTLE_MATCHING_NOT_ROOM_ID = 5316,
        RC_BATTLE_MATCHING_DISABLE_ROOM_ID = 5315,
    }

    /// <summary>
    /// Seconds given to the time checker for the first request and again after the connection
    /// succeeds in MatchingInitBattle.
    /// </summary>
    private const int GAMESTART_MATCHING = 30;

    public const int CONNECT_TRY_COUNT = 4;
    /// <summary>
    /// Seconds that CreateAIBattleStart waits before it sends the AI battle start request.
    /// </summary>
    private const int WAIT_AI_BATTLE_START = 4;
    /// <summary>
    /// Seconds allowed once the Loaded message has been emitted, armed in
    /// SettingLoadedTimeOutCoroutine.
    /// </summary>
    private const int LOADED_TIMEOUT_TIMER = 25;
    /// <summary>
    /// OnFailed replaces every failure code except 4 with this value before passing it to
    /// OnErrorAPI.
    /// </summary>
    protected const int CONNECT_ERROR_CODE = 12;

    /// <summary>
    /// Set in StartBattleLoad and cleared only by a non-recovery FirstSetting. It decides which
    /// timeout dialog appears, where ReturnScene goes and what GetMatchingDataReady reports.
    /// </summary>
    private bool _isStartBattleLoad = false;
    /// <summary>
    /// Armed when Loaded is emitted. TimeOutAction then offers the go-to-title dialog, unless a
    /// matching timeout code has also arrived.
    /// </summary>
    protected bool _goTitleOnTimeout = false;
    protected bool _receivedMatchingTimeout = false;
    protected int selectDeckID;
    /// <summary>
    /// Latch: ReceiveResultCodeError handles only the first code it is given, and nothing in this
    /// class resets it.
    /// </summary>
    public bool IsStopNetWorkWithErrorCode { get; private set; }
    /// <summary>
    /// Set by DisConnect so that a matching response arriving later is ignored by
    /// OnFinishedDoMatching.
    /// </summary>
    private bool _isStopDoMatching = false;
    private bool _isDisconnect = false;
    /// <summary>
    /// Cached by CreateDialogBase, so later errors reuse one dialog instead of stacking new ones.
    /// </summary>
    private DialogBase _errorDialog;

    protected bool isGoBattle = false;

    public bool isDisplayCancelButton = true;
    public bool isOffViewAllEnable = true;

    /// <summary>
    /// True only when a battle manager exists and reports recovery. It is used to skip the
    /// opponent-wait indicator, the interval-check reset and the closing of the battle loading
    /// screen.
    /// </summary>
    private bool _isRecovery
    {
        get
        {
            if (BattleManagerBase.GetIns() == null ||
                !BattleManagerBase.GetIns().IsRecovery)
            {
                return false;
            }
            return true;
        }
    }

    //マッチング開始とマッチング要求間隔処理
    protected MatchingRetryDomatching _retryDomatching;

    //指定時間過ぎた場合の診断
    public MatchingNetworkConnectChecker _matchingNetworkConnectCheker;

    //指定時間過ぎた場合の診断
    protected MatchingTimeChecker _matchingTimeCheker;

    //起動失敗のリトライ
    protected MatchingRetryLoaded _matchingRetryLoaded;


    /// <summary>
    /// Written by DoMatchingResultSetting from the server data and read by OnFinishedDoMatching, so
    /// the setting must happen before the callback.
    /// </summary>
    protected DoMatchingResult _doMatchingResultKind;
    /// <summary>
    /// True from FirstSetting until the first response is handled. That response swaps the fixed
    /// start limit for the server-given timeout.
    /// </summary>
    private bool _isDomatchingReceiveFirstFlag = false;

    private int _doMatchingTimeoutPeriod;


    //API送信用コルーチン
    private GameObject _coroutineObject;

    public MonoBehaviour CoroutineMonoBehaviour { get; private set; }
    /// <summary>
    /// Handles from ConnectAPI, kept so that StopDomatchingAPICoroutine can cancel pending requests
    /// once a match is found.
    /// </summary>
    private List<Coroutine> _doMatchingAPICoroutineList = new List<Coroutine>();
    /// <summary>
    /// Ticked by UpdateMatching in insertion order: retry, connect checker, time checker, loaded
    /// retry.
    /// </summary>
    private List<MatchingIntervalActionBase> _matchingIntervalActionBaseList = new List<MatchingIntervalActionBase>();


    /// <summary>
    /// A field initializer, so the label is looked up when the instance is built. It becomes the
    /// second button text of the retry dialog.
    /// </summary>
    protected string errorDialogReturnText = Data.SystemText.Get("Battle_0414");

    /// <summary>
    /// Set when BattleStart arrives and passed to StartPreparedStartTimer in GotoBattle.
    /// </summary>
    private System.DateTime _battleStartDate;

    /// <summary>
    /// False after a normal success, true after an owner success or an AI battle.
    /// </summary>
    protected bool isOwner;

    /// <summary>
    /// The last task sent through ConnectAPI. GetLastResultCode and OnErrorAPI read its result
    /// code.
    /// </summary>
    private NetworkTask _connectAPITask;


    public Matching()
    {
        // Every coroutine of this class runs on this one object, so DestroyCoroutineObject can
        // stop all of them by stopping and destroying it.
        _coroutineObject = new GameObject("MatchingCoroutine");
        _coroutineObject.AddComponent<MatchingCoroutine>();
        this.CoroutineMonoBehaviour = _coroutineObject.GetComponent<MonoBehaviour>();
        _matchingIntervalActionBaseList = new List<MatchingIntervalActionBase>();

        //マッチング開始とマッチング要求間隔処理
        _retryDomatching = new MatchingRetryDomatching(this);
        // The retry action reports success to the same handler that FirstSetting passes to
        // DoMatching.
        _retryDomatching.OnDoMatchingSuccess += this.OnFinishedDoMatching;
        _matchingIntervalActionBaseList.Add(_retryDomatching);

        //指定時間過ぎた場合の診断
        _matchingNetworkConnectCheker = new MatchingNetworkConnectChecker(this);
        _matchingIntervalActionBaseList.Add(_matchingNetworkConnectCheker);

        //指定時間過ぎた場合の診断
        _matchingTimeCheker = new MatchingTimeChecker(this);
        _matchingIntervalActionBaseList.Add(_matchingTimeCheker);

        //起動失敗のリトライ
        _matchingRetryLoaded = new MatchingRetryLoaded(this);
        _matchingIntervalActionBaseList.Add(_matchingRetryLoaded);

        // Realtime events are wired only when an agent already exists. Without one,
        // UpdateOffLineMatching is the path that ticks the actions.
        if (Wizard.ToolboxGame.RealTimeNetworkAgent != null)
        {
            this.SettingRealTimeNetworkEvent();
            Wizard.ToolboxGame.RealTimeNetworkAgent.SettingMatchingClass(this);
        }

    }


    public virtual void FirstSetting(int classId, int selDeck, bool isRecovery = false)
    {
        // The finish task is assigned before any branch, so a derived class's GetBattleFinishTask
        // applies to the recovery path too.
        RealTimeNetworkAgent.FinishTaskBase = this.GetBattleFinishTask();
        if (Wizard.ToolboxGame.RealTimeNetworkAgent != null)
            Wizard.ToolboxGame.RealTimeNetworkAgent.InitCurrentMatchingStatus();

        // Recovery skips the matching request entirely and goes straight to loading the battle.
        // The time checker is stopped because no matching limit should run.
        if (isRecovery)
        {
            selectDeckID = selDeck;
            this.StartBattleLoad();
            _matchingTimeCheker.Stop();
            return;
        }

        // Resets the per-session flags, including the DisConnect guard, so that the same instance
        // can start a new session.
        _isStartBattleLoad = false;
        selectDeckID = selDeck;

        isOwner = false;
        _isDomatchingReceiveFirstFlag = true;
        _isStopDoMatching = false;
        _isDisconnect = false;

        // The start limit is armed right after the request. OnFinishedDoMatching replaces it with
        // the server's timeout on the first response.
        this.DoMatching(OnFinishedDoMatching, 1, DO_MATCHING_LOG.FIRST);
        _matchingTimeCheker.Start();
        _matchingTimeCheker.SetTimeLimitSecond(GAMESTART_MATCHING, "do_matchingTimeOut");
    }


    /// <summary>
    /// With a realtime agent present this does nothing.
    /// </summary>
    public void UpdateOffLineMatching()
    {
        if (Wizard.ToolboxGame.RealTimeNetworkAgent == null)
        {
            this.UpdateMatching();
        }
    }

    /// <summary>
    /// Each action is ticked, then the accumulated trace log is submitted once per call.
    /// </summary>
    public void UpdateMatching()
    {
        foreach (MatchingIntervalActionBase actionBase in _matchingIntervalActionBaseList)
        {
            actionBase.Update();
        }
        LocalLog.SubmitAccumulateLastTraceLog();
    }

    public void StopMatchingAction()
    {
        foreach (MatchingIntervalActionBase actionBase in _matchingIntervalActionBaseList)
        {
            actionBase.Stop();
        }
    }

    /// <summary>
    /// Empty in this class, so FirstSetting sends no request unless a derived class overrides it.
    /// </summary>
    public override void DoMatching(Action onFinished, int need_init, DO_MATCHING_LOG log)
    {
    }

    /// <summary>
    /// Copies four server fields. The result kind is a plain cast, so an unknown number becomes an
    /// unnamed enum value that the switch ignores.
    /// </summary>
    protected void DoMatchingResultSetting()
    {
        _doMatchingResultKind = (DoMatchingResult)Wizard.Data.DoMatchingDetail.data.matchingState;
        _doMatchingTimeoutPeriod = Wizard.Data.DoMatchingDetail.data.timeoutPeriod;
        _retryDomatching.SettingRetryPeriod(Wizard.Data.DoMatchingDetail.data.retryPeriod);
        CustomPreference.SetNodeServerURL(Wizard.Data.DoMatchingDetail.data.nodeServerUrl);
    }


    protected virtual void OnFinishedDoMatching()
    {
        // A response that arrives after DisConnect has run is dropped here.
        if (_isStopDoMatching) { return; }

        // Only the first response rearms the checker. For example, with timeoutPeriod 60 the
        // 30-second "do_matchingTimeOut" limit becomes a 60-second "do_matchingReceiveTimeOut"
        // limit, and later responses leave it alone.
        if (_isDomatchingReceiveFirstFlag)
        {
            _matchingTimeCheker.Start();
            _matchingTimeCheker.SetTimeLimitSecond(_doMatchingTimeoutPeriod, "do_matchingReceiveTimeOut");
            _isDomatchingReceiveFirstFlag = false;
        }

        switch (_doMatchingResultKind)
        {
            case DoMatchingResult.RC_BATTLE_MATCHING_ILLEGAL:
                this.ErrorDialogWithReturn(
                    Data.SystemText.Get("Error_3001"),
                    Data.SystemText.Get("ErrorHeader_3001"),
                    Data.SystemText.Get("Common_0132"));
                break;

            // All four waiting or retry kinds restart the retry action with need_init 0.
            // RC_BATTLE_MATCHING_INIT below uses 1 instead.
            case DoMatchingResult.RC_BATTLE_MATCHING_RETRY:
            case DoMatchingResult.RC_BATTLE_MATCHING_WAITING:
            case DoMatchingResult.COLOSSEUM_BATTLE_MATCHING_RETRY:
            case DoMatchingResult.COMPETITION_BATTLE_MATCHING_RETRY:
                _retryDomatching.Start();
                _retryDomatching.SetNeedInit(0);
                break;

            // On a match, pending requests are cancelled before the battle id is handed to the
            // connect checker. Then the connection watch starts and this side is marked as not the
            // owner.
            case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED:
                this.StopDomatchingAPICoroutine();
                _matchingNetworkConnectCheker.SetBattleId(Wizard.Data.DoMatchingDetail.data.battleId);
                this.StartConnect();
                isOwner = false;
                break;

            case DoMatchingResult.RC_BATTLE_MATCHING_RETRY_PERIOD_ERROR:
                this.ErrorDialogWithReturn(
                    Data.SystemText.Get("Error_3005"),
                    Data.SystemText.Get("ErrorHeader_3005"),
                    Data.SystemText.Get("Common_0132"));
                break;

            case DoMatchingResult.RC_BATTLE_MATCHING_INIT:
                _retryDomatching.Start();
                _retryDomatching.SetNeedInit(1);
                break;

            case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED_OWNER:
                this.StopDomatchingAPICoroutine();
                // The owner case also reapplies the retry period from the same response before
                // connecting.
                _retryDomatching.SettingRetryPeriod(Wizard.Data.DoMatchingDetail.data.retryPeriod);
                _matchingNetworkConnectCheker.SetBattleId(Wizard.Data.DoMatchingDetail.data.battleId);
                this.StartConnect();
                isOwner = true;
                break;

            // The AI case does not call StartConnect here; CreateAIBattleStart does, after its
            // delay and request.
            case DoMatchingResult.AI_BATTLE_MATCHING_SUCCEEDED:
                this.StopDomatchingAPICoroutine();
                _matchingNetworkConnectCheker.SetBattleId(Wizard.Data.DoMatchingDetail.data.battleId);
                isOwner = true;
                GameMgr.GetIns().IsAINetwork = true;
                this.SafeStartBattleCoroutine(CreateAIBattleStart());
                break;


            case DoMatchingResult.RC_BATTLE_MATCHING_IN_BATTLE_PHASE:
                // Shows the error only while there is no agent or the status is at most GameStart.
                // Any later status ignores this result.
                if (Wizard.ToolboxGame.RealTimeNetworkAgent == null ||
                    Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus <= RealTimeNetworkAgent.MatchingStatus.GameStart)
                {
                    ErrorDialogWithReturn(
                        Data.SystemText.Get("Battle_0513"),
                        Data.SystemText.Get("Battle_0412"),
                        Data.SystemText.Get("Battle_0414"));
                }
                break;
        }
    }


    public void StartConnect()
    {
        // Both the connect-error and init-timeout callbacks end in TimeOutAction. They are
        // assigned after Start on every call, replacing any earlier handlers.
        _matchingNetworkConnectCheker.Start();
        _matchingNetworkConnectCheker.OnTimeoutInitNetwork = this.OnTimeoutInitNetworkToTimeOutAction;
        _matchingNetworkConnectCheker.OnConnectError = this.ConnectError;
    }

    private void ConnectError()
    {
        //ゲームサーバへの接続に失敗
        TimeOutAction("MatchingNetworkConnectCheker ConnectFailed", MatchingNetworkConnectChecker.IsOpenIpv6Dialog());
    }



    /// <summary>
    /// Waits WAIT_AI_BATTLE_START seconds, then sends AIBattleStartTask on the coroutine host. The
    /// success callback calls StartConnect only if the host still exists, because DisConnect may
    /// have destroyed it meanwhile. The failure and error callbacks are null.
    /// </summary>
    private IEnumerator CreateAIBattleStart()
    {
        //BATTLE_START前の対人戦と時間を合わせるための擬装待機
        yield return new WaitForSeconds(WAIT_AI_BATTLE_START);
        Wizard.AIBattleStartTask task = new Wizard.AIBattleStartTask();
        SafeStartBattleCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (resultCode) =>
        {
            //成功時の処理
            if (this.CoroutineMonoBehaviour != null)
            {
                this.StartConnect();
            }
        }, null, null));
    }


    //リトライ用API取得を止める
    private void StopDomatchingAPICoroutine()
    {
        // Stops every tracked request coroutine and replaces the list with a fresh one. It also
        // stops the network manager's own connect coroutine, so no further matching response
        // arrives.
        for (int i = 0; i < _doMatchingAPICoroutineList.Count; i++)
        {
            CoroutineMonoBehaviour.StopCoroutine(_doMatchingAPICoroutineList[i]);
            _doMatchingAPICoroutineList[i] = null;
        }
        _doMatchingAPICoroutineList = new List<Coroutine>();
        Cute.Toolbox.NetworkManager.StopConnectCoroutine();
    }

    //This method is called when connection is success.
    public void MatchingInitBattle()
    {
        // Called after the connection succeeds. It starts a new GAMESTART_MATCHING limit labelled
        // "matchedStart" and sets the status to Connect, which is the only status in which the
        // Matched message is accepted. The error handler is registered before the init message is
        // emitted. For an AI battle it does not wait for Matched and goes straight to loading and
        // GotoBattle.
        _matchingTimeCheker.Start();
        _matchingTimeCheker.SetTimeLimitSecond(GAMESTART_MATCHING, "matchedStart");

        Wizard.ToolboxGame.RealTimeNetworkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Connect);

        //Emit初期化
        Wizard.ToolboxGame.RealTimeNetworkAgent.OnResultCodeError = ReceiveResultCodeError;
        Wizard.ToolboxGame.RealTimeNetworkAgent.EmitMsgPack(this.GetInitBattleUri());

        if (GameMgr.GetIns().IsAINetwork)
        {
            Wizard.ToolboxGame.RealTimeNetworkAgent.SetbattleId(Wizard.Data.DoMatchingDetail.data.battleId);
            this.StartBattleLoad();
            this.isGoBattle = true;
            this.GotoBattle();
        }

    }

    /// <summary>
    /// Derived classes can send a different init message.
    /// </summary>
    protected virtual NetworkBattleDefine.NetworkBattleURI GetInitBattleUri()
    {
        return NetworkBattleDefine.NetworkBattleURI.InitBattle;
    }

    /// <summary>
    /// Empty hook, called when Matched arrives and before loading starts.
    /// </summary>
    protected override void SettingOwnerToMatchingState()
    {
    }

    protected void StartBattleLoad()
    {
        // The loading screen is swapped before the once-only guard, so a repeated call still
        // replaces the matching loading screen with the battle one.
        Wizard.ToolboxGame.UIManager.CloseInSceneLoadingMatching();
        var inSceneLoading = Wizard.ToolboxGame.UIManager.createInSceneLoadingBattle(false, false);
        if (!_isRecovery)
        {
            inSceneLoading.ProgressObj.IsOpponentWait = true;
        }

        // Everything below runs once per session, because _isStartBattleLoad stays true until
        // FirstSetting clears it.
        if (_isStartBattleLoad) { return; }
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

        _isStartBattleLoad = true;
        GameMgr.GetIns().IsNetworkBattle = true;
        dataMgr.Load();

        var opponents = GameMgr.GetIns().GetNetworkUserInfoData();

        // An AI battle takes both players' info and the opponent sleeve from the AI start data,
        // and skips this during recovery. The opponent info dictionary must contain "sleeveId", or
        // the lookup throws.
        if (GameMgr.GetIns().IsAINetwork)
        {
            if (!_isRecovery)
            {
                GameMgr.GetIns().GetNetworkUserInfoData().TurnState = Wizard.Data.AIBattleStartData.TurnState;
                GameMgr.GetIns().SettingSelfInfo(Wizard.Data.AIBattleStartData.Data.SelfInfo.DataDictionary);
                GameMgr.GetIns().SettingBattleStartSelfInfo(Wizard.Data.AIBattleStartData.Data.SelfInfo.DataDictionary);
                GameMgr.GetIns().SettingOpponentInfo(Wizard.Data.AIBattleStartData.Data.OppoInfo.DataDictionary);
                GameMgr.GetIns().SettingBattleStartOpponentInfo(Wizard.Data.AIBattleStartData.Data.OppoInfo.DataDictionary);

                long sleeveId = Convert.ToInt64(Wizard.Data.AIBattleStartData.Data.OppoInfo.DataDictionary["sleeveId"]);
                dataMgr.SetEnemySleeveId(sleeveId);
            }
        }
        else
        {
            // Human battle: the enemy deck is stored as card ids, together with the opponent
            // sleeve.
            long opponentSleeveId = opponents.GetOpponentSleeveId();
            var enemyDeck = opponents.GetOpponentDeck();
            dataMgr.SetCurrentEnemyDeckData(enemyDeck.Select(x => x.CardId).ToList());
            dataMgr.SetEnemySleeveId(opponentSleeveId);

            var deck = opponents.GetSelfDeck();

            // When watching, the player's side is filled from self info. An unknown character id
            // falls back to the class default character.
            if (GameMgr.GetIns().IsWatchBattle)
            {
                ClassCharacterMasterData chara = dataMgr.GetCharaPrmByCharaId(opponents.GetSelfCharaId());
                if (chara == null) { chara = dataMgr.GetCharaPrmByClassId(opponents.GetSelfClassId()); }
                dataMgr.SetPlayerCharaId(chara.chara_id);
                dataMgr.SetPlayerSubClassID(opponents.GetSelfSubClassId());
                dataMgr.SetPlayerMyRotationInfo(opponents.GetSelfMyRotationId());
                dataMgr.SetPlayerSleeveId(opponents.GetSelfSleeveId());
                Data.RoomTwoPickBeforeBattleInfo.SelfInfoDeckCopyTwoPickDraftData();
            }

            dataMgr.SetCurrentDeckData(deck
                            .Select(x => x.CardId)
                            .ToList());
            dataMgr.LoadEnemyClassData();
        }

        // The scene change does not wait. Outside a replay, the current views stay active and open
        // dialogs are kept.
        var changeViewSceneParam = new UIManager.ChangeViewSceneParam();
        changeViewSceneParam.NotWait();
        if (GameMgr.GetIns().IsReplayBattle == false)
        {
            changeViewSceneParam.IsInactive_AllView = false;
            changeViewSceneParam.IsDestroy_AllDialog = false;
        }
        UIManager.GetInstance().ChangeViewScene(
                UIManager.ViewScene.Battle,
                changeViewSceneParam,
                null
            );


        // The matching limit ends once loading has started. A new limit is armed only when Loaded
        // is emitted.
        _matchingTimeCheker.Stop();
    }


    public virtual void SettingRealTimeNetworkEvent()
    {
        // Each event is set to null before subscribing, so only this instance's handlers stay
        // attached.
        Wizard.ToolboxGame.RealTimeNetworkAgent.OnMatchingReceiveUri = null;
        Wizard.ToolboxGame.RealTimeNetworkAgent.OnMatchingReceiveUri += this.ReactionReceiveUri;
        Wizard.ToolboxGame.RealTimeNetworkAgent.OnEmit = null;
        Wizard.ToolboxGame.RealTimeNetworkAgent.OnEmit += this.SettingLoadedTimeOutCoroutine;
    }


    private void ReactionReceiveUri(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> synchronizeData)
    {
        switch (uri)
        {
            case NetworkBattleDefine.NetworkBattleURI.Matched:
                // Matched is acted on only in Connect status. The first one moves the status to
                // StartLoad, so duplicates are ignored.
                if (Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus != RealTimeNetworkAgent.MatchingStatus.Connect) { return; }

                this.SettingOwnerToMatchingState();
                Wizard.ToolboxGame.RealTimeNetworkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.StartLoad);
                this.StartBattleLoad();
                break;

            case NetworkBattleDefine.NetworkBattleURI.Retry:
                // The target URI arrives as a string. IsDefined guards Enum.Parse, so unknown
                // names return quietly, and only a retry of Loaded restarts the loaded-retry
                // action.
                string loadedURI = synchronizeData[NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.targetUri]].ToString();
                if (!Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), loadedURI) ||
                    (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), loadedURI) != NetworkBattleDefine.NetworkBattleURI.Loaded)
                { return; }
                _matchingRetryLoaded.Start();
                break;

            case NetworkBattleDefine.NetworkBattleURI.BattleStart:

                // The start date is read as microsecond Unix time when present. Without it, local
                // Now is used.
                if (synchronizeData.ContainsKey(NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.battleStartDate]))
                {
                    _battleStartDate = TimeUtil.MicroTimeToFromUnixTime(long.Parse(synchronizeData[NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.battleStartDate]].ToString()));
                }
                else
                {
                    _battleStartDate = System.DateTime.Now;
                }
                Wizard.ToolboxGame.RealTimeNetworkAgent.SetNetworkInfo(synchronizeData, ref uri);

                // Setting Prepared here also makes TimeOutAction ignore timeouts from now on.
                Wizard.ToolboxGame.RealTimeNetworkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Prepared);
                // GotoBattle waits until the battle manager's start control is ready, then stops
                // the time checker.
                SafeStartBattleCoroutine(CheckNetworkInfo(() =>
                {
                    this.isGoBattle = true;
                    _matchingTimeCheker.Stop();
                    this.GotoBattle();
                }));
                break;
        }
    }

    private IEnumerator CheckNetworkInfo(Action callback)
    {
        // Polls once per frame; a battle manager instance must exist.
        while (!BattleManagerBase.GetIns().BattleStartControl.IsReady)
        {
            yield return null;
        }

        callback?.Call();
    }

    private void SettingLoadedTimeOutCoroutine(NetworkBattleDefine.NetworkBattleURI uri)
    {
        // Only the first Loaded emit arms the LOADED_TIMEOUT_TIMER limit, because the handler
        // unsubscribes itself.
        if (uri == NetworkBattleDefine.NetworkBattleURI.Loaded)
        {
            _goTitleOnTimeout = true;
            _matchingTimeCheker.Start();
            _matchingTimeCheker.SetTimeLimitSecond(LOADED_TIMEOUT_TIMER, "loadedTimeout");
            Wizard.ToolboxGame.RealTimeNetworkAgent.OnEmit -= this.SettingLoadedTimeOutCoroutine;
        }
    }

    private void RemoveRealTimeNetworkEvent()
    {
        // Clears the agent events and the checker callbacks, so late messages or timeouts do not
        // act once the battle has begun.
        Wizard.ToolboxGame.RealTimeNetworkAgent.OnMatchingReceiveUri = null;
        Wizard.ToolboxGame.RealTimeNetworkAgent.OnEmit = null;
        _matchingNetworkConnectCheker.OnConnectError = null;
        _matchingNetworkConnectCheker.OnTimeoutInitNetwork = null;
    }


    public virtual void GotoBattle()
    {
        // Opponent data is set first and the network events are removed before the battle systems
        // start.
        this.SettingOpponentClassDataAndLoadObject();
        this.RemoveRealTimeNetworkEvent();
        if (!GameMgr.GetIns().IsAINetwork)
        {
            BattleManagerBase.GetIns().SetupReplayBattleInfoFilter();
        }

        // Forcing Prepared makes later TimeOutAction calls ignore timeouts, even when GotoBattle
        // is reached without BattleStart, as on the AI path.
        if (null != Wizard.ToolboxGame.RealTimeNetworkAgent
            &&
            Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus != RealTimeNetworkAgent.MatchingStatus.Prepared)
        {
            Wizard.ToolboxGame.RealTimeNetworkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Prepared);
        }

        if (!GameMgr.GetIns().IsAINetwork)
        {
            // For a human battle with an agent, the opponent-alive event, the prepared timer
            // started from _battleStartDate and recovery recording are started. The interval check
            // is re-enabled unless this is a recovery.
            if (Wizard.ToolboxGame.RealTimeNetworkAgent)
            {
                NetworkBattleManagerBase battleManager = BattleManagerBase.GetIns() as NetworkBattleManagerBase;
                battleManager.SettingOpponentAliveEvent();
                if (!_isRecovery)
                {
                    battleManager.IsStopIntervalCheck = false;
                }
                Wizard.ToolboxGame.RealTimeNetworkAgent.StartPreparedStartTimer(_battleStartDate);

                Wizard.ToolboxGame.RealTimeNetworkAgent.StartRecoveryRecording();
            }
            UIManager.GetInstance().OffViewAllOutside(UIManager.ViewScene.Battle);

            if (!_isRecovery)
            {
                Wizard.ToolboxGame.UIManager.CloseInSceneLoadingBattle();
            }
        }
        // Destroying the coroutine host last stops every interval action and coroutine of this
        // session.
        this.DestroyCoroutineObject();
    }

    protected void SettingOpponentClassDataAndLoadObject()
    {
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        NetworkUserInfoData userData = GameMgr.GetIns().GetNetworkUserInfoData();

        // Starts from the opponent's character id and falls back to the class default character
        // when that id is not found or the default-skin preference is on.
        ClassCharacterMasterData chara = dataMgr.GetCharaPrmByCharaId(userData.GetOpponentCharaId());
        bool defaultSkin = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OPPONENT_DEFAULT_SKIN);

        // Cannot set default skin if its a chaos class
        if (defaultSkin && userData.GetOpponentChaosId() != -1)
        {
            // The preference is turned off only when the chaos id is not -1, the battle is a
            // network or replay battle, and the opponent has no override-skin flag.
            if (GameMgr.GetIns().IsNetworkBattle || GameMgr.GetIns().IsReplayBattle)
            {
                if (!userData.GetOpponentChaosOverrideSkin())
                {
                    defaultSkin = false;
                }
            }
        }

        if (chara == null || defaultSkin)
        {
            chara = dataMgr.GetCharaPrmByClassId(userData.GetOpponentClassId());
        }

        dataMgr.SetEnemyCharaId(chara.chara_id);
        dataMgr.SetEnemySubClassID(userData.GetOpponentSubClassId());
        dataMgr.SetEnemyMyRotationInfo(userData.GetOpponentMyRotationId());
        dataMgr.SetEnemyAvatarBattleInfo(userData.GetOpponentAvatarBattleId());
    }

    public virtual FinishTaskBase GetBattleFinishTask()
    {
        return new FinishTaskBase();
    }


    public bool GetMatchingDataReady()
    {
        // True from the moment StartBattleLoad first passes its guard.
        return _isStartBattleLoad;
    }


    public void DisConnect(Action onDisconnected)
    {
        // Runs once per session. A second caller's callback never runs, so a dialog requested
        // after an earlier disconnect is not shown.
        if (!_isDisconnect)
        {
            _isDisconnect = true;
            // The trace entry is the literal text, then the matching status when an agent exists,
            // then the current stack trace.
            string value = "matchingDisconnect";
            DestroyCoroutineObject();
            if (Wizard.ToolboxGame.RealTimeNetworkAgent)
            {
                value += Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus;
                Wizard.ToolboxGame.RealTimeNetworkAgent.DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.MatchingDisconnect);
            }
            value += UnityEngine.StackTraceUtility.ExtractStackTrace();

            LocalLog.AccumulateLastTraceLog(value);
            // Set after teardown, so any matching response still in flight is ignored. The
            // callback runs synchronously at the end.
            _isStopDoMatching = true;
            onDisconnected?.Call();
        }
    }

    /// <summary>
    /// 各コルーチンとマクロ通信からの送信を強制停止させる。
    /// </summary>
    protected void DestroyCoroutineObject()
    {
        // Clearing CoroutineMonoBehaviour makes SafeStartBattleCoroutine return null from now on.
        StopMatchingAction();

        if (this.CoroutineMonoBehaviour != null)
        {
            this.CoroutineMonoBehaviour.StopAllCoroutines();
            this.CoroutineMonoBehaviour = null;
        }
        if (_coroutineObject != null)
        {
            UnityEngine.Object.Destroy(_coroutineObject);
            _coroutineObject = null;
        }
    }


    public void ReturnScene()
    {
        // All views are switched off only when loading has not started and isOffViewAllEnable
        // allows it.
        if (!_isStartBattleLoad && isOffViewAllEnable) { UIManager.GetInstance().OffViewAll(); }

        Wizard.ToolboxGame.DestroyNetworkAgent();
        GameMgr.GetIns().IsAINetwork = false;

        // If loading has started and a battle controller exists, the battle is ended first and
        // home follows. Otherwise it goes home when loading started, or to deck select when it had
        // not; deck select is empty in this class.
        if (GetMatchingDataReady() && GameMgr.GetIns().GetBattleCtrl() != null)
        {
            UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(this.GotoHomeScene));
        }
        else
        {
            UIManager.GetInstance().CloseInSceneLoadingMatching();
            if (GetMatchingDataReady())
            {
                this.GotoHomeScene();
            }
            else
            {
                GotoDeckSelectScene();
            }
        }
    }


    protected virtual void GotoHomeScene()
    {
        UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
        // Opens MyPage at menu index 0 after closing both loading screens.
        changeViewSceneParam.MyPageMenuIndex = 0;
        changeViewSceneParam.IsCutCardMotion = true;

        UIManager.GetInstance().CloseInSceneLoadingMatching();
        UIManager.GetInstance().CloseInSceneLoadingBattle();
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, changeViewSceneParam);
    }


    protected override void GotoDeckSelectScene()
    { }


    private void OnSelectDeck(DialogBase dialogDeckList, DeckData deck)
    {
        // A null deck or a battle type of None is ignored without any dialog.
        if (deck == null)
        {
            return;
        }

        if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.None)
        {
            return;
        }

        if (!deck.IsUsable())
        {// 未完成デッキ

            // 完成デッキ以外なら遷移しない。
            InCompleteDeckDecideDialog.Create(dialogDeckList, deck, null, false, null);
        }
        else
        {// 完成デッキ

            // For room battle and room two-pick, the confirm dialog is stored on RoomBase.
            var completeDeckDecideDialog = CompleteDeckDecideDialog.CreateForSingleDeck(dialogDeckList, deck, false, null, null);
            if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.RoomBattle || 
                GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.RoomTwoPick)
            {
                RoomBase.DeckConfirmDialog = completeDeckDecideDialog.Dialog;
            }
        }
    }


    public void QuitMatching(bool isReturnScene = true)
    {
        // The status is logged before DisConnect destroys the agent.
        if (Wizard.ToolboxGame.RealTimeNetworkAgent != null)
            Wizard.LocalLog.AccumulateLastTraceLog("Matching_QuitMatching" + Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus.ToString());

        // Returning to a scene happens only if requested and only when this call is the first
        // disconnect.
        this.DisConnect(()=>
        {
            if (isReturnScene)
            {
                this.ReturnScene();
            }
        });
    }


    public void ReceiveResultCodeError(int code)
    {
        // The first code seen stops the time checker whatever its value. A code outside the listed
        // ones only sets the latch.
        if (IsStopNetWorkWithErrorCode) { return; }
        IsStopNetWorkWithErrorCode = true;

        _matchingTimeCheker.Stop();
        if (code == 30201) //MatchingRetryTimeout
        {
            // The flag makes TimeOutAction choose the return dialog over the go-to-title one.
            _receivedMatchingTimeout = true;
            TimeOutAction("ReceiveResultCodeError");
        }
        else if (code == 30212) //NodeErrorDisconnect
        {
            TimeOutAction("NodeErrorDisconnect");
        }
        else if (code == 30001 ||
            code == 30213 ||
            code == 30002 ||
            code == 30302)
        {
            this.DisConnect(null);
        }
    }


    private void OnTimeoutInitNetworkToTimeOutAction()
    {
        // The callback is cleared first so the same init timeout is handled once.
        _matchingNetworkConnectCheker.OnTimeoutInitNetwork = null;
        TimeOutAction("OnTimeoutInitNetwork");
    }


    public virtual void TimeOutAction(string log, bool isIpv6Dialog = false)
    {
        Wizard.LocalLog.AccumulateLastTraceLog("TimeOutAction " + log);
        // Timeouts are ignored once the status is Prepared or later, except in Room and RoomReady.
        // This relies on the order of the status values.
        if (Wizard.ToolboxGame.RealTimeNetworkAgent != null
            &&
            Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus >= RealTimeNetworkAgent.MatchingStatus.Prepared
            &&
            Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus != RealTimeNetworkAgent.MatchingStatus.RoomReady
            &&
            Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus != RealTimeNetworkAgent.MatchingStatus.Room)
        {
            Wizard.LocalLog.AccumulateLastTraceLog("Matching_TimeOutActionIgnore" + Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus.ToString());
            return;
        }

        // Order of choice: IPv6 retry dialog, then go to title once Loaded was emitted, then the
        // return dialog once loading started or a matching timeout arrived, and otherwise the
        // retry message. For example, Loaded emitted plus code 30201 gives the return dialog.
        if (isIpv6Dialog)
        {
            ErrorDialogWithRetry("", Data.SystemText.Get("ErrorHeader_0016"), isIpv6Dialog);
        }
        else if (_goTitleOnTimeout && !_receivedMatchingTimeout)
        {
            ErrorDialogGoToTitle(Data.SystemText.Get("Battle_0508"), Data.SystemText.Get("Battle_0412"));
        }
        else if (_isStartBattleLoad ||
            _receivedMatchingTimeout)
        {
            ErrorDialogWithReturn(
                Data.SystemText.Get("Battle_0404"),
                Data.SystemText.Get("Battle_0412"),
                Data.SystemText.Get("Common_0132"));
        }
        else
        {
            //適切な文章で表示する
            TimeOutMessageToRetry();
        }
    }

    /// <summary>
    /// Derived classes can show other text. The default is a retry dialog.
    /// </summary>
    protected virtual void TimeOutMessageToRetry()
    {
        if (Wizard.ToolboxGame.RealTimeNetworkAgent != null)
            Wizard.LocalLog.AccumulateLastTraceLog("Matching_TimeOutMessageToRetry" + Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus.ToString());

        ErrorDialogWithRetry(
            Data.SystemText.Get("Battle_0405"),
            Data.SystemText.Get("Battle_0412"));
    }


    /// <summary>
    /// Requires ConnectAPI to have been called first; _connectAPITask is null before that.
    /// </summary>
    protected int GetLastResultCode()
    { return _connectAPITask.GetResultCode(); }
    protected void ConnectAPI(NetworkTask task, Action<NetworkTask.ResultCode> callbackOnSuccess = null)
    {
        string log = "Matching_ConnectAPI " + task?.ToString();
        if (Wizard.ToolboxGame.RealTimeNetworkAgent)
        {
            log += Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus;
        }
        log += UnityEngine.StackTraceUtility.ExtractStackTrace();
        LocalLog.AccumulateLastTraceLog(log);

        _connectAPITask = task;
        // The library's own popups are suppressed so that every failure goes through the handlers
        // here.
        task.SkipAllCuteResultCodeCheckErrorPopup();
        task.SkipCuteTimeOutPopup();
        task.SkipCuteHttpStatusErrorPopup();
        // If the coroutine host is already gone, null is what gets stored in the list.
        _doMatchingAPICoroutineList.Add(
            SafeStartBattleCoroutine(
                Cute.Toolbox.NetworkManager.Connect(task, callbackOnSuccess,
                    (NetworkTask.ResultCode result) =>
                    {
                        // Code 109 shows the shared error dialog directly. OnErrorAPI checks for
                        // the same code and skips its own dialog.
                        if (task.GetResultCode() == 109)
                        {
                            //109エラーならエラー画面を表示する。
                            Wizard.LocalLog.AccumulateLastTraceLog("Matching_TimeSlipRotation SeasonChangeError");
                            Wizard.ErrorDialog.Dialog.Create(task.GetResultCode());
                        }
                        else
                        {
                            OnFailed((int)result);
                        }
                    }, OnErrorAPI)));
    }

    protected virtual void OnFailed(int code)
    {
        string log = "Matching_ConnectAPIOnFailed";
        if (Wizard.ToolboxGame.RealTimeNetworkAgent)
        {
            log += Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus;
        }
        LocalLog.AccumulateLastTraceLog(log);

        int errorCode = code;
        // Code 4 closes the loading screen and disconnects with no dialog. Any other code becomes
        // CONNECT_ERROR_CODE, so for example a failure with 7 is shown as 12 through the retry
        // dialog.
        if (code == 4)
        {
            UIManager.GetInstance().closeInSceneLoading(true);
            this.DisConnect(null);
            return;
        }
        else
        {
            errorCode = Matching.CONNECT_ERROR_CODE;
        }


        //エラー表示
        OnErrorAPI(errorCode);
    }

    /// <summary>
    /// APIのエラー時に配されるエラー出力用コールバック
    /// </summary>
    private void OnErrorAPI(int code)
    {
        // A task that ended with 109 was already handled in ConnectAPI's failure callback.
        if (_connectAPITask != null && _connectAPITask.GetResultCode() == 109)
        {
            return;
        }

        string log = "Matching_OnErrorAPI";
        if (Wizard.ToolboxGame.RealTimeNetworkAgent)
        {
            log += Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus;
        }
        LocalLog.AccumulateLastTraceLog(log);

        // The loading screen closes before the code is checked, so even the silent 317 case
        // removes it.
        UIManager.GetInstance().closeInSceneLoading(true);

        string title;
        string errorText;
        TaskManager.GetErrorMsgFromCode(code, out title, out errorText);

        if (code == 317)
        {
            return;
        }

        //SessionErrorの場合はエラー文出してGoLogIn
        bool isSessionError = code == 101;
        bool isNotUserDataError = (code >= 2000 && code <= 2999);
        //SessionErrorの場合はエラー文出してGoLogIn
        if (isSessionError)
        {
            NetworkUI.GetInstance().OpenGoToTitleErrorPopUp(errorText, Data.SystemText.Get("Battle_0409"), code.ToString());
        }
        else if (isNotUserDataError)
        {
            ErrorDialogWithReturn(title, errorText,Data.SystemText.Get("Common_0132"));
        }
        else if (code == 3010)
        {
            ErrorDialogGoToTitle(title, errorText);
        }
        else
        {
            ErrorDialogWithRetry(title, errorText);
        }
    }


    protected DialogBase CreateDialogBase()
    {
        DialogBase dialogBase = null;
        // Reuses the cached dialog, so each error after the first reconfigures the same instance.
        if (_errorDialog != null)
        {
            dialogBase = _errorDialog;
        }
        else
        {
            dialogBase = UIManager.GetInstance().CreateDialogClose();
            _errorDialog = dialogBase;
        }
        return dialogBase;
    }

    protected void ErrorDialogWithReturn(string text, string title, string buttonMsg)
    {
        // The dialog is built inside the DisConnect callback, so it appears only on the first
        // disconnect. Closing it runs ReturnScene.
        this.DisConnect(()=>
        {
            DialogBase dialogBase = this.CreateDialogBase();
            dialogBase.SetTitleLabel(title);
            dialogBase.SetText(text);
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
            dialogBase.SetButtonText(buttonMsg, null, null);
            dialogBase.SetFadeButtonEnabled(false);
            dialogBase.SetPanelDepth(5400);
            dialogBase.OnClose = ReturnScene;
        });
    }

    protected void ErrorDialogGoToTitle(string text, string title)
    {
        // Uses the back-to-title button layout and sets no OnClose handler.
        this.DisConnect(()=>
        {
            DialogBase dialogBase = this.CreateDialogBase();
            dialogBase.SetTitleLabel(title);
            dialogBase.SetText(text);
            dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BackToTitleBtn);
            dialogBase.SetFadeButtonEnabled(false);
            dialogBase.SetPanelDepth(5400);
        });
    }


    protected void ErrorDialogWithRetry(string text, string title, bool isIpv6Dialog = false)
    {
        // Disconnects first and then builds the two-button dialog, optionally with the IPv6
        // toggle.
        this.DisConnect(()=>this.ErrorDialog(text, title, isIpv6Dialog));
    }


    protected virtual void ErrorDialog(string text, string title, bool isIPv6Dialog)
    {
        DialogBase dialogBase = CreateDialogBase();
        if (isIPv6Dialog)
        {
            MatchingIPv6Toggle.AddMatchingIPv6Toggle(dialogBase);
        }
        dialogBase.SetSize(DialogBase.Size.M);
        dialogBase.SetTitleLabel(title);
        dialogBase.SetText(text);
        dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
        dialogBase.SetButtonText(Data.SystemText.Get("System_0012"), errorDialogReturnText, null);
        dialogBase.SetFadeButtonEnabled(false);
        dialogBase.SetPanelDepth(5400);
        dialogBase.ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
        // The first button destroys the agent and opens the RankMatch scene. If loading had
        // started, it first waits for the battle to end.
        var okCall = new EventDelegate(() =>
        {
            Wizard.ToolboxGame.DestroyNetworkAgent();
            Action onBattleEnded = () =>
            {
                var changeViewSceneParam = new UIManager.ChangeViewSceneParam();
                changeViewSceneParam.OnChange = ()=>UIManager.GetInstance().CloseInSceneLoadingBattle();
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch, changeViewSceneParam);
            };

            UIManager uiManager = UIManager.GetInstance();

            if (_isStartBattleLoad)
                uiManager.StartCoroutine(BattleEndCoroutin(onBattleEnded));
            else
                onBattleEnded.Invoke();
        });

        var cancelCall = new EventDelegate(() => ReturnScene());
        // The first delegate slot gets okCall; the other three all run ReturnScene.
        dialogBase.SetButtonDelegate(okCall, cancelCall, cancelCall, cancelCall);
    }


    protected IEnumerator BattleEndCoroutin(Action callback)
    {
        // Skips one frame, then waits for battle loading to finish before ending the battle and
        // running the callback. It needs a battle manager and a battle controller.
        yield return null;
        var battleLoad = BattleManagerBase.GetIns().SBattleLoad;
        while (!battleLoad.isLoadEnd)
        {
            yield return null;
        }

        yield return GameMgr.GetIns().GetBattleCtrl().BattleEnd();
        callback();
    }

    public Coroutine SafeStartBattleCoroutine(IEnumerator routine)
    {
        // Returns null once DestroyCoroutineObject has run, so callers must accept a null handle.
        if (this.CoroutineMonoBehaviour == null) { return null; }
        return this.CoroutineMonoBehaviour.StartCoroutine(routine);
    }
}

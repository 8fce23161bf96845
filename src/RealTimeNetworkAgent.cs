/*
 * Keeps a persistent socket.io link between the game client and a realtime server during matching
 * and network battles. Outgoing messages from EmitMsgPack and EmitHandData get sequence numbers
 * and go into an emit stock. Only the front entry is on the wire at a time: each accepted ack
 * removes it and sends the next, and Gungnir resend requests re-queue entries. Incoming
 * "synchronize" packets are unpacked, decrypted and screened for result codes and maintenance.
 * They are then played at once or stocked by sequence number, and Update plays at most one stocked
 * entry per frame. Matching status only moves forward, and DestroyObj closes the socket, drops
 * callbacks and destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cute;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO;
using MessagePack;
using PlatformSupport.Collections.ObjectModel;
using UnityEngine;
using LitJson;
using Wizard;
using ErrorDialog = Wizard.ErrorDialog;
using MiniJSON;
using Wizard.Battle.Recovery;
using Wizard.RoomMatch;

public partial class RealTimeNetworkAgent : MonoBehaviour
{
    /// <summary>
    /// Stages of a connection, compared by numeric value. SetCurrentMatchingStatus only accepts a
    /// higher value, and checks such as "&gt;= Prepared" depend on this order. Disconnected (80)
    /// sits below RoomReady (90) and Room (100), so those two stages cannot move to Disconnected
    /// through the setter.
    /// </summary>
    public enum MatchingStatus
    {
        OffLine = 0,
        Connect = 10,
        StartLoad = 30,
        Loaded = 40,
        Prepared = 50,
        Disconnected = 80,
        RoomReady = 90,
        Room = 100,
        GameStart = 110,
    };

    /// <summary>
    /// The integer value is added under the "cat" key of every message sent through EmitMsgPack.
    /// The enum-based overload picks matching for the matching URIs, general for InitNetwork, and
    /// battle otherwise.
    /// </summary>
    public enum EmitCategory
    {
        battle = 1,
        matching = 2,
        room = 3,
        watch = 11,
        general = 99
    };

    /// <summary>
    /// Only used as a label: DestroyObj writes its integer value into the trace log. By declaration
    /// order, BattleResult is 0 and HandleResultCode is 9.
    /// </summary>
    public enum DESTROY_OBJECT_LOG
    {
        BattleResult,
        Maintenance,
        NodeError,
        ResultCode,
        Room,
        MatchingDisconnect,
        WatchMaintenance,
        Debug,
        Replay,
        HandleResultCode,
    };
    
    /// <summary>
    /// Set true by StartRecovery and false by EndRecovery. Connect and OnConnect_Socket read it to
    /// decide when Gungnir starts, and result-code handling reads it to decide whether an error
    /// counts as a matching error.
    /// </summary>
    public bool IsRecovery {get; private set;}
    public bool IsBattleStart {get; private set;}
    
    public void SetIsRecovery(bool flg)
    {
        IsRecovery = flg;
    }

    /// <summary>
    /// Also set to true by SetNetworkInfo when a "selfInfo" entry arrives with any URI other than
    /// BattleStart.
    /// </summary>
    public void SetIsBattleStart(bool flag)
    {
        IsBattleStart = flag;
    }
    public NetworkStatus OpponentNetworkStatus { get; protected set; }
    /// <summary>
    /// Derived from the opponent status object's IsAlive flag, so it reads true whenever that
    /// status reports not alive.
    /// </summary>
    public bool IsOpponentDisconnected { get { return !OpponentNetworkStatus.IsAlive; } }
    /// <summary>
    /// Returns the raw TurnState stored on the user info data, which SetNetworkInfo fills from the
    /// "turnState" key. GetTurnState turns the same value into a bool.
    /// </summary>
    public int GetIsFirstPlayer()
    {
        return GameMgr.GetIns().GetNetworkUserInfoData().TurnState;
    }
    public BestHTTP.SocketIO.SocketManager SocketManager { get { return _manager; } }
    public int GetViewId() 
    { 
        return viewerId; 
    }

    /// <summary>
    /// Returns -1 while bid is empty. Otherwise bid is parsed with long.Parse, which throws on text
    /// that is not a whole number.
    /// </summary>
    public long GetBattleId()
    {
        if (string.IsNullOrEmpty(bid))
        {
            return -1;
        }

        return long.Parse(bid);
    }

    public void SetbattleId(string battleId)
    {
        bid = battleId;
    }

    /// <summary>
    /// The counters below only read from the receive and emit stock managers created in Awake. They
    /// are meaningful only after Awake has run.
    /// </summary>
    public int StockReceiveCount
    {
        get
        {
            return stockReceiveMessageMgr.GetSequenceDataCount();
        }
    }

    public int MaxMessageSequenceNumber
    {
        get
        {
            return stockReceiveMessageMgr.GetMaxSequenceNumber();
        }
    }

    public int StockEmitCount
    {
        get
        {
            return stockEmitMessageMgr.GetSequenceDataCount();
        }
    }

    public NetworkStatus PlayerNetworkStatus { get; private set; }

    /// <summary>
    /// Both flags read false once _gungnir is null, for example after DestroyObj has disposed it.
    /// </summary>
    public bool IsReceiveSelfDisconnect { get { return _gungnir != null && _gungnir._DisconnectStatus == Gungnir.DisconnectStatus.SELF_DISCONNECT; } }
    public bool IsReceiveOpponentDisconnect { get { return _gungnir != null && _gungnir._DisconnectStatus == Gungnir.DisconnectStatus.OPPONENT_DISCONNECT; } }

    /// <summary>
    /// Returns -1 instead of throwing when no Gungnir instance exists. GetTurnSequence returns the
    /// same counter without this check.
    /// </summary>
    public int GetActionSequenceCount()
    {
        if (_gungnir != null)
        {
            return _gungnir._actionSequenceNum;
        }

        return -1;
    }

    public Action<Dictionary<string, object>> OnReceivedEvent { get; set; }
    protected NetworkBattleManagerBase _networkBattleManager;

    public Action<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>> OnMatchingReceiveUri;
    public Action<NetworkBattleDefine.NetworkBattleURI> OnEmit;

    public MatchingStatus CurrentMatchingStatus { get; protected set; }

    /// <summary>
    /// Set only in EmitMsgUriPack, and only for acked messages that take the next counter value
    /// rather than a fixed sequence number.
    /// </summary>
    public int LastEmitSeqNumber { get; private set; }

    public bool IsExistTitleReturnError
    {
        get;
        private set;
    }
    //ネットワークロガー
    public INetworkLogger<NetworkLog> NetworkLogger { get; protected set; }
    /// <summary>
    /// Built lazily by the FinishBattleTask overloads on first use and then reused, so the battle
    /// manager given on the first call is the one it keeps.
    /// </summary>
    private BattleFinishSendBase _battleFinishSendBase;
    public static FinishTaskBase FinishTaskBase;
    private bool _initNetworkSuccess;
    protected bool _failedRecoveryToNotSendFinishTask;
    protected bool _isFinishResultSuccses;

    protected BestHTTP.SocketIO.SocketManager _manager;
    protected Gungnir _gungnir;

    /// <summary>
    /// Event names and payload keys. HAND_DATA_KEY marks an emit-stock entry that wraps a hand-data
    /// list instead of a message dictionary. The emit and ack paths check for this key to choose
    /// the "hand" or "msg" event.
    /// </summary>
    private const string EmitMsg = "msg";
    private const string EmitHand = "hand";
    private const string HAND_DATA_KEY = "StockHandData";
    public const string CategoryParameter = "cat";
    public Action<int> OnResultCodeError;
    protected const int ERROR_MAINTENANCE = 5;
    public Action<Dictionary<string, object>> OnAck;
    /// <summary>
    /// When true, Update returns before playing stocked messages and before the stall log check.
    /// Matching updates and trace-log submission still run.
    /// </summary>
    public bool IsNotPlayReceivingData;
    public const string RECEIVE_URI = "uri";
    public const string IS_RESUME = "isResume";
    /// <summary>
    /// Empty until SetbattleId, StartRecovery or a "bid" key read by SetNetworkInfo fills it.
    /// CreateEmitData adds it to outgoing messages only when it is not empty.
    /// </summary>
    protected string bid = "";

    /// <summary>
    /// The order of these steps matters. Both stock managers must exist before any emit or receive.
    /// PlayerNetworkStatus must be created before InitializeGungnir, which subscribes its
    /// ToKeepAlive method to Gungnir's OnAlive event. Building that delegate on a null status would
    /// fail.
    /// </summary>
    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
        GameMgr.GetIns().SetNetworkUserInfoData(new NetworkUserInfoData());
        stockReceiveMessageMgr = new StockReceiveMgr(RECEIVE_SEQ_NAME);
        stockEmitMessageMgr = new StockEmitMgr(SEND_SEQ_NAME);
        InitializeNetworkLogger();
        InitializePlayerNetworkStatus();
        InitializeGungnir();
        TaskManager.GetInstance().MyPageSend();
    }

    /// <summary>
    /// Matching is only driven while the status is neither Prepared nor Disconnected. The status is
    /// read through ToolboxGame.RealTimeNetworkAgent rather than through this instance. Each frame
    /// plays at most one stocked receive entry, then checks for a stall.
    /// </summary>
    private void Update()
    {
        if (ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus != MatchingStatus.Prepared
            && ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus != MatchingStatus.Disconnected) 
        {
            if (_matching != null)
            {
                _matching.UpdateMatching();
            }
        }
        if (BattleManagerBase.GetIns() == null)
        {
            LocalLog.SubmitAccumulateLastTraceLog();
        }
        if (IsNotPlayReceivingData)
        {
            return;
        }
        PlayReceiveData();
        CheckLogStopPlayReceive();
    }

    /// <summary>
    /// Base versions install a null logger and a fresh NetworkStatus. Subclasses override these
    /// hooks, which Awake calls once.
    /// </summary>
    protected virtual void InitializeNetworkLogger()
    {
        NetworkLogger = new NetworkNullLogger();
    }

    protected virtual void InitializePlayerNetworkStatus()
    {
        PlayerNetworkStatus = new NetworkStatus();
    }
    
    /// <summary>
    /// Gungnir's keep-alive marks the player as alive and writes a log line. Its resend request is
    /// routed to ResendPubSeqData, which re-queues unacknowledged emits.
    /// </summary>
    protected virtual void InitializeGungnir()
    {
        _gungnir = new Gungnir( this );
        _gungnir.OnAlive += PlayerNetworkStatus.ToKeepAlive;
        _gungnir.OnAlive += () =>
        {
            LocalLog.AddGungnirLog("GungnirOnAlived");
        };
        _gungnir.OnResendEmitData += ResendPubSeqData;
    }

    /// <summary>
    /// Once the status is Disconnected, every later call is ignored. A lower or equal status is
    /// logged and dropped. For example, from Prepared (50) a call with GameStart (110) is accepted.
    /// From Room (100), a call with Disconnected (80) is only logged. Only
    /// InitCurrentMatchingStatus moves the status back.
    /// </summary>
    public void SetCurrentMatchingStatus(MatchingStatus status)
    {
        // alreadyDisconnected
        if ( CurrentMatchingStatus == MatchingStatus.Disconnected )
            return;

        if( CurrentMatchingStatus >= status )
        {
            LocalLog.AccumulateTraceLog("SetCurrentMatchingStatus Old" + CurrentMatchingStatus.ToString() + " " + status.ToString());
            return;
        }
        CurrentMatchingStatus = status;
        LocalLog.AccumulateLastTraceLog("SetStatus:" + CurrentMatchingStatus.ToString());
    }

    public void SetNetworkBattleMgr(NetworkBattleManagerBase mgr) 
    { 
        _networkBattleManager = mgr; 
    }
    
    private long _battlePreparedStartTicks;
    
    //バトルプレパレーションタイマー開始
    public void StartPreparedStartTimer(DateTime nowTimer)
    {
        // Stores the start time as ticks. GetPreparedStartTimer measures elapsed time from this
        // value.
        _battlePreparedStartTicks = nowTimer.Ticks;
    }
    
    public int GetPreparedStartTimer()
    {
        // Elapsed milliseconds since StartPreparedStartTimer, truncated to int. If the start was
        // never set, the ticks are 0 and the span is measured from DateTime's minimum.
        int milliseconds = (int)NetworkUtility.GetTimeSpanMilliSecond(_battlePreparedStartTicks);
        return milliseconds;
    }

    private static readonly string status_try = "try";//送信用データ

    /// <summary>
    /// When the app is paused during a live connection, and the battle is not a replay, a Kill
    /// message with state "pause" is sent straight to the socket. It gets no sequence number, no
    /// stock entry and no ack callback, so it is not resent if it is lost.
    /// </summary>
    private void OnApplicationPause(bool appPause)
    {
        if (GameMgr.GetIns() != null && !GameMgr.GetIns().IsReplayBattle)
        {
            if (appPause && _manager != null)
            {
                Dictionary<string, object> message = CreateEmitData(NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.Kill], null, true);
                message.Add("state", "pause");
                _manager.Socket.Emit("msg", null, CreatePackEmitData(message));
            }
        }
    }

    /// <summary>
    /// Stall detection state for PlayReceiveData. It records when the stocked receive count stopped
    /// changing, the count seen on the previous frame, and whether a stall is being timed.
    /// </summary>
    private DateTime _receiveWaitTime = DateTime.MinValue;
    private int _oldReceiveDataCount;
    private bool _isCheckReceiveWaitTime;
    private const float RECEIVE_WAIT_ERROR_LOG_TIME = 60;

    protected virtual void PlayReceiveData()
    {
        // _isCheckReceiveWaitTime turns true only when the stock count is unchanged from last
        // frame and not zero. While it is false, the timer restarts every frame, so the timer
        // measures how long a non-empty count has stayed the same.
        int stockDataCount = stockReceiveMessageMgr.GetSequenceDataCount();
        if (!_isCheckReceiveWaitTime)
        {
            _receiveWaitTime = TimeUtil.GetAbsoluteTime();
        }
        _isCheckReceiveWaitTime = _oldReceiveDataCount == stockDataCount && stockDataCount != 0;

        _oldReceiveDataCount = stockDataCount;

        // Looks up the entry numbered one past the last played sequence. For example, with
        // SequenceAlreadyNumber 12 it looks for 13. If only 14 and 15 are stocked, receiveData is
        // null and uri stays "". After 60 unchanged seconds, the last-turn effect log is created
        // once and the timer is rearmed.
        Dictionary<string, object> receiveData = stockReceiveMessageMgr.FindData(stockReceiveMessageMgr.SequenceAlreadyNumber + 1);
        string uri = "";
        if (receiveData != null)
        {
            uri = receiveData[RECEIVE_URI].ToString();
        }
        if (!IsPlayReceiveDataOk(uri))
        {
            if (_isCheckReceiveWaitTime)
            {
                if (NetworkUtility.GetTimeSpanSecond(_receiveWaitTime.Ticks) >= RECEIVE_WAIT_ERROR_LOG_TIME)
                {
                    NetworkBattleGenericTool.CreateLoadAndPlayEffectVfxLastTurnLog();
                    _isCheckReceiveWaitTime = false;
                }
            }
            return;
        }
        // A BattleFinish entry is not played while any outgoing message still waits in the emit
        // stock. It stays stocked and is retried on later frames.
        if (!stockEmitMessageMgr.IsEmpty() && uri == "BattleFinish")
        {
            return;
        }
        if (receiveData == null)
        {
            return;
        }
        DateTime time = TimeUtil.GetAbsoluteTime();
        // Playing a message resets the stall timer used by CheckLogStopPlayReceive.
        _stopPlayReceiveLogTime = time.Ticks;

        bool isUpdate = PlayReceiveData(receiveData);
        // The sequence advances if the handler accepted the entry, or if the entry came from a
        // resume list even when the handler returned false.
        isUpdate = isUpdate || IsFromResumeData(receiveData);

        // In the Room and RoomReady stages the played entry is neither removed from the stock nor
        // counted, so the same entry is looked up again on the next frame.
        if (ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus == MatchingStatus.Room
          || ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus == MatchingStatus.RoomReady)
        {
            return;
        }

        UpdateReciveSeqNumber(receiveData, isUpdate);
    }

    public static bool IsFromResumeData(Dictionary<string, object> data)
    {
        // IS_RESUME is set to true by ResumeToStockReceive. A value under that key that is not a
        // boolean makes the cast throw.
        if (data.ContainsKey(IS_RESUME) && (bool)data[IS_RESUME])
        {
            return true;
        }

        return false;
    }

    //バトル中に、長時間受信データが進まなかったらログを出す
    private long _stopPlayReceiveLogTime;

    /// <summary>
    /// If the receive stock stays non-empty for this many seconds without a message being played,
    /// CheckLogStopPlayReceive writes a diagnostic dump.
    /// </summary>
    const float STOP_PLAY_RECEIVE_LOG_TIME = 60f; //受信データが止まっているとみなして、ログで送信する時間

    private void CheckLogStopPlayReceive()
    {
        // The timer is pinned to now whenever nothing is stocked or the battle is against AI or
        // watched, so only real stalls in a player battle are logged. After a dump the timer is
        // reset, so a stall that persists is reported again every 60 seconds. The dump lists each
        // stocked uri and its sequence number, plus the played number, the status and any effect
        // and loading state.
        DateTime time = TimeUtil.GetAbsoluteTime();

        if (stockReceiveMessageMgr.GetStockDataList().Count == 0 || GameMgr.GetIns().IsAINetwork || GameMgr.GetIns().IsWatchBattle)
        {
            _stopPlayReceiveLogTime = time.Ticks;
            return;
        }

        int stopPlayReceiveTimeSpanSecond = NetworkUtility.GetTimeSpanSecond(_stopPlayReceiveLogTime);
        if (stopPlayReceiveTimeSpanSecond >= STOP_PLAY_RECEIVE_LOG_TIME)
        {
            StringBuilder log = new StringBuilder();
            log.AppendLine("SeqStopLog: \n");
            foreach (Dictionary<string, object> data in stockReceiveMessageMgr.GetStockDataList())
            {
                log.AppendLine(data[RECEIVE_URI].ToString() + stockReceiveMessageMgr.GetSequenceNumber(data) + "|");
            }
            log.AppendLine("\n seqNum:" + stockReceiveMessageMgr.SequenceAlreadyNumber);
            log.AppendLine("\n matchingStatus:" + CurrentMatchingStatus.ToString());
            log.AppendLine("\n stopPlayReceiveTimeSpanSecond:" + stopPlayReceiveTimeSpanSecond);

            if (_networkBattleManager != null)
            {
                log.AppendLine("\n vfxEnd:" + _networkBattleManager.VfxMgr.IsEnd);
                log.AppendLine(" currentVfx:" + _networkBattleManager.VfxMgr.CurrentVfxName);
                log.AppendLine(" currentVfxTime:" + _networkBattleManager.VfxMgr.CurrentVfxTime);
                log.AppendLine("\n loadResourcePhase:" + LocalLog.GetLoadResourceLog());
                log.AppendLine("\n isEchoWait:" + _networkBattleManager.IsEchoWait());
            }
            string lastLog = log.ToString();
            Debug.LogError(lastLog);
            NetworkLogger.LogInfo(lastLog);
            LocalLog.AccumulateLastTraceLog("StopPlayReceive " + lastLog);
            LocalLog.RecordMemoryOnLastTurnLog();
            _stopPlayReceiveLogTime = time.Ticks;
        }
    }

    public void UpdateReciveSeqNumber(Dictionary<string, object> playData, bool isUpdateSequence = true)
    {
        // With a playData entry, the played number is optionally advanced from that entry, and the
        // entry is always removed from the stock. With null, only the after-state is logged.
        if (playData != null)
        {
            LocalLog.AccumulateLastTraceLog("Front Uri " + playData[RECEIVE_URI]);
            LocalLog.AccumulateLastTraceLog("UpdateReceiveSequenceBefore: Max " + stockReceiveMessageMgr.GetMaxSequenceNumber() + "Already" + stockReceiveMessageMgr.SequenceAlreadyNumber);
            if (isUpdateSequence)
            {
                stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(playData);
            }
            stockReceiveMessageMgr.RemoveSelectData(playData);
        }

        LocalLog.AccumulateLastTraceLog("UpdateReceiveSequence: Max " + stockReceiveMessageMgr.GetMaxSequenceNumber() + "Already" + stockReceiveMessageMgr.SequenceAlreadyNumber);
    }


    // Override Condition
    public virtual bool IsPlayReceiveDataOk(string uri = null, bool isWatchCheck = false)
    {
        // The base always allows playing. The uri argument is "" when the next sequence entry has
        // not arrived, and overrides use the result to hold stocked data back.
        return true;
    }

    public void Connect(int viewerId, string battleId, Action onEveryTimeFail, Matching matching, bool isBeforeBattleStartRetry = false)
    {
        // Builds a WebSocket-only, auto-connecting manager. The query parameters carry the OS
        // string, the battle id and the viewer id encrypted with CryptAES.encryptForNode. Viewer
        // id, room id and fail callback are kept so ReconnectSocket can rebuild the same
        // connection.
        SettingMatchingClass(matching);
        this.viewerId = viewerId;
        this.battleRoomId = battleId;
        var encryptedViewerId = CryptAES.encryptForNode(viewerId.ToString());
        _onEveryTimeFail = onEveryTimeFail;
        SocketOptions options = new SocketOptions();
        options.ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;
        options.AutoConnect = true;
        options.AdditionalQueryParams = new ObservableDictionary<string, string>();
        options.AdditionalQueryParams.Add("User-Agent", SystemInfo.operatingSystem.ToString());
        options.AdditionalQueryParams.Add("BattleId", battleId);
        options.AdditionalQueryParams.Add("viewerId", encryptedViewerId);
        _manager = new BestHTTP.SocketIO.SocketManager(new Uri( CustomPreference.GetNodeServerURL() ), options);
        
        _manager.SettingRealtimeNetworkAgent(this);
        ConnectSocket();

        // On a retry before battle start, or when recovering with a matching object, init-network
        // success is marked without waiting for an InitNetwork message. Gungnir starts here only
        // outside recovery. In recovery, OnConnect_Socket starts it once the socket reports a
        // connection.
        if (isBeforeBattleStartRetry || (IsRecovery && matching != null))
        {
            _initNetworkSuccess = true;
            if (!IsRecovery)
            {
                StartGungnir();
            }
        }
    }

    public BestHTTP.SocketIO.SocketManager.States Connect(int viewerId, string battleId, System.Action onEveryTimeFail)
    {
        // Same setup as the overload above, but it leaves _matching and the init-network flag
        // untouched. It returns the manager state right after Open, which ReconnectSocket passes
        // back to its caller.
        this.viewerId = viewerId;
        this.battleRoomId = battleId;
        var encryptedViewerId = CryptAES.encryptForNode(viewerId.ToString());
        _onEveryTimeFail = onEveryTimeFail;
        SocketOptions options = new SocketOptions();
        options.ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;
        options.AutoConnect = true;
        options.AdditionalQueryParams = new ObservableDictionary<string, string>();
        options.AdditionalQueryParams.Add("User-Agent", SystemInfo.operatingSystem.ToString());
        options.AdditionalQueryParams.Add("BattleId", battleId);
        options.AdditionalQueryParams.Add("viewerId", encryptedViewerId);
        _manager = new BestHTTP.SocketIO.SocketManager(new Uri(CustomPreference.GetNodeServerURL()), options);

        _manager.SettingRealtimeNetworkAgent(this);
        return ConnectSocket();
    }

    /// <summary>
    /// Stay 0 and null until a Connect call. ReconnectSocket treats a zero viewerId as never
    /// connected.
    /// </summary>
    int viewerId;
    string battleRoomId;

    public void SettingMatchingClass(Matching matching) 
    {
        // A null argument keeps the current matching object instead of clearing it.
        if (matching != null)
        {
            _matching = matching;
        }
    }

    private Matching _matching;

    private Action _onEveryTimeFail;

    public static void ReconnectSocketAndLogFlagOn()
    {
        // Works on the instance registered in ToolboxGame, not on a caller's instance. The
        // PlayerPrefs flag is written only for rank battles in the Rotation format.
        var tRealTimeNetworkAgent = ToolboxGame.RealTimeNetworkAgent;
        tRealTimeNetworkAgent.ReconnectSocket();
        if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.RankBattle 
            && Wizard.Data.CurrentFormat == Wizard.Data.RankMatchingFormat.Rotation)
        {
            Wizard.PlayerPrefsWrapper.SetValue(Wizard.PlayerPrefsWrapper.SELF_DISCONNECT_OPEN_STATUS_TO_REPLACE_LOG, 1.0f);
        }
    }

    public static bool IsNormalNetworkBattle()
    {
        var tRealTimeNetworkAgent = ToolboxGame.RealTimeNetworkAgent;
        // True only when every condition holds: an agent exists, its status is Prepared or later
        // (which includes Disconnected and the room stages), the battle is networked, it is not
        // watched, replayed or against AI, and a battle manager exists that is not recovering.
        return tRealTimeNetworkAgent != null && tRealTimeNetworkAgent.CurrentMatchingStatus >= MatchingStatus.Prepared && GameMgr.GetIns().IsNetworkBattle && !GameMgr.GetIns().IsWatchBattle && !GameMgr.GetIns().IsReplayBattle && !GameMgr.GetIns().IsAINetwork && BattleManagerBase.GetIns() != null && !BattleManagerBase.GetIns().IsRecovery;
    }

    public BestHTTP.SocketIO.SocketManager.States ReconnectSocket()
    {
        // Does nothing and reports Initial if Connect never ran or ManagerClose has dropped the
        // manager. Otherwise the old manager is closed and a new one is built from the stored
        // viewer id, room id and fail callback.
        if (viewerId == 0 || _manager == null)
        {
            return BestHTTP.SocketIO.SocketManager.States.Initial;
        }

        _manager.Close();

        return Connect(viewerId, battleRoomId, _onEveryTimeFail);
    }

    private BestHTTP.SocketIO.SocketManager.States ConnectSocket()
    {
        // All server events are bound on the new manager's socket before Open is called. Every
        // reconnect goes through here, so each new manager gets the same set of handlers.
        _manager.Socket.On("disconnect", OnDisconnect);
        _manager.Socket.On("opponent_lost", OnOpponentLost);

        _manager.Socket.On("synchronize", OnReceived);
        _manager.Socket.On("hand", OnHandReceived);

        _manager.Socket.On("reconnect_socket", OnReconnect);
        _manager.Socket.On("alive", OnAlived);
        _manager.Socket.On("connect_socket", OnConnect_Socket);
        _manager.Socket.On("heartbeat_ping", OnHeartbeatPing);
        _manager.Socket.On("heartbeat_pong", OnHeartbeatPong);
        _manager.Socket.On("heartbeat_timeout", OnHeartbeatTimeOut);

        // Every socket error invokes the stored fail callback. The error text is logged only when
        // it differs from the previous one kept in errorLog, so repeated identical errors produce
        // one log line.
        _manager.Socket.On(SocketIOEventTypes.Error, (socket, packet, args) =>
        {
            _onEveryTimeFail.Call();

            if (args != null && args.Count() >= 1 && errorLog !=  args.First().ToString())
            { 
                errorLog = args.First().ToString();
                LocalLog.AccumulateTraceLog(errorLog);
            }
        });
        _manager.Open();
        return _manager.State;
    }

    private string errorLog = ""; //接続失敗時のエラー文


    protected virtual void OnEmitAckCallback(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet originalPacket, params object[] args)
    {
        // An ack counts only if it arrives within WAIT_ACK_TIMEOUT seconds of the last emit time.
        // A late ack is ignored and the entry stays stocked for a Gungnir-driven resend. The first
        // ack argument must be the acked sequence number.
        if (NetworkUtility.GetTimeSpanSecond(stockEmitMessageMgr.GetEmitTime()) < StockEmitMgr.WAIT_ACK_TIMEOUT)
        {
            int emitNumber = int.Parse(args[0].ToString());
            EmitSuccessToNextEmitData(emitNumber);
        }
    }

    public void EmitSuccessToNextEmitData(int number)
    {
        // OnAck and the ack timing update run before the null check, so listeners see a null entry
        // when the number is not in the stock.
        Dictionary<string, object> frontData = stockEmitMessageMgr.GetSelectData(number);
        OnAck.Call(frontData); //Ackイベント
        stockEmitMessageMgr.SetReceiveAck();//Emitの時間計算

        if (frontData == null)
        {
            LocalLog.AccumulateLastTraceLog("OnAckCallback Null " + number);
            return;
        }

        string uri = "";
        bool isHand = false;
        if (frontData.ContainsKey(HAND_DATA_KEY))
        {
            isHand = true;
            uri = GetHandUri(frontData);
        }
        else
        {
            uri = frontData[RECEIVE_URI].ToString();
        }
        LocalLog.AccumulateLastTraceLog("OnAckCallback Uri " + uri + " number" + number);

        // The entry is removed before the next one is sent. A TurnStart ack adds to the action
        // sequence only once per sequence number, tracked in _actionSeqPubSeqList, so a duplicate
        // ack for the same number does not count twice.
        stockEmitMessageMgr.RemoveSelectData(frontData);
        if (uri == NetworkBattleDefine.NetworkBattleURI.TurnStart.ToString() && !_gungnir._actionSeqPubSeqList.Contains(number))
        {
            if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.TurnStart])
            {
                SetGungnirSendActionSequence(false);
            }

            _gungnir._actionSeqPubSeqList.Add(number);
            LocalLog.AccumulateLastTraceLog("uri:" + uri + " ActionSeq:" + GetActionSequenceCount() + " NotRecovery");
            AddActionSequence();
        }
        // Sending the next front entry here is what chains stocked messages: each accepted ack
        // releases exactly one following emit. If the stock is empty, the pending finish callback
        // runs instead.
        EmitFrontStockData();

        //ネットワークバトル　送信間隔制御チェック
        NetworkBattleManagerBase receiveNetworkMgr = BattleManagerBase.GetIns() as NetworkBattleManagerBase;
        NetworkBattleDefine.NetworkBattleURI networkUri = NetworkBattleDefine.NetworkBattleURI.None;
        object uriObj;
        bool isConvertUriToObj = frontData.TryGetValue(RECEIVE_URI, out uriObj);
        // The send-interval check runs only for message entries whose uri parses as a
        // NetworkBattleURI name. Hand entries are skipped.
        bool isConvertUriToNetworkBattleUri = isConvertUriToObj ? Enum.TryParse(uriObj.ToString(), out networkUri) : false;
        if (receiveNetworkMgr != null && !isHand && isConvertUriToObj && isConvertUriToNetworkBattleUri)
        {
            receiveNetworkMgr.SendIntervalTriggerMain.SendDataCheck(receiveNetworkMgr, networkUri);
        }
    }

    public void SetGungnirSendActionSequence(bool isActive)
    {
        _gungnir.SetSendActionSequenceNumFlag(isActive);
    }

    /// <summary>
    /// Called by Gungnir with a requested sequence number, which is compared with the client's
    /// oldest stocked number. Nothing happens while the last emit is still inside the ack window.
    /// </summary>
    private void ResendPubSeqData(int resendOrderNum)
    {
        //Ackが未返却の場合は、再送信を行わない(Ackが戻ってきたら送信する)
        if (NetworkUtility.GetTimeSpanSecond(stockEmitMessageMgr.GetEmitTime()) < StockEmitMgr.WAIT_ACK_TIMEOUT)
        {
            return;
        }

        List<Dictionary<string, object>> stockDataList = stockEmitMessageMgr.GetSequenceAllData();
        
        if (stockDataList != null && stockDataList.Count > 0)
        {

            int clientOldestNumber = int.Parse(stockDataList[0][SEND_SEQ_NAME].ToString());

            //Ack返却が返ってきていないが、再送数が1以上の場合
            if (clientOldestNumber > resendOrderNum)
            {
                // When the oldest stocked number is above the request, the missing range is
                // fetched from the emit manager and passed to FirstAddSequenceDataList. For
                // example, oldest 10 and request 7 loop over 10, 9 and 8. The emit time is then
                // reset and the front entry is sent.
                for (int index = 0; index < clientOldestNumber - resendOrderNum; index++)
                {
                    Dictionary<string, object> resendMessage = stockEmitMessageMgr.GetAllSelectData(clientOldestNumber - index);
                    if (resendMessage != null)
                    {
                        stockEmitMessageMgr.FirstAddSequenceDataList(resendMessage);
                    }
                }

                DateTime emitTime = TimeUtil.GetAbsoluteTime();
                stockEmitMessageMgr.SetEmitTime(emitTime.Ticks); //データを送信するための時間計算 
                EmitFrontStockData();
            }

            //　クライアント側の送信対象が、再送信要求と一致する場合
            else if (clientOldestNumber == resendOrderNum && NetworkUtility.GetTimeSpanSecond(stockEmitMessageMgr.GetEmitTime()) > StockEmitMgr.WAIT_ACK_TIMEOUT)
            {
                // When the numbers match, the front entry is sent again only if more than the ack
                // timeout has passed since the last emit.
                DateTime emitTime = TimeUtil.GetAbsoluteTime();
                stockEmitMessageMgr.SetEmitTime(emitTime.Ticks); //データを送信するための時間計算
                EmitFrontStockData();
            }

            else if (clientOldestNumber < resendOrderNum)
            {
                // A request newer than anything stocked is only logged.
                LocalLog.AccumulateTraceLog("ClinentPubSeq < NodePubSeq");
            }
            
        }
        
        //Ackのデータがない場合
        else if (stockDataList != null && stockDataList.Count == 0 )
        {
            // With an empty stock, the last assigned number is the reference. For example, counter
            // 12 and request 10 fetch 12 and 11 back into the stock before sending.
            int minNumber = stockEmitMessageMgr.SequenceNumber;

            //add不足データ
            if (minNumber > resendOrderNum)
            {
                for (int index = 0; index < minNumber - resendOrderNum; index++)
                {
                    Dictionary<string, object> resendMessage = stockEmitMessageMgr.GetAllSelectData(minNumber - index);
                    if (resendMessage != null)
                    {
                        stockEmitMessageMgr.FirstAddSequenceDataList(resendMessage);
                    }
                }

                DateTime emitTime = TimeUtil.GetAbsoluteTime();
                stockEmitMessageMgr.SetEmitTime(emitTime.Ticks); //データを送信するための時間計算 
                EmitFrontStockData();
            }
        }
    }

    private void EmitFrontStockData()
    {
        // Does nothing once _notEmit is set.
        if (_notEmit)
        {
            return;
        }
        List<Dictionary<string, object>> stockDataList = stockEmitMessageMgr.GetSequenceAllData();
        if (stockDataList == null || stockDataList.Count == 0)
        {
            // When the stock is empty, the finish callback is copied and cleared before it is
            // invoked. A callback that starts a new emit can then register its own finish callback
            // without it being wiped here.
            var onFinishedEmit = _onFinishedEmit;
            _onFinishedEmit = null;
            onFinishedEmit.Call();
            return;
        }
        
        // Only the front entry is sent. The rest wait until its ack arrives.
        EmitDataToAckCallBack(stockDataList[0]);

    }

        /// <summary>
        /// Try count of the entry being sent, read before the increment. AddSerializeLogData and
        /// CheckAndRemoveFirstSerializeLogData use it to tell first sends from retries.
        /// </summary>
        int _currentTryNum = 0;
    // Ack, reach -> EmitNext
    // others -> retry
    private void EmitDataToAckCallBack(Dictionary<string, object> frontData)
    {
        // Nothing is sent without a manager or in a watched battle. Every entry reaching here
        // needs a "try" value: CreateEmitData and EmitHandData put in 0.
        if (_manager == null || GameMgr.GetIns().IsWatchBattle)
        {
            return;
        }
        int tryNum = Convert.ToInt32(frontData[status_try].ToString());

        CheckAndRemoveFirstSerializeLogData(tryNum);
        // The stored count is raised before packing, so a new message goes out carrying try 1 and
        // its first resend carries try 2. A resend also leaves _currentTryNum at 1 or more, which
        // moves the collected serialize logs into the retry list.
        _currentTryNum = tryNum;
        tryNum++;
        frontData[status_try] = tryNum;

        EmitStockData(frontData);
        AddSerializeLogData();
    }

    private void EmitStockData(Dictionary<string, object> frontData)
    {
        if (_notEmit)
        {
            return;
        }

        string uri = "";
        byte[] emitData = null;
        string emitCommand = "msg";
        // Hand entries go out on the "hand" event as plain JSON built from the wrapped list, so
        // their try count is not part of the payload. Message entries go out on "msg", encrypted.
        if (frontData.ContainsKey(HAND_DATA_KEY))
        {
            emitCommand = "hand";
            List<object> handData = frontData[HAND_DATA_KEY] as List<object>;
            uri = GetHandUri(frontData);
            emitData = CreatePackEmitHandData(handData);
        }
        else
        {
            uri = frontData[RECEIVE_URI].ToString();//ReceiveUri
            emitData = CreatePackEmitData(frontData);
        }

        int nHandUri = 0;
        // Hand uris are numeric strings, so they are logged by their HAND_URI_TYPE name. Message
        // uris are logged as they are.
        if (int.TryParse(uri, out nHandUri))
        {
            string log = "Emit Hand " + Enum.GetName(typeof(NetworkBattleSender.HAND_URI_TYPE), nHandUri);
            NetworkLogger.LogInfo(log);
            LocalLog.AccumulateLastTraceLog(log);
        }
        else
        {
            string log = "Emit Uri " + uri;
            LocalLog.AccumulateLastTraceLog(log);
            NetworkLogger.LogInfo(log);
        }

        DateTime emitTime = TimeUtil.GetAbsoluteTime();
        // The emit time is set before sending. It opens the ack window checked by
        // OnEmitAckCallback and ResendPubSeqData.
        stockEmitMessageMgr.SetEmitTime(emitTime.Ticks);

        if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.InitNetwork])
        {
            LocalLog.AccumulateLastTraceLog("EmitStockData_InitNetwork " + StackTraceUtility.ExtractStackTrace());
        }

        _emitLog = "";
        // When isSendEmitLog holds, Gungnir and socket frame logging are switched on, and text
        // passed to AddEmitLog during the Emit call is collected into one trace line.
        if(isSendEmitLog())
        {
            _isAddEmitLog = true;
            _emitLogNum++;
            LocalLog._isSendGungnirLog = true;
            LocalLog._isSendSocketFrameLog = true;
        }
        _manager.Socket.Emit(emitCommand, OnEmitAckCallback, emitData);

        if(_isAddEmitLog)
        {
            _isAddEmitLog = false;
            LocalLog.AccumulateLastTraceLog("EmitLog:" + _emitLog);
        }
    }
    public bool isSendEmitLog()
    {
        // All conditions must hold: at least five disconnects, status Prepared, fewer than three
        // such logs so far, the ack overdue by more than ACK_NOT_RECEIVE_LOG_TIME, and a Gungnir
        // message received within the last five seconds. ResetDisconnectLogNum resets both
        // counters.
        return _disconnectNum >= 5 && CurrentMatchingStatus == MatchingStatus.Prepared && _emitLogNum < 3 
                && NetworkUtility.GetTimeSpanSecond(stockEmitMessageMgr.EmitToAckCheckTime) > StockEmitMgr.ACK_NOT_RECEIVE_LOG_TIME //送信してからAckが帰ってこない
                && NetworkUtility.GetTimeSpanSecond(_gungnir.GungnirReceiveCheckTime) < 5;//回線状況は問題ない
    }

    public void AddEmitLog(string log)
    {
        // Collects text only while EmitStockData's Emit call is running with logging enabled. At
        // any other time the text is discarded.
        if(_isAddEmitLog)
        {
            _emitLog += log;
        }
    }

    private string _emitLog = "";
    private bool _isAddEmitLog;

    // make message for emit
    public byte[] CreatePackEmitData(Dictionary<string, object> info)
    {
        // The dictionary is turned into JSON with LitJson, encrypted, and the ciphertext is
        // MessagePack-serialized as a single string. OnReceived reverses these steps.
        string encryptJson = Cute.CryptAES.encryptForNode(LitJson.JsonMapper.ToJson(info));

        byte[] bytes = MessagePackSerializer.Serialize(encryptJson);

        // While a battle manager exists, each packed message with a uri other than "Gungnir" is
        // recorded as a UTC timestamp followed by its uri and the Base64 of the packed bytes.
        if (BattleManagerBase.GetIns() != null)
        {
            var uriData = info.SingleOrDefault(s => s.Key == RECEIVE_URI);
            if (!uriData.Equals(default(KeyValuePair<string, object>)) && uriData.Value.ToString() != "Gungnir")
            {
                DateTime time = DateTime.Now.ToUniversalTime();
                _serializeList.Add(string.Format("{0}/{1}:{2}:{3}:{4:000}:{5}", time.Day, time.Hour, time.Minute, time.Second, time.Millisecond.ToString("000"), "\n" + uriData.Value + " serialize data = " + Convert.ToBase64String(bytes)));
            }
        }
        return bytes;
    }

    private void AddSerializeLogData()
    {
        // After a resend, every collected serialize line moves to _trySerializeList, which
        // FinishResultSuccses flushes into the trace log when the battle ends.
        if (_currentTryNum >= 1)
        {
            _trySerializeList.AddRange(_serializeList);
            _serializeList.Clear();
        }
    }

    private void CheckAndRemoveFirstSerializeLogData(int nowTryCount)
    {
        // Runs before _currentTryNum is updated, so it fires when both the previous and the
        // current send are first attempts. More than two lines are then trimmed to the newest one,
        // so five lines become one.
        if (_currentTryNum == 0 && nowTryCount == 0 && _serializeList.Count > 2)
        {
            _serializeList.RemoveRange(0, _serializeList.Count - 1);
        }
    }

    public List<string> _serializeList = new List<string>(); //送受信のシリアライズ化
    public List<string> _trySerializeList = new List<string>(); //バトル中に送受信の試行回数002以上のキュー

    private byte[] CreatePackEmitHandData(List<object> info)
    {
        // Unlike CreatePackEmitData, hand data is packed as plain JSON without encryption and is
        // not recorded in the serialize log.
        string handData = LitJson.JsonMapper.ToJson(info);
        byte[] bytes = MessagePackSerializer.Serialize(handData);
        return bytes;
    }

    /// MessagePack Basic System
    protected void OnReceived(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // Once _notEmit is set, incoming messages are dropped. Each packet's first attachment must
        // hold a MessagePack string. An unpack failure is logged and the packet is ignored, and
        // the rest is decrypted and parsed with MiniJSON.
        if (_notEmit)
        {
            LocalLog.AccumulateLastTraceLog("OnReceivedNotEmit");
            return;
        }
        byte[] body = packet.Attachments[0];
        Dictionary<string, object> receivedMessage = null;

        string cyphertext = "";

        try
        {
            cyphertext = MessagePackSerializer.Deserialize<string>(body);
        }
        catch (Exception e)
        {
            LocalLog.AccumulateLastTraceLog("OnReceivedUnpack Error：" + e);
            return;
        }

        receivedMessage = Json.Deserialize(Cute.CryptAES.decryptForNode(cyphertext)) as Dictionary<string, object>;

        string uri = receivedMessage[RECEIVE_URI].ToString();

        // Receiving InitNetwork is what normally makes IsInitNetworkSuccess report true.
        if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.InitNetwork])
        {
            _initNetworkSuccess = true;
        }

        if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.TurnStart])
        {
            LocalLog.InitGungnirLog();
            LocalLog.InitDisconnectLog();
            LocalLog.InitSocketFrameLog();
        }

        if (uri != Wizard.RoomMatch.RoomParamKey.WatchUriNames[PlayerControllerForWatching.SEND_PARAMETER.Watch])
        {
            string log = "OnReceived URI:" + uri;
            NetworkLogger.LogInfo(log);
            LocalLog.AccumulateLastTraceLog(log);
        }

        //Nodeのエラー処理
        if (HandleingNodeResultCodeIfNeeded(receivedMessage))
        {
            // Result codes are checked before maintenance, resume and normal handling, and a
            // handled error stops processing here.
            return;
        }

        if (CheckReceiveMaintenanceToDestroy(uri))
        {
            return;
        }

        // A Resume message carries a list of earlier messages. They are stocked instead of played
        // directly.
        if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.Resume])
        {
            ResumeToStockReceive(receivedMessage);
            return;
        }

        // Watch messages skip sequence handling and go straight to the handler.
        if(uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.Watch])
        {
            PlayReceiveData(receivedMessage);
            return;
        }
        ProcessingRecivedData(receivedMessage);//ゲーム 受信処理
    }

    private bool CheckReceiveMaintenanceToDestroy(string uri)
    {
        // Order matters: the battle is stopped, the maintenance dialog is shown, then the agent is
        // destroyed. Returning true tells callers to stop processing.
        if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.Maintenance])
        {
            StopNetworkBattle();
            ShowMaintenanceError();
            DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.Maintenance);
            return true;
        }
        return false;
    }
    protected void OnHandReceived(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // Hand messages are parsed as plain JSON lists. Only a list whose first element is 99 is
        // acted on: its second element is treated as an error code and handled outside matching.
        if (_notEmit)
        {
            return;
        }
        byte[] body = packet.Attachments[0];
        List<object> receivedMessage = null;

        try
        {
            string data = MessagePackSerializer.Deserialize<string>(body);
            receivedMessage = Json.Deserialize(data) as List<object>;
        }
        catch (Exception e)
        {
            Debug.LogError("Unpack Error：" + e);
            return;
        }

        if (int.Parse(receivedMessage[0].ToString()) == 99)
        {
            int errorCode = int.Parse(receivedMessage[1].ToString());
            HandleResultCode(errorCode, false);
        }
    }

    /// <summary>
    /// DestroyObj can be reached from several paths. This flag makes sure Destroy(gameObject) is
    /// requested only once.
    /// </summary>
    private bool _isAlreadyDestroyedGameObject = false;

    protected void OnAlived(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // Gungnir owns the keep-alive protocol, so the raw packet and arguments are passed through
        // unchanged.
        _gungnir.ReceiveGungnir(packet, args);
    }

    private void OnHeartbeatPing(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // Heartbeat timings go into the trace log only after five or more disconnects. A short
        // marker always goes into the Gungnir log.
        string log = System.DateTime.UtcNow.ToString() +  System.DateTime.UtcNow.Millisecond.ToString() + " [" + socket.Id + "] Ping->";
        if (_disconnectNum >= 5)
        {
            LocalLog.AccumulateLastTraceLog(log);
        }
        LocalLog.AddGungnirLog(" Ping->");
    }
    private void OnHeartbeatPong(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        string log = System.DateTime.UtcNow.ToString() + System.DateTime.UtcNow.Millisecond.ToString() + " [" + socket.Id + "] <- Pong ";
        if (_disconnectNum >= 5)
        {
            LocalLog.AccumulateLastTraceLog(log);
        }
        LocalLog.AddGungnirLog(" <- Pong ");
    }
    private void OnHeartbeatTimeOut(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        LocalLog.AccumulateLastTraceLog(System.DateTime.UtcNow.ToString() + System.DateTime.UtcNow.Millisecond.ToString() + " [" + socket.Id + "]× TIME OUT");
    }

    public Dictionary<string, object> DeserializeEncryptedPacket(BestHTTP.SocketIO.Packet packet)
    {
        // Unlike OnReceived, an unpack failure or a payload that is not a JSON object yields an
        // empty dictionary instead of stopping the caller.
        byte[] body = packet.Attachments[0];
        string cyphertext;

        try
        {
            cyphertext = MessagePackSerializer.Deserialize<string>(body);
        }
        catch (Exception e)
        {
            Debug.LogError("Unpack Error：" + e);
            return new Dictionary<string, object>();
        }

        var receivedMessage = Json.Deserialize(Cute.CryptAES.decryptForNode(cyphertext)) as Dictionary<string, object> ?? new Dictionary<string, object>();
        return receivedMessage;
    }

    private void HandleResultCode(int errorCode, bool isMatching)
    {
        // Outside matching, code 30002 is handed to the battle manager's NodeErrorToNocontest and
        // nothing else happens. Codes 30001 and 30213 set IsExistTitleReturnError before the
        // dialog.
        if (!isMatching && errorCode == 30002)
        {
            NetworkBattleManagerBase mgr = BattleManagerBase.GetIns() as NetworkBattleManagerBase;
            if (mgr!= null)
            {
                mgr.NodeErrorToNocontest(); //NetworkSender_FirstRetire参照
            }
            return;
        }
        if (errorCode == 30001 ||
            errorCode == 30213)
        {
            IsExistTitleReturnError = true;
        }

        // Outside matching, any remaining code stops the battle, shows the dialog and destroys the
        // agent. In matching, a dialog is shown for every code except 30212 and the agent stays
        // alive.
        if (!isMatching)
        {
            CreateNetworkBattleErrorDialog(errorCode);
            return;
        }

        if (errorCode != 30212)
        {
            ErrorDialog.Dialog.Create(errorCode);
        }
    }

    public void CreateNetworkBattleErrorDialog(int errorCode)
    {
        // Stops the battle before the dialog appears, then destroys the agent through DestroyObj.
        StopNetworkBattle();
        ErrorDialog.Dialog.Create(errorCode);
        //バトル自体は終了してるので、このタイミングで切る(切断チェック送信側が送ったEventを消してしまうため)
        DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.HandleResultCode);
    }

    public bool HandleingNodeResultCodeIfNeeded(Dictionary<string, object> receivedMessage)
    {
        // Returns false when the message has no result code, so the caller keeps processing. True
        // means the code was handled and the agent has been destroyed, and the caller must stop.
        if (!receivedMessage.Keys.Contains(NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.resultCode]))
        {
            return false;
        }

        var resultCode = Convert.ToInt32(receivedMessage[NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.resultCode]]);

        bool isHadFatalError = false;
        if (Enum.IsDefined(typeof(NetworkBattleDefine.ReceiveNodeResultCode), resultCode))
        {
            NetworkBattleDefine.ReceiveNodeResultCode nodeResultCode = (NetworkBattleDefine.ReceiveNodeResultCode)resultCode;
            switch (nodeResultCode)
            {
                // MatchingTimeOut is not fatal: it falls through to the shared tail, which reports
                // the code, destroys the agent and returns true.
                case NetworkBattleDefine.ReceiveNodeResultCode.MatchingTimeOut:
                    break;
                case NetworkBattleDefine.ReceiveNodeResultCode.Success:
                    return false;
                case NetworkBattleDefine.ReceiveNodeResultCode.RoomCreateError:
                    LocalLog.AccumulateTraceLogAddRoomCreateLog();
                    break;
                // A swap timeout is reported as a judge result through the current network battle
                // manager, and the message continues to normal handling.
                case NetworkBattleDefine.ReceiveNodeResultCode.SwapTimeoutError:
                    (BattleManagerBase.GetIns() as NetworkBattleManagerBase).NetworkSender.SendJudgeResult(NetworkBattleSender.JUDGE_RESULT_STATUS.SwapTimeoutError);
                    return false;
                case NetworkBattleDefine.ReceiveNodeResultCode.RoomSetupLock:
                    return false;
                case NetworkBattleDefine.ReceiveNodeResultCode.FoundRemovedUserErrorSelf:
                case NetworkBattleDefine.ReceiveNodeResultCode.FoundRemovedUserErrorOppo:
                case NetworkBattleDefine.ReceiveNodeResultCode.FoundRemovedUserErrorWatcher:
                case NetworkBattleDefine.ReceiveNodeResultCode.RoomTimeEndError:
                case NetworkBattleDefine.ReceiveNodeResultCode.WatcherInRemovedOwnerRoomError:

                //六花会の場合に追加
                case NetworkBattleDefine.ReceiveNodeResultCode.RoomTornamentOwnTimeEndError:
                // These room and finish errors are reported to OnResultCodeError only. The agent
                // stays alive and the message continues to normal handling.
                case NetworkBattleDefine.ReceiveNodeResultCode.RoomTornamentOppoTimeEndError:

                case NetworkBattleDefine.ReceiveNodeResultCode.BattleFinishTimeEnd:
                    OnResultCodeError.Call(resultCode);
                    return false;
                case NetworkBattleDefine.ReceiveNodeResultCode.Different_UUID:
                case NetworkBattleDefine.ReceiveNodeResultCode.RedisReplyError:
                case NetworkBattleDefine.ReceiveNodeResultCode.CurrentBattleError:
                case NetworkBattleDefine.ReceiveNodeResultCode.UnexpectedPhaseError:
                case NetworkBattleDefine.ReceiveNodeResultCode.WatchError:
                    // Counts as matching only before Prepared and outside recovery. For example,
                    // status Loaded (40) without recovery is matching. A CurrentBattleError there
                    // then shows no dialog and reaches the shared tail, which destroys the agent.
                    var isStateMatching = ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus < RealTimeNetworkAgent.MatchingStatus.Prepared && !IsRecovery;
                    if (!isStateMatching && nodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.CurrentBattleError)
                    {
                        (BattleManagerBase.GetIns() as NetworkBattleManagerBase).NetworkSender.SendJudgeResult(NetworkBattleSender.JUDGE_RESULT_STATUS.RecoveryError);
                        return false;
                    }
                    else if (nodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.RedisReplyError)
                    {
                        // RedisReplyError with no network battle manager is ignored. With one, the
                        // battle becomes a no-contest and then follows the matching or battle
                        // branch below without an error dialog.
                        NetworkBattleManagerBase receiveNetworkMgr = BattleManagerBase.GetIns() as NetworkBattleManagerBase;
                        if (receiveNetworkMgr != null)
                        {
                            //Recovery要求したが何らかの理由でRedisReplyErrorになる
                            receiveNetworkMgr. NodeErrorToNocontest(); //NetworkSender_FirstRetire参照
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (nodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.Different_UUID || nodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.UnexpectedPhaseError)
                    {
                        IsExistTitleReturnError = true;
                    }

                    // In battle, these errors stop the battle, show the code as a dialog (except
                    // for RedisReplyError) and destroy the agent.
                    if (!isStateMatching)
                    {
                        StopNetworkBattle();
                        if (nodeResultCode != NetworkBattleDefine.ReceiveNodeResultCode.RedisReplyError)
                        {
                            ErrorDialog.Dialog.Create(resultCode.ToString());
                        }
                        DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.NodeError);
                        return false;
                    }
                    else if (nodeResultCode != NetworkBattleDefine.ReceiveNodeResultCode.CurrentBattleError)
                    {
                        ErrorDialog.Dialog.Create(resultCode.ToString());
                    }
                    break;
                case NetworkBattleDefine.ReceiveNodeResultCode.UnmatchedError:
                    isHadFatalError = true;
                    // Requires a matching object from Connect or SettingMatchingClass. The
                    // matching action is stopped, and the error is then treated as fatal.
                    _matching.StopMatchingAction();
                    break;
                default:
                    isHadFatalError = true;
                    break;

            }  
        }
        else
        {
            // Codes not defined in ReceiveNodeResultCode are treated as fatal.
            isHadFatalError = true;
        }

        // A fatal error stops the battle and shows the numeric code before the shared report and
        // destroy.
        if(isHadFatalError)
        {
            StopNetworkBattle();
            ErrorDialog.Dialog.Create(resultCode);
        }
        OnResultCodeError.Call(resultCode);
        DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.ResultCode);
        return true;
    }
    
    private void OnReconnect(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        NetworkLogger.LogInfo("OnReconnect");
        LocalLog.AccumulateLastTraceLog("OnReconnect Socket " + socket.Id);
        // Every reconnect event counts toward the burst check in ConnectToReconnect.
        ConnectToReconnect();
    }

    private void OnConnect_Socket(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // The cached IP address is cleared so the log line shows the address after this
        // connection. NowSocketID is kept so OnDisconnect can tell whether the disconnecting
        // socket is the current one.
        Cute.Toolbox.DeviceManager.ClearIpAddress();
        LocalLog.AccumulateTraceLog("ipAddress" + Cute.Toolbox.DeviceManager.GetIpAddress());
        string log = "ConnectSocket Socket " + socket.Id;
        NetworkLogger.LogInfo(log);
        LocalLog.AccumulateLastTraceLog(log);
        NowSocketID = socket.Id;
        if (IsRecovery)
        {
            StartGungnir();
        }
        ConnectToReconnect();
    }
    
    /// <summary>
    /// Burst detection for connect and reconnect events: an event count and the start of the
    /// current 30-second window. The third event within a window forces a full socket rebuild.
    /// </summary>
    private int _connectNumToReconnect;
    private long _connectTicks;
    private const int CONNECT_TO_RECONNECT_MAX_NUM = 3;
    private const float CONNECT_TO_RECONNECT_TIMER = 30.0f;
    
    private void ConnectToReconnect()
    {
        DateTime time = TimeUtil.GetAbsoluteTime();
        // The first event opens a window. Later events inside 30 seconds raise the count, and the
        // third triggers ReconnectSocketAndLogFlagOn and zeroes the count. For example, events at
        // 0, 10 and 25 seconds force a rebuild. A second event at 40 seconds instead opens a new
        // window with the count at 1.
        if (_connectNumToReconnect == 0)
        {
            _connectTicks = time.Ticks;
            _connectNumToReconnect++;
            return;
        }

        DateTime nowTime = TimeUtil.GetAbsoluteTime();
        long timeSpanTicks;
        timeSpanTicks = nowTime.Ticks - _connectTicks;
        TimeSpan ts = new TimeSpan(timeSpanTicks);
        if (ts.TotalSeconds <= CONNECT_TO_RECONNECT_TIMER)
        {
            _connectNumToReconnect++;
            if (_connectNumToReconnect >= CONNECT_TO_RECONNECT_MAX_NUM)
            {
                ReconnectSocketAndLogFlagOn();
                _connectNumToReconnect = 0;
            }
        }
        else
        {
            _connectNumToReconnect = 1;
            _connectTicks = time.Ticks;
        }
    }

    /// <summary>
    /// Called by Connect outside recovery, and by OnConnect_Socket during recovery.
    /// </summary>
    public void StartGungnir()
    {
        _gungnir.Start();
    }

    protected virtual void ProcessingRecivedData(Dictionary<string, object> receivedMessage)
    {
        //バトル中でなくても受信処理を行う
        //DataPass = (AllPassの略)が含まれているデータ 
        if (stockReceiveMessageMgr.IsNoStockData(receivedMessage))
        {
            // Data outside sequence control is played immediately. The played number advances only
            // if the handler accepted it, or it came from a resume, and its number is exactly one
            // past the last played. For example, with 7 played, number 8 moves the count to 8,
            // while number 10 leaves it at 7.
            bool isUpdate = PlayReceiveData(receivedMessage);
            
            string uri = receivedMessage[RECEIVE_URI].ToString();
            if (isUpdate || IsFromResumeData(receivedMessage))
            {
                if (stockReceiveMessageMgr.IsIncludedSequenceName(receivedMessage) 
                && stockReceiveMessageMgr.GetSequenceNumber(receivedMessage) == stockReceiveMessageMgr.SequenceAlreadyNumber + 1)
                {
                    stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(receivedMessage);
                }
            }
        }
        else
        {
            // Sequenced data is stocked only if CheckStockData accepts it. Update then plays it in
            // order. Rejected data is logged and dropped.
            if (stockReceiveMessageMgr.CheckStockData(receivedMessage))
            {
                string log = "StockData Uri " + receivedMessage[RECEIVE_URI] + ":seqNum " + stockReceiveMessageMgr.GetSequenceNumber(receivedMessage);
                NetworkLogger.LogInfo(log);
                LocalLog.AccumulateLastTraceLog(log);

                    stockReceiveMessageMgr.StockData(receivedMessage);
            }
            else
            {
                string log = "NotReceiveStock " + receivedMessage[RECEIVE_URI];
                NetworkLogger.LogInfo(log);
                LocalLog.AccumulateLastTraceLog(log);
            }
        }
    }

    private void ResumeToStockReceive(Dictionary<string, object> receivedMessage)
    {
        object resumeObj = null;
        // Nothing happens when the "resume" key is missing. A maintenance entry anywhere in the
        // list destroys the agent and discards the entries after it.
        if (receivedMessage.TryGetValue("resume", out resumeObj))
        {
            var resumeMessages = resumeObj as List<object>;
            for (int resumeIndex = 0; resumeIndex < resumeMessages.Count; ++resumeIndex)
            {
                var resumeReceivedMessage = resumeMessages[resumeIndex] as Dictionary<string, object>;

                object haveUriObj = resumeReceivedMessage[RECEIVE_URI];

                if (CheckReceiveMaintenanceToDestroy(haveUriObj.ToString()))
                {
                    return;
                }


                // Each entry passes through SettingOppoDisconnectSequenceNumber before the stock
                // check. Accepted entries are marked IS_RESUME, so playing them advances the
                // sequence even if the handler returns false.
                stockReceiveMessageMgr.SettingOppoDisconnectSequenceNumber(resumeReceivedMessage);

                if (stockReceiveMessageMgr.CheckStockData(resumeReceivedMessage))
                {
                    resumeReceivedMessage[IS_RESUME] = true;
                    string resumeLog = "Resume StockData Uri " + resumeReceivedMessage[RECEIVE_URI] + ":seqNum" + stockReceiveMessageMgr.GetSequenceNumber(resumeReceivedMessage);
                    NetworkLogger.LogInfo(resumeLog);
                    LocalLog.AccumulateLastTraceLog(resumeLog);
                    stockReceiveMessageMgr.StockData(resumeReceivedMessage);
                }
            }
        }
    }

    //ゲーム固有の受信処理を入れる
    public virtual bool PlayReceiveData(Dictionary<string, object> synchronizeData)
    {
        // The return value decides whether the sequence number advances, both in the Update path
        // and in ProcessingRecivedData. The base forwards the data to OnReceivedEvent, which may
        // be null.
        OnReceivedEvent.Call(synchronizeData);
        return true;//Virtual宣言時はシーケンス番号の更新を行う
    }

    private void OnOpponentLost(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // Losing the opponent is only logged here. It does not change any status.
        LocalLog.AccumulateLastTraceLog("OnOpponentLost Socket " + socket.Id);
    }

    
    /// <summary>
    /// Disconnect count since the last ResetDisconnectLogNum, and the number of extra emit logs
    /// written. Five or more disconnects turn on heartbeat tracing and make the extra emit logging
    /// possible.
    /// </summary>
    private int _disconnectNum = 0;
    private int _emitLogNum = 0;
    private const int DISCONNECT_LOG_NUM = 5;
    private const int EMIT_LOG_NUM = 3;
    public string NowSocketID { get; private set; }
    private void OnDisconnect(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // The log notes when the disconnecting socket differs from the last connected one. The
        // player status is marked disconnected, but the matching status is left as it is.
        _disconnectNum++;
        string differID = "";
        if (NowSocketID != socket.Id)
        { 
            differID += " differID ";
        }
        LocalLog.AccumulateLastTraceLog("OnDisconnect socket " + socket.Id + " " + differID);

        PlayerNetworkStatus.ToDisconnect();
    }

    protected virtual void OnDestroy()
    {
        LocalLog.AccumulateLastTraceLog("OnDestroy");
        // Destroying the object also closes the socket, whether or not DestroyObj was used.
        ManagerClose();
    }

    public void ManagerClose()
    {
        // After this, _manager is null: IsOpen and IsInitNetworkSuccess return false,
        // ReconnectSocket returns Initial, and stocked emits are not sent.
        if (_manager != null)
        {
            _manager.Close();
            LocalLog.AccumulateTraceLog("LastSocketID " + NowSocketID);
        }
        _manager = null;
    }

    public bool IsOpen()
    {
        // True only while a manager exists and reports the Open state.
        if (_manager == null)
        {
            return false;
        }

        if (_manager.State == BestHTTP.SocketIO.SocketManager.States.Open)
        {
            return true;
        }

        return false;
        
    }

    public bool IsInitNetworkSuccess()
    {
        // Also false whenever the manager has been closed, even if InitNetwork was received
        // earlier.
        if (_manager == null)
        {
            return false;
        }

        return _initNetworkSuccess;
    }

    public void EmitMsgPack(string uri, EmitCategory emitCategory, Dictionary<string, object> info, Action onFinishedSend = null, bool isGetableAck = true, bool isStockData = true, int fixedSeqNumber = -1)
    {
        // The caller's dictionary is filled in place. Because Dictionary.Add is used, it must not
        // already contain "cat". Each call replaces the pending finish callback, even with null,
        // so only the latest one runs when the emit stock empties.
        if (info == null)
        {
            info = new Dictionary<string, object>();
        }
        info.Add(CategoryParameter, (int)emitCategory);
        _onFinishedEmit = onFinishedSend;

        info = CreateEmitData(uri, info);
        EmitMsgUriPack(info, isGetableAck, isStockData, fixedSeqNumber);
    }

    private Action _onFinishedEmit;

    public void EmitMsgPack(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> info = null, Action onFinishedSend = null, bool isGetableAck = true, int fixedSeqNumber = -1, bool isStockData = true, bool isNotActionSeq = false)
    {
        // OnEmit is raised even for messages that are then dropped because the status is
        // Disconnected.
        if(OnEmit != null)
        {
            OnEmit(uri);
        }

        // While Disconnected, only BattleFinish and TurnEndFinal are still sent. Everything else
        // is logged and dropped.
        if (uri != NetworkBattleDefine.NetworkBattleURI.BattleFinish
            && uri != NetworkBattleDefine.NetworkBattleURI.TurnEndFinal
            &&  CurrentMatchingStatus == MatchingStatus.Disconnected)
        {
            LocalLog.AccumulateLastTraceLog("EmitMsgPack Disconnected " + uri);
            return;
        }


        EmitCategory category = EmitCategory.battle;
        if (!IsMatchingURI(uri.ToString()))
        {
            category = EmitCategory.battle;
        }
        else if (uri == NetworkBattleDefine.NetworkBattleURI.InitNetwork)
        {
            category = EmitCategory.general;
        }
        else
        {
            category = EmitCategory.matching;
        }

        if (uri == NetworkBattleDefine.NetworkBattleURI.TurnStart)
        {
            LocalLog.InitGungnirLog();
            LocalLog.InitDisconnectLog();
            LocalLog.InitSocketFrameLog();
        }
        // PlayActions, TurnEndActions and Echo raise the action sequence when they are sent.
        // TurnStart is counted only when its ack arrives. isNotActionSeq skips counting at send
        // time.
        if (!isNotActionSeq)
        {
            if (uri == NetworkBattleDefine.NetworkBattleURI.PlayActions || uri == NetworkBattleDefine.NetworkBattleURI.TurnEndActions || uri == NetworkBattleDefine.NetworkBattleURI.Echo)
            {
                AddActionSequence();
                LocalLog.AccumulateLastTraceLog("uri:" + uri + " ActionSeq:" + GetActionSequenceCount() + " NotRecovery");
            }
        }

        // This overload takes fixedSeqNumber before isStockData, while the string overload has the
        // opposite order, so both are passed by name here.
        EmitMsgPack(uri.ToString(), category, info, onFinishedSend, isGetableAck, isStockData: isStockData, fixedSeqNumber: fixedSeqNumber);
    }

    public void EmitHandData(List<object> parameters, NetworkBattleSender.HAND_URI_TYPE uri, bool isSkipDuplicateCheck = false)
    {
        // Nothing is sent once emits are blocked or when watching a battle. Sending requires a
        // live manager.
        if (_notEmit)
        {
            return;
        }

        if (GameMgr.GetIns().IsWatchBattle)
        {
            return;
        }

        List<object> sendData = CreateEmitHandData(parameters, (int)uri);

        if (_manager != null)
        {
            // Skill selections and slides use the acked, stocked path, wrapped under HAND_DATA_KEY
            // with a try count of 0. A slide equal to one already waiting in the stock is always
            // dropped. A skill selection is dropped the same way unless isSkipDuplicateCheck is
            // set.
            if (uri == NetworkBattleSender.HAND_URI_TYPE.SELECT_SKILL_URI || uri == NetworkBattleSender.HAND_URI_TYPE.SLIDE_OBJECT_URI)
            {
                if (uri == NetworkBattleSender.HAND_URI_TYPE.SLIDE_OBJECT_URI && IsDuplicateSlideData(sendData))
                {
                    return;
                }

                if (!isSkipDuplicateCheck && uri == NetworkBattleSender.HAND_URI_TYPE.SELECT_SKILL_URI && IsDuplicateSelectSkillData(sendData))
                {
                    return;
                }

                Dictionary<string, object> dataStock = new Dictionary<string, object>();
                dataStock.Add(HAND_DATA_KEY, sendData);
                dataStock.Add(status_try, 0);
                EmitMsgUriPack(dataStock, true, true, -1, true);
            }
            else
            {
                //再送は行わないので、
                _manager.Socket.Emit("hand", CreatePackEmitHandData(sendData));
            }
        }
    }


    private bool IsDuplicateSelectSkillData(List<object> parameters)
    {
        // The candidate has the layout built by CreateEmitHandData. A stocked entry has a sequence
        // number inserted at index 3, so candidate index 4 matches stocked index 5. A five-element
        // candidate has no index 5 and is treated as new.
        if (parameters.Count == 5)
        {
            return false;
        }

        try
        {
            var tStockDataList = stockEmitMessageMgr.GetStockDataList();//送る前のデータリストを取得
            for (var i = 0; i < tStockDataList.Count; i++)
            {
                Dictionary<string, object> tStockData = tStockDataList[i];
                if (tStockData.ContainsKey(HAND_DATA_KEY))
                {
                    List<object> tStockParameters = tStockData[HAND_DATA_KEY] as List<object>;
                    //送信データの項目が、スキル選択結果の出力の場合
                    if ((int)tStockParameters[0] == (int)NetworkBattleSender.HAND_URI_TYPE.SELECT_SKILL_URI)
                    {
                        string sendLeftSelect = parameters[4].ToString(); //左側のスキル
                        string sendRightSelect = parameters[5].ToString(); //右側のスキル

                        string stockLeftSelect = tStockParameters[5].ToString(); //左側
                        string stockRightSelect = tStockParameters[6].ToString(); //右側


                        if (stockLeftSelect.Equals(sendLeftSelect) && stockRightSelect.Equals(sendRightSelect))
                        {
                            return true; //同じデータだった場合
                        }
                    }
                }
            }

            return false; //違うデータだった場合
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return false; //比較エラー
        }
    }


    private bool IsDuplicateSlideData(List<object> parameters)
    {
        // Same comparison as IsDuplicateSelectSkillData, for slides: candidate indices 3 and 4
        // against stocked indices 4 and 5, with errors treated as not duplicate.
        try
        {
            var tStockDataList = stockEmitMessageMgr.GetStockDataList();//送る前のデータリストを取得
            for (var i = 0; i < tStockDataList.Count; i++)
            {
                Dictionary<string, object> tStockData = tStockDataList[i];
                if (tStockData.ContainsKey(HAND_DATA_KEY))
                {
                    List<object> tStockParameters = tStockData[HAND_DATA_KEY] as List<object>;
                    //送信データの項目が、スライドの場合
                    if ((int)tStockParameters[0] == (int)NetworkBattleSender.HAND_URI_TYPE.SLIDE_OBJECT_URI)
                    {
                        string sendLeftSelect = parameters[3].ToString();
                        string sendRightSelect = parameters[4].ToString();

                        string stockLeftSelect = tStockParameters[4].ToString();
                        string stockRightSelect = tStockParameters[5].ToString();


                        if (stockLeftSelect.Equals(sendLeftSelect) && stockRightSelect.Equals(sendRightSelect))
                        {
                            return true; //同じデータだった場合
                        }
                    }
                }
            }

            return false; //違うデータだった場合
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return false; //比較エラー
        }
    }

    // Insert UserId and Send Sequence Name
    public Dictionary<string, object> CreateEmitData(string uri, Dictionary<string, object> sendData, bool isTrySend = true)
    {
        // An existing uri in the data is kept. viewerId, uuid and, when known, bid are added with
        // Dictionary.Add, so passing the same dictionary in twice throws. Entries sent through the
        // acked path need the "try" key that isTrySend adds.
        if (sendData == null)
        {
            sendData = new Dictionary<string, object>();
        }

        if (!sendData.Any(s => s.Key == RECEIVE_URI))
        {
            sendData.Add(RECEIVE_URI, uri);
        }

        int tViewerId = viewerId;
        sendData.Add("viewerId", tViewerId);
        sendData.Add("uuid", Cute.Certification.Udid);

        if (!string.IsNullOrEmpty(bid))
        {
            sendData.Add("bid", bid);
        }

        if (isTrySend)
        {
            if (!sendData.Any(s => s.Key == status_try))
            {
                sendData.Add(status_try, 0);
            }
        }

        return sendData;
    }

    private List<object> CreateEmitHandData(List<object> parameters, int uri)
    {
        // Layout is uri, viewer id, Udid, then the caller's parameters. EmitMsgUriPack later
        // inserts the sequence number at index 3 for acked hand data.
        List<object> sendData = new List<object> { uri, viewerId, Cute.Certification.Udid };
        sendData.AddRange(parameters);

        return sendData;
    }


    private string GetHandUri(Dictionary<string, object> data)
    {
        // Returns the first element of the wrapped list, which holds the HAND_URI_TYPE value
        // written by CreateEmitHandData.
        List<object> handData = data[HAND_DATA_KEY] as List<object>;
        return handData[0].ToString();
    }

    private void EmitMsgUriPack(Dictionary<string, object> info, bool isGetableAck, bool isStockData, int fixedSeqNumber, bool isHandData = false)
    {
        string uri = "";

        if (!isHandData)
        {
            uri = info[RECEIVE_URI].ToString();
        }
        else
        {
            uri = GetHandUri(info);
        }

        if (_notEmit)
        {
            LocalLog.AccumulateLastTraceLog("EmitMsgUriPack _notEmit " + uri);
            return;
        }

        // For acked sends, the next counter value is used and the counter advances. For example,
        // counter 20 gives pubSeq 21 and LastEmitSeqNumber 21. A fixed number is used as given and
        // leaves the counter and LastEmitSeqNumber untouched.
        if (isGetableAck)
        {
            int seqNumber = stockEmitMessageMgr.SequenceNumber + 1;
            if (fixedSeqNumber == -1)
            {
                LastEmitSeqNumber = stockEmitMessageMgr.SequenceNumber + 1;
                stockEmitMessageMgr.AddSequenceNumber();
            }
            else
            {
                seqNumber = fixedSeqNumber;
            }

            info.Add(SEND_SEQ_NAME, seqNumber);

            if (isHandData)
            {
                var tHandData = info[HAND_DATA_KEY] as List<object>;
                tHandData.Insert(3, seqNumber);
            }

            // A stocked entry is sent at once only if it is the only one stocked. Otherwise it
            // waits for the ack chain. An unstocked entry is sent through the acked path but is
            // not kept for resend.
            if (isStockData)
            {
                stockEmitMessageMgr.StockData(info);
                var stockDatas = stockEmitMessageMgr.GetSequenceAllData();
                if (stockDatas != null && stockDatas.Count == 1)
                {
                    EmitFrontStockData();
                }
                else
                {
                    if (isHandData)
                    {
                        var newUri = GetHandUri(info);
                        LocalLog.AccumulateLastTraceLog("Emit StockHand " +  Enum.GetName(typeof(NetworkBattleSender.HAND_URI_TYPE), int.Parse(newUri)));
                    }
                    else
                    {
                        LocalLog.AccumulateLastTraceLog("Emit Stock " + uri);
                    }
                }
            }
            else
            {
                EmitDataToAckCallBack(info);
            }
        }
        else
        {
            // Messages without an ack go straight out on "msg": no sequence number, no stock entry
            // and no try update.
            if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.InitNetwork])
            {
                LocalLog.AccumulateLastTraceLog("EmitMsgUriPack_InitNetwork " +  StackTraceUtility.ExtractStackTrace());
            }
            _manager.Socket.Emit("msg", CreatePackEmitData(info));
            if (uri != Wizard.RoomMatch.RoomParamKey.WatchUriNames[PlayerControllerForWatching.SEND_PARAMETER.Watch])
            {
                string log = "Emit NotWait Uri " + info[RECEIVE_URI];
                NetworkLogger.LogInfo(log);
                LocalLog.AccumulateLastTraceLog(log);
            }
        }
    }


    public bool GetTurnState()
    {
        // True only when TurnState is 0. Any other value, including values other than 1, reads as
        // false.
        if (GameMgr.GetIns().GetNetworkUserInfoData().TurnState != 0)
        {
            return false;
        }
        //先攻はTrue
        return true;
    }
    public void SetNetworkInfo(Dictionary<string, object> synchronizeData, ref NetworkBattleDefine.NetworkBattleURI receiveUri)
    {
        // receiveUri is shared with the caller. When the uri entry is read in the loop, it updates
        // the value used by later "selfInfo" and "oppoInfo" entries. An unknown uri, including a
        // room URI, ends the method and leaves the remaining keys unprocessed.
        foreach (KeyValuePair<string, object> info in synchronizeData)
        {
            string key = info.Key;
            switch (key)
            {
                case "Reconnect":
                    break;
                case RECEIVE_URI:
                    //ここは、OnReceiveで受け取るが、
                    //Ackが返ってきていないデータが再送にくるのをキャッチ
                    string receiveUriString = info.Value.ToString();
                    if (System.Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), receiveUriString))
                    {
                        receiveUri = (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), receiveUriString);
                        if (receiveUriString == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.Matched])
                        {
                            GameMgr.GetIns().InitializeSelfInfo();
                            break;
                        }

                    }
                    else if (System.Enum.IsDefined(typeof(PlayerController.ROOM_URI), receiveUriString))
                    {
                        //Matchの前に、AckがなくRoomURIの帰ってくることがある
                        return; 
                    }
                    else
                    {
                        return;
                    }
                    break;
                case "selfInfo":
                    Dictionary<string, object> selfInfoStatus = info.Value as Dictionary<string, object>;
                    if (receiveUri != NetworkBattleDefine.NetworkBattleURI.BattleStart)
                    {
                        IsBattleStart = true;
                        GameMgr.GetIns().SettingSelfInfo(selfInfoStatus, false);
                    }
                    else
                    {
                        GameMgr.GetIns().SettingBattleStartSelfInfo(selfInfoStatus);

                        //自分の対戦データには2pick対戦の時は、ドラフトして選択したクラスと同じものが入っていないので、同期させる
                        Wizard.Data.RoomTwoPickBeforeBattleInfo.SelfInfoClasIdCopyTwoPickDraftData();
                    }
                    break;
                case "selfDeck":
                    GameMgr gameMgr = GameMgr.GetIns();
                    List<object> deckDatas = info.Value as List<object>;
                    // The deck size limit is set from the received list length before the deck
                    // itself is stored.
                    gameMgr.GetDataMgr().SetDeckMaxCount(deckDatas.Count, true);
                    gameMgr.SettingSelfDeck(info.Value as List<object>);
                    break;
                case "turnState":
                    //0先攻 1後攻
                    GameMgr.GetIns().GetNetworkUserInfoData().TurnState = Convert.ToInt32(info.Value);
                    break;
                case "oppoInfo":
                    Dictionary<string, object> oppoInfoStatus = info.Value as Dictionary<string, object>;
                    if (receiveUri != NetworkBattleDefine.NetworkBattleURI.BattleStart)
                    {
                        GameMgr.GetIns().SettingOpponentInfo(oppoInfoStatus, false);
                    }
                    else
                    {
                        GameMgr.GetIns().SettingBattleStartOpponentInfo(oppoInfoStatus);
                    }
                    break;
                case "bid": //Bid
                    bid = info.Value.ToString();
                    break;
            }
        }
    }

    //バトル終了時にサーバーにデータを送信する
    public void FinishBattleTask()
    {
        // Skipped after a failed recovery or while Disconnected. The static FinishTaskBase is
        // passed on and then cleared, so a second call passes null.
        if (_failedRecoveryToNotSendFinishTask)
        {
            LocalLog.AccumulateLastTraceLog("Finsish BattleTask Error");
            return;
        }

        if (CurrentMatchingStatus == MatchingStatus.Disconnected)
        {
            LocalLog.AccumulateLastTraceLog("FinishBattleTask Disconnected");
            return;
        }

        StopNetworkBattle(true);
        if (_battleFinishSendBase == null)
        {
            _battleFinishSendBase = new BattleFinishSendBase(_networkBattleManager);
        }
        _battleFinishSendBase.SendMatchingFinish(FinishTaskBase, FinishResultSuccses);
        FinishTaskBase = null;
    }

    public void FinishBattleTask(BattleManagerBase battleMgr)
    {
        // Same as the overload above, except that the given manager is used when the sender is
        // created for the first time.
        if (_failedRecoveryToNotSendFinishTask)
        {
            LocalLog.AccumulateLastTraceLog("Finsish BattleTask Error");
            return;
        }

        if (CurrentMatchingStatus == MatchingStatus.Disconnected)
        {
            LocalLog.AccumulateLastTraceLog("FinishBattleTask Disconnected");
            return;
        }

        StopNetworkBattle(true);
        if (_battleFinishSendBase == null)
        {
            _battleFinishSendBase = new BattleFinishSendBase(battleMgr);
        }
        _battleFinishSendBase.SendMatchingFinish(FinishTaskBase, FinishResultSuccses);
        FinishTaskBase = null;
    }
    
    protected virtual void FinishResultSuccses(Cute.NetworkTask.ResultCode result)
    {
        // The first call does the work and later calls only log. The loss-like codes plus
        // NoContest and Invalid use the dimming fade-out. The switch calls NotMyPageSend only for
        // codes outside the listed disconnect, turn start, turn end and Invalid cases. The method
        // ends by flushing retry serialize logs and destroying the agent.
        LocalLog.AccumulateLastTraceLog("FinishResultSuccses" + result);
        
        if(_isFinishResultSuccses)
        {
            // 2回呼ばれてしまう場合があるので抑止
            return;
        }
        _isFinishResultSuccses = true;
        
        LocalLog.RecordCheckLog(LocalLog.RecordType.HADES, _networkBattleManager.BattleResultType == BattleManagerBase.BATTLE_RESULT_TYPE.WIN);

        //切断して再接続後以降は、ネットワーク処理を行わない様にする
        _networkBattleManager.SettingNetworkBattleEnd();

        UIManager.GetInstance().dialogAllClear();// 全部のダイアログを下げる
        NetworkBattleReceiver.RESULT_CODE result_code = _networkBattleManager.JudgeResultReceiveCode;
        //敗者処理
        bool isDimmingFadeOut = false;

        if (result_code == NetworkBattleReceiver.RESULT_CODE.NoContest || result_code == NetworkBattleReceiver.RESULT_CODE.Lose ||
            result_code == NetworkBattleReceiver.RESULT_CODE.Invalid ||
            result_code == NetworkBattleReceiver.RESULT_CODE.TurnstartLose ||
            result_code == NetworkBattleReceiver.RESULT_CODE.TurnendLose ||
            result_code == NetworkBattleReceiver.RESULT_CODE.DisconnectLose)
        {
            isDimmingFadeOut = true;
        }
        _networkBattleManager.FinishBattleEffect(isDimmingFadeOut);
        
        switch (result_code)
        {
            case NetworkBattleReceiver.RESULT_CODE.NoContest:
            case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
            case NetworkBattleReceiver.RESULT_CODE.DisconnectLose:
                break;
            case NetworkBattleReceiver.RESULT_CODE.Invalid:
            case NetworkBattleReceiver.RESULT_CODE.TurnendWin:
            case NetworkBattleReceiver.RESULT_CODE.TurnendLose:
            case NetworkBattleReceiver.RESULT_CODE.TurnstartWin:
            case NetworkBattleReceiver.RESULT_CODE.TurnstartLose:
                break;
            default:
                TaskManager.GetInstance().NotMyPageSend();
                break;
        }

        if(result_code == NetworkBattleReceiver.RESULT_CODE.NoContest)
        {
            LocalLog.SendLastTraceLog(null);
        }

        if (_trySerializeList.Any())
        {
            var tempLog = string.Empty;
            for (int i = 0; i < _trySerializeList.Count; i++)
            {
                tempLog += _trySerializeList[i];
            }
            LocalLog.AccumulateTraceLog(tempLog);
            _trySerializeList.Clear();
        }

        DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.BattleResult);
    }

    public void InitCurrentMatchingStatus()
    {
        // The only way back to OffLine, and out of Disconnected, since it bypasses the
        // forward-only rule in SetCurrentMatchingStatus.
        CurrentMatchingStatus = RealTimeNetworkAgent.MatchingStatus.OffLine;
    }

    public void CallMaintenanceError()
    {
        ShowMaintenanceError();
    }

    protected virtual void ShowMaintenanceError()
    {
        // Shows the maintenance dialog using error code ERROR_MAINTENANCE. Subclasses can override
        // this.
        ErrorDialog.Dialog.Create(ERROR_MAINTENANCE);
    }

    /// <summary>
    /// Empty in the base. Error and finish paths call it before showing dialogs or destroying the
    /// agent, so subclasses put their battle shutdown here.
    /// </summary>
    public virtual void StopNetworkBattle(bool isNotCloseWindow = false)
    {

    }

    public void DestroyObj(DESTROY_OBJECT_LOG log)
    {
        // The socket is closed first, and the callbacks are then dropped so events arriving later
        // reach no listeners. Unity carries out Destroy at the end of the frame, so the rest of
        // the method still runs. Gungnir is disposed last, and code that needs _gungnir then sees
        // null.
        NetworkLogger.ClearLog();
        LocalLog.AccumulateLastTraceLog("RealtimeNetwork DestroyObj" + (int)log);

        ManagerClose();

        _onEveryTimeFail = null;
        _onFinishedEmit = null;
        OnReceivedEvent = null;
        OnResultCodeError = null;
        OnAck = null;
        if (!_isAlreadyDestroyedGameObject)
        {
            _isAlreadyDestroyedGameObject = true;

            Destroy(gameObject);
        }

        if (_gungnir != null)
        {
            _gungnir.Dispose();
            _gungnir = null;
        }
    }

    //Recovery用の送受信機能
    protected StockReceiveMgr stockReceiveMessageMgr;
    /// <summary>
    /// Created in Awake. The receive manager orders incoming data by its playSeq value, and the
    /// emit manager numbers and keeps outgoing data by its pubSeq value.
    /// </summary>
    protected StockEmitMgr stockEmitMessageMgr;

    public const string SEND_SEQ_NAME = "pubSeq";
    public const string RECEIVE_SEQ_NAME = "playSeq";

    public virtual void StartRecovery(string battleId, int maxSequenceNumber, int currentSequenceNumber)
    {
        // The emit manager's counter is seeded with currentSequenceNumber, so new messages
        // continue the numbering used before recovery.
        SetIsRecovery(true); //リカバリ送信の処理を行わせるために先に実行しておく
        bid = battleId;

        //ログで送るのに使う送受信カウントの初期値設定
        stockReceiveMessageMgr.Recovery(maxSequenceNumber);
        stockEmitMessageMgr.Recovery(currentSequenceNumber);
    }

    public virtual void EndRecovery()
    {
        // After a failed recovery, _notEmit is set. It blocks all emits and all incoming
        // "synchronize" and "hand" messages.
        if (RecoveryManagerBase.failedRecoveryFlag)
        {
            _notEmit = true;
        }
        SetIsRecovery(false);
    }

    public virtual void GetRecoveryInfo(out string battleId, out int maxSequenceNumber, out int currentSequenceNumber, out int turnState_)
    {
        // Returns the values StartRecovery takes: the last played receive number and the current
        // emit counter.
        battleId = bid;
        maxSequenceNumber = stockReceiveMessageMgr.SequenceAlreadyNumber;
        currentSequenceNumber = stockEmitMessageMgr.SequenceNumber;

        turnState_ = -1; //バトルで持っていないので、turnStateは-１　Recoveryで使う最大シーケンス　現在のシーケンス 送受信は共通なのでOK
    }

    public int GetCurrentSequenceNumber()
    {
        return stockEmitMessageMgr.SequenceNumber;
    }

    protected bool IsDataHaveSequenceNumber(Dictionary<string, object> data)
    {
        // Inverse of the receive manager's IsNoStockData check.
        if (stockReceiveMessageMgr.IsNoStockData(data))
        {
            //シーケンス管理外のデータ
            return false;
        }
        else
        {
            //発行すべきデータ
            return true;
        }
    }

    public void UpdateLastGungnirSuccessTime()
    {
        if (_gungnir != null)
        {
            // Does nothing when Gungnir has been disposed.
            _gungnir.Tick();
        }
    }
    protected bool IsMatchingURI(string uri)
    {
        // These four URIs count as matching traffic when EmitMsgPack picks the category.
        if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.InitBattle] ||
            uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.InitRoomBattle] ||
            uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.Matched] ||
            uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.InitNetwork])
        {
            return true;
        }

        return false;
    }

    public void SetRoomWatchMode(bool isWatchRoom)
    {
        // Passes the watch-room mode through to Gungnir's _isNotEmit flag.
        _gungnir._isNotEmit = isWatchRoom;
    }
    public void ClearStockEmitData()
    {
        // Drops every pending outgoing entry, so those entries are neither sent nor resent.
        stockEmitMessageMgr.ClearSequenceDataList();
    }

    public virtual void StartRecoveryRecording()
    {
        _networkBattleManager.StartRecoveryRecording();
    }

    public void ResetDisconnectLogNum()
    {
        // Resets both counters that gate heartbeat tracing and the extra emit logging.
        _disconnectNum = 0;
        _emitLogNum = 0;
    }

    // Unity側で送信数をカウントするのが一番安全だが、ネット送信の遅い人が不利にならないようにRealTime送信数はNodeで送った数で更新することにした
    public void AddActionSequence()
    {
        // Each call raises Gungnir's shared action counter by one and logs the new value. This
        // needs a live Gungnir instance.
        _gungnir._actionSequenceNum++;
        NetworkLogger.LogInfo("ActionSeq" + _gungnir._actionSequenceNum);
    }

    public void SetEnableTimeOutCallBack(bool enable)
    {
        // Sets Gungnir's IsEnableTimeoutCallBack flag to the given value.
        _gungnir.IsEnableTimeoutCallBack = enable;
    }

    public int GetTurnSequence()
    {
        // Reads the same counter as GetActionSequenceCount, but needs a live Gungnir instance.
        return _gungnir._actionSequenceNum;
    }
    /// <summary>
    /// Set only by EndRecovery after a failed recovery. While true, every emit path and both
    /// receive handlers return early.
    /// </summary>
    private bool _notEmit = false;
}

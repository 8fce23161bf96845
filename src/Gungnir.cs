/*
 * Keeps a battle connection alive and tracks both players' connection states over Socket.IO. A
 * ConnectionReporter on the agent calls EmitGungnir every REPORT_INTERVAL seconds, and the
 * server's acknowledgement refreshes LastSuccessTime and raises OnAlive. ReceiveGungnir takes
 * server packets, checks them, records the receive time, forwards resend requests, and turns the
 * self and opponent statuses into callbacks and a DisconnectStatus. Dispose clears the agent, so
 * the object cannot be used afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using Cute;
using static Cute.Toolbox;
using Wizard;

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Coroutine = UnityEngine.Coroutine;

/// <summary>
/// 通信状態に関する処理
/// </summary>
public class Gungnir : IDisposable
{
    public const string URI = "Gungnir";
    public const string EMIT_ALIVE = "alive";
    private const string CURRENT_SEQUENCE = "currentSeq";
    public const string ACTION_SEQ = "actionSeq";
    private const string OCS_KEY = "ocs";
    private const string SCS_KEY = "scs";
    private const string CLIENT_PUB_SEQ_KEY = "clientPubSeq";
    private const string CLIENT_REQ_RESEND_KEY = "reqResend";

    /// <summary>
    /// Passed to ConnectionReporter in place of its 10-second default.
    /// </summary>
    private const float REPORT_INTERVAL = 5f;

    public DisconnectStatus _DisconnectStatus { get; private set; } 

    public long LastSuccessTime { get; private set; }
    public bool IsSendActionSequenceNum { get; private set; }
    /// <summary>
    /// Ticks of the absolute time of the last packet that passed the early checks in
    /// ReceiveGungnir.
    /// </summary>
    public long GungnirReceiveCheckTime { get; private set; }

    private RealTimeNetworkAgent _agent;
    private ConnectionReporter _connectionReporter;

    public Action OnAlive;
    public Action OnOpponentAlive;
    public Action OnOpponentDisconnect;
    public Action OnOpponentOffLine;
    public Action OnOpponentTimeOut;
    public Action<int> OnResendEmitData;

    //DISCONNECT_NODEからのレスポンスが来たら、Emitを抑止する。
    public bool _isNotEmit = false;

    /// <summary>
    /// When false, a TIMEOUT status still marks the opponent as disconnected but raises no
    /// OnOpponentTimeOut.
    /// </summary>
    public bool IsEnableTimeoutCallBack { get; set; } = true;

    // 0が複数回送られてきたかどうかを数える変数
    private int _receiveReSendZeroNum = 0;

    // 行動シーケンスナンバー
    public int _actionSequenceNum = 0;
    // 行動シーケンスナンバー(clientPubSeqに対応した形)
    public List<int> _actionSeqPubSeqList = new List<int>();

    // Logの制御用
    private float _gungnirLogWaitTimer = 0;
    private Coroutine _gungnirAckCheckCoroutine = null;

    public const float SUCCESS_GUNGNIR_RECEIVE_LOG_TIME = 5f;

    /// <summary>
    /// Ticking here makes LastSuccessTime start at construction time rather than zero. The reporter
    /// is created here but does not run until Start.
    /// </summary>
    public Gungnir(RealTimeNetworkAgent agent)
    {
        _agent = agent;
        _connectionReporter = new ConnectionReporter(agent, EmitGungnir, REPORT_INTERVAL);
        Tick();
        _DisconnectStatus = DisconnectStatus.NOT;
    }

    /// <summary>
    /// Adds each frame's deltaTime to the shared timer. Once the timer reaches 2 seconds, it writes
    /// OnGungnirLog unless LocalLog already marks it as sent, then marks it and ends. OnAckPacket
    /// stops the latest run and resets the timer, so the log appears only when no acknowledgement
    /// arrives in time.
    /// </summary>
    private IEnumerator GungnirLogAckCheck()
    {
        while(true)
        {
            _gungnirLogWaitTimer += UnityEngine.Time.deltaTime;
            if (_gungnirLogWaitTimer >= 2f)
            {
                if(!LocalLog._isSendGungnirLog)
                {
                    _agent.NetworkLogger.LogInfo("OnGungnirLog");
                }

                LocalLog._isSendGungnirLog = true;
                break;
            }

            yield return null;
        }
    }

    #region Reporter

    public void Start()
    {
        // Logging
        _agent.NetworkLogger.LogInfo("Gungnir: Start");

        _connectionReporter.StartReporter();

        // UI確認用に通信ログを初期化
        LocalLog.InitGungnirLog();
        LocalLog.InitDisconnectLog();
    }

    public void Stop()
    {
        _connectionReporter.StopReporter();
        // Logging
        _agent.NetworkLogger.LogInfo("Gungnir: Stop");

        // UI確認用に通信ログを出力
        LocalLog.AddGungnirLog("GungnirStopReporter ");
    }

    // 行動シーケンスを送信するかどうかのフラグを操作
    public void SetSendActionSequenceNumFlag(bool isActive)
    {
        // Logs only when the state changes, so repeated calls with the same value write nothing.
        if(!isActive && IsSendActionSequenceNum)
        {
            _agent.NetworkLogger.LogInfo("GungnirSendActionSeq:OFF");
        }

        if (isActive && !IsSendActionSequenceNum)
        {
            _agent.NetworkLogger.LogInfo("GungnirSendActionSeq:ON");
        }

        IsSendActionSequenceNum = isActive;
    }

    #endregion

    #region Send / Receive

    public void EmitGungnir()
    {
        // 観戦中はEmitしない
        if (GameMgr.GetIns().IsWatchBattle)
        {
            return;
        }

        // 配信が途切れたら送らないようにする
        if (_isNotEmit)
        {
            return;
        }

        // Only an open socket gets the packet, and OnAckPacket runs when the server acknowledges
        // it.
        if (_agent.IsOpen())
        {
            _agent.SocketManager.Socket.Emit(EMIT_ALIVE, OnAckPacket, CreateEmitData());

            // Log表示用のにGungnirデータ(ACK後の再送処理)
            if (IsRecordGungnirLog())
            {
                _gungnirAckCheckCoroutine = _agent.StartCoroutine(GungnirLogAckCheck());
            }

            // デバッグ用に通信ログを出力
            LocalLog.AddGungnirLog("EmitGungnir");
        }
        else
        {
            // デバッグ用に通信ログを出力
            LocalLog.AddGungnirLog("NotOpenEmitGungnir");
            // With the socket closed, the missing-heartbeat log is written at once instead of
            // after the 2-second wait.
            if (!LocalLog._isSendGungnirLog)
            {
                _agent.NetworkLogger.LogInfo("OnGungnirLog");
            }

            // Log表示用のにGungnirデータ
            if (IsRecordGungnirLog())
            {
                LocalLog._isSendGungnirLog = true;
            }
        }
    }

    // 通信ログを記録するかを返す
    private bool IsRecordGungnirLog()
    {
        // True only with an agent in the Prepared matching state, a GameMgr instance, and no
        // battle being watched.
        if (_agent == null || _agent.CurrentMatchingStatus != RealTimeNetworkAgent.MatchingStatus.Prepared
            || GameMgr.GetIns() == null || GameMgr.GetIns().IsWatchBattle)
        {
            return false;
        }

        return true;
    }

    private byte[] CreateEmitData()
    {
        // Starts from the agent's base table for this URI and adds the highest message sequence
        // number. When enabled, it also adds the action sequence, then packs the table to bytes.
        var ht = _agent.CreateEmitData(URI);
        ht.Add(CURRENT_SEQUENCE, _agent.MaxMessageSequenceNumber);
        if (IsSendActionSequenceNum)
        {
            ht.Add(ACTION_SEQ, _actionSequenceNum);
        }
        return _agent.CreatePackEmitData(ht);
    }

    private void OnAckPacket(Socket socket, Packet originalPacket, params object[] args)
    {
        Tick();
        OnAlive.Call();

        // デバッグ用に通信ログを出力
        LocalLog.AddGungnirLog("GungnirOnAck");

        // Gungnirデータが送れたのでリセット
        if (_gungnirAckCheckCoroutine != null)
        {
            _agent.StopCoroutine(_gungnirAckCheckCoroutine);
        }
        _gungnirLogWaitTimer = 0;
    }

    // Gungnirデータ(受信処理)
    public void ReceiveGungnir(Packet originalPacket, params object[] args)
    {
        // Checks run in order and each returns early: an empty table, a different uri, a result
        // code the agent handles itself, or a pending title-return error. Only after these checks
        // is the receive time stored.
        var ht = _agent.DeserializeEncryptedPacket(originalPacket);

        if (ht.Count == 0)
        {
            LocalLog.AddGungnirLog("ReceiveGungnirDataZero");
            return;
        }

        var uri = ht["uri"].ToString();
        if (uri != NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.Gungnir])
        {
            LocalLog.AddGungnirLog("ReceiveGungnirNoUri[" + uri + "]");
            return;
        }

        // NODE側で自分でdisconnectしていたら何もしない
        if (_agent.HandleingNodeResultCodeIfNeeded(ht))
        {
            return;
        }

        // 再度送らないようにする
        if (_agent.IsExistTitleReturnError)
        {
            LocalLog.AddGungnirLog("ReceiveGungnirIsExistTitleReturnError");
            return;
        }

        // 前回Gungnirデータを受信した時刻を保存する
        var absoluteTime = TimeUtil.GetAbsoluteTime();
        GungnirReceiveCheckTime = absoluteTime.Ticks;

        Tick();
        OnAlive.Call();

        // DISCONNECT_SELFにより切断された場合
        if (ht.ContainsKey(NetworkBattleDefine.NetworkParameter.resultCode.ToString()))
        {
            // A result code of 30002 still counts as alive, because the tick above has already
            // run, but it skips resend and status handling.
            if (int.Parse(ht[NetworkBattleDefine.NetworkParameter.resultCode.ToString()].ToString()) == 30002)
            {
                return;
            }
        }

        // A reqResend of 1 fires at once, while a 0 only increments a counter and the second 0
        // fires. The counter resets only when a resend fires, so the zeros need not be
        // consecutive. Example: 0 gives count 1 and nothing happens; a later 0 gives count 2, the
        // counter resets, and OnResendEmitData gets clientPubSeq.
        if (ht.ContainsKey(CLIENT_REQ_RESEND_KEY))
        {
            int reqResend = int.Parse(ht[CLIENT_REQ_RESEND_KEY].ToString());
            if (reqResend == 0)
            {
                _receiveReSendZeroNum++;
            }
            if (reqResend == 1 || _receiveReSendZeroNum >= 2)
            {
                _receiveReSendZeroNum = 0;
                if (ht.ContainsKey(CLIENT_PUB_SEQ_KEY))
                {
                    int clientPubSeq = int.Parse(ht[CLIENT_PUB_SEQ_KEY].ToString());
                    OnResendEmitData.Call(clientPubSeq);
                }
            }
        }

        // The own status is checked first, and when it is OFFLINE the opponent status is never
        // examined. Both values are parsed by enum name or number.
        if ((ConnectingStatus)Enum.Parse(typeof(ConnectingStatus), ht[SCS_KEY].ToString()) == ConnectingStatus.OFFLINE)
        {
            _agent.NetworkLogger.LogInfo("Gungnir: Self Offline");

            // Going offline before the battle starts is only logged.
            if (_agent.IsBattleStart)
            {
                _DisconnectStatus = DisconnectStatus.SELF_DISCONNECT;
            }
        }
        else
        {
            // WAITING and OFFLINE both notify, but only OFFLINE and TIMEOUT mark the opponent as
            // disconnected.
            switch ((ConnectingStatus)Enum.Parse(typeof(ConnectingStatus), ht[OCS_KEY].ToString()))
            {
                case ConnectingStatus.ONLINE:
                    OnOpponentAlive.Call();
                    break;

                case ConnectingStatus.WAITING:
                    _agent.NetworkLogger.LogInfo("Gungnir: Opponent Disconnect");
                    OnOpponentDisconnect.Call();
                    break;

                case ConnectingStatus.OFFLINE:
                    OpponentOffLine();
                    _agent.NetworkLogger.LogInfo("Gungnir: Opponent Offline");
                    OnOpponentOffLine.Call();
                    break;

                case ConnectingStatus.TIMEOUT:
                    OpponentOffLine();
                    _agent.NetworkLogger.LogInfo("Gungnir: Opponent TimeOut");
                    if (IsEnableTimeoutCallBack)
                    {
                        OnOpponentTimeOut.Call();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Nothing in this class sets the status back to NOT after construction, so a disconnect status
    /// lasts for the object's lifetime.
    /// </summary>
    private void OpponentOffLine()
    {
        if (_agent.IsBattleStart)
        {
            _DisconnectStatus = DisconnectStatus.OPPONENT_DISCONNECT;
        }
    }

    #endregion

    #region Helper Enums

    private enum ConnectingStatus
    {
        ONLINE,
        WAITING,
        OFFLINE,
        TIMEOUT,
    }

    public enum DisconnectStatus
    {
        NOT,
        SELF_DISCONNECT,
        OPPONENT_DISCONNECT
    }

    #endregion

    public void Tick()
    {
        LastSuccessTime = TimeUtil.GetAbsoluteTime().Ticks;
    }

    /// <summary>
    /// Stops the log check and the heartbeat loop, then drops the agent and the reporter, so any
    /// later Start, Stop or emit hits a null reference.
    /// </summary>
    public void Dispose()
    {
        if (_gungnirAckCheckCoroutine != null)
        {
            _agent.StopCoroutine(_gungnirAckCheckCoroutine);
        }
        _connectionReporter.StopReporter();
        _connectionReporter = null;
        _agent = null;
    }
}

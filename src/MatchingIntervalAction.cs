/*
 * Polling timers that a Matching object drives by calling Update repeatedly; nothing here
 * schedules Update itself. Each timer does nothing until Start sets _isActive and stamps
 * _startTimer, and each clears _isActive once its final action fires. The connect checker works in
 * four phases: it creates the real-time network agent, connects it, waits for it to open, then
 * sends InitNetwork and resends it until the agent reports success or the send limit is reached.
 * The other classes wait a fixed time and then retry matching, resend the Loaded message, or
 * report a matching timeout back to the Matching object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Event = Cute.EventExtension;

/// <summary>
/// Holds the start time and active flag that the subclasses' Update checks; subclasses measure
/// elapsed time from _startTimer.Ticks.
/// </summary>
public class MatchingIntervalActionBase
{
    protected System.DateTime _startTimer;
    protected Matching _matching;
    protected bool _isActive;

    public MatchingIntervalActionBase(Matching matching)
    {
        _matching = matching;
    }

    /// <summary>
    /// Calling Start again restarts the timer from now, because _startTimer is overwritten each
    /// time.
    /// </summary>
    public virtual void Start()
    {
        _startTimer = Cute.TimeUtil.GetAbsoluteTime();
        _isActive = true;
    }

    public virtual void Stop()
    {
        _isActive = false;
    }

    public virtual void Update()
    {
    }
}

/// <summary>
/// ネットワーク接続チェックと再接続処理
/// </summary>
public class MatchingNetworkConnectChecker : MatchingIntervalActionBase
{
    /// <summary>
    /// Both callbacks are set to null once the connection gets past the stage they guard, so a late
    /// failure cannot invoke them.
    /// </summary>
    public Action OnConnectError = null;
    public Action OnTimeoutInitNetwork = null;

    /// <summary>
    /// Raised by the failure callback handed to Connect; the wait phase gives up at 4.
    /// </summary>
    private int _connectFailCount;
    private string _doMatchingBattleId;
    private int _initNetworkSendNum;
    private long _initNetworkTimer;
    private bool _isConnectOnly;
    private bool _isNotInitBattle;
    private bool _isBeforeBattleStartRetry; // 試合開始前の接続リトライ対応

	// 初期化状態
	private int _phase;
	const int NETWORKOBJECT_CREATE_PHASE = 0;	// 最初にに作って
	const int CONNECT_NETWORK_PHASE = 1;		// 接続試みて
	const int WAIT_OPEN_NETWORK_PHASE = 2;		// 接続完了するまで
	const int SEND_INIT_NETWORK_PHASE = 3;		// Init送り
	const float INIT_NETWORK_EMIT_INTERVAL = 3.0f;	// InitNetworkを送るインターバル
	const float RECEIVE_WAIT_INIT_NETWORK_TIMER = 15.0f;	// InitNetworkの返答を待つ長さ
	const float MAX_INIT_NETWORK_EMIT_NUM = 5.0f;	// InitNetworkの送る最大回数
	/// <summary>
	/// Static, so the count carries across checker instances and is read by IsOpenIpv6Dialog.
	/// </summary>
	public static int InitNetworkErrorNum = 0;	// InitNetworkのエラー回数
	const int INIT_NETWORK_ERROR_NUM_TO_IPV_DIALOG_OPEN = 2;	// IPv6切り替えダイアログ表示のためのInitNetworkエラー回数


	public MatchingNetworkConnectChecker(Matching matching) : base(matching)
    {
    }

    public void SetBattleId(string battleId)
    {
        _doMatchingBattleId = battleId;
    }

    public void SetConnectOnly()
    {
        _isConnectOnly = true;
    }

    public void SetNotInitBattle()
    {
        _isNotInitBattle = true;
    }

    public void SetBeforeBattleStartRetry()
    {
        _isBeforeBattleStartRetry = true;
    }

    /// <summary>
    /// Advances at most one phase per call; phases that are still waiting return early and try
    /// again on the next call.
    /// </summary>
    public override void Update()
    {
        if (!_isActive)
        {
            return;
        }

        switch (_phase)
        {
            case NETWORKOBJECT_CREATE_PHASE:

                // Waits only while loading is unfinished and an agent already exists; if there is
                // no agent, one is created straight away.
                if (Global.IS_LOAD_ALLDONE == false && Wizard.ToolboxGame.RealTimeNetworkAgent != null)
                {
                    return;
                }
                _matching.SafeStartBattleCoroutine(Wizard.ToolboxGame.CreateRealTimeNetworkBattleAgent(_matching));

                _phase = CONNECT_NETWORK_PHASE;

                break;
            case CONNECT_NETWORK_PHASE:
                // Creation runs as a coroutine, so the agent can still be null for a few calls
                // after the phase changes.
                if (Wizard.ToolboxGame.RealTimeNetworkAgent == null)
                {
                    return;
                }

                // トドメ用タスクをセットしておく
                // CPU戦の場合はトドメタスクは飛ばさないのでここでと渡す用のタスクを作る
                if (GameMgr.GetIns().IsAINetwork)
                {
                    RealTimeNetworkAgent.FinishTaskBase = _matching.GetBattleFinishTask();
                }

                // The counter is reset before each Connect, so failures from an earlier attempt
                // are not counted.
                _connectFailCount = 0;
                Wizard.ToolboxGame.RealTimeNetworkAgent.Connect(
                    Wizard.PlayerStaticData.UserViewerID,
                    _doMatchingBattleId,
                    () => { _connectFailCount++; },
                    _matching,
                    _isBeforeBattleStartRetry);
                _phase = WAIT_OPEN_NETWORK_PHASE;

                break;
            case WAIT_OPEN_NETWORK_PHASE:

                // Reaching 4 failures ends the checker without sending InitNetwork and raises
                // OnConnectError.
                if (_connectFailCount >= 4)// Nodejs接続に失敗
                {
                    Wizard.LocalLog.AccumulateTraceLog("FailConnectNodejs");
					InitNetworkErrorNum++;
					Event.Call(OnConnectError);
                    _isActive = false;
                    return;
                }

                if (Wizard.ToolboxGame.RealTimeNetworkAgent == null ||
                    Wizard.ToolboxGame.RealTimeNetworkAgent.IsOpen() == false)
                {
                    return;
                }

                // Connect-only mode stops once the socket is open and skips InitNetwork and
                // everything after it.
                if (_isConnectOnly)
                {
                    _isActive = false;
                    return;
                }

                OnConnectError = null;
                _phase = SEND_INIT_NETWORK_PHASE;

                Wizard.LocalLog.AccumulateLastTraceLog("MatchingNetworkConnectChecker_StartInitNetwork");
                Wizard.ToolboxGame.RealTimeNetworkAgent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.InitNetwork, new Dictionary<string, object>(), null, false, -1,false,false);

                // The time of the first send is the reference for the 3 second resend interval.
                long ticks = Cute.TimeUtil.GetAbsoluteTime().Ticks;
                _initNetworkTimer = ticks;
                break;
            case SEND_INIT_NETWORK_PHASE:

                // On success, the battle is initialised unless SetNotInitBattle was called;
                // network events are hooked up in either case.
                if (Wizard.ToolboxGame.RealTimeNetworkAgent.IsInitNetworkSuccess())
                {
                    OnTimeoutInitNetwork = null;
                    _isActive = false;
                    if (_isNotInitBattle == false)
                    {
                        _matching.MatchingInitBattle();
                    }

                    _matching.SettingRealTimeNetworkEvent();

                    // 通常ゲーム開始ならNoticeGameMessageの受信を開始する。
                    Wizard.ToolboxGame.RealTimeNetworkAgent.StartGungnir();
                }
                else if (NetworkUtility.GetTimeSpanSecond(_initNetworkTimer) >= INIT_NETWORK_EMIT_INTERVAL)
                {
                    // Example: first send at 0 s, resends with try 1 to 4 at about 3, 6, 9 and 12
                    // s, then at about 15 s the count reaches 5 and OnTimeoutInitNetwork fires.
                    // Exact times depend on how often Update runs.
                    var absoluteTime = Cute.TimeUtil.GetAbsoluteTime();
                    _initNetworkTimer = absoluteTime.Ticks;
                    _initNetworkSendNum++;

                    if (_initNetworkSendNum >= MAX_INIT_NETWORK_EMIT_NUM)
                    {
                        _isActive = false;
                        Wizard.LocalLog.AccumulateTraceLog("FailInitNetwork");
                        Event.Call(OnTimeoutInitNetwork);
                    }
                    else
                    {
                        var data = new Dictionary<string, object>();
                        data["try"] = _initNetworkSendNum;
                        Wizard.LocalLog.AccumulateLastTraceLog("MatchingNetworkConnectChecker_ResendInitNetwork");
                        Wizard.ToolboxGame.RealTimeNetworkAgent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.InitNetwork, data, null, false, -1, false, false);
                    }
                }

                break;
        }
    }

	// IPvX切り替えダイアログのオープン判定
	public static bool IsOpenIpv6Dialog()
	{
		// Returns true only after 2 or more connect failures and only while the IPv6 preference is
		// on.
		if( InitNetworkErrorNum >= INIT_NETWORK_ERROR_NUM_TO_IPV_DIALOG_OPEN &&
			Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.IS_SELECT_IPV6) )
		{
			return true;
		}

		return false;
	}
}

/// <summary>
/// マッチング再接続処理
/// </summary>
public class MatchingRetryDomatching : MatchingIntervalActionBase
{
    /// <summary>
    /// Seconds to wait after Start before calling DoMatching again.
    /// </summary>
    private int _retryPeriodSecond;
    private int _needInit;
    public Action OnDoMatchingSuccess = null;

    public MatchingRetryDomatching(Matching matching) : base(matching)
    {
    }

    public void SetNeedInit(int need_Init)
    {
        _needInit = need_Init;
    }

    public void SettingRetryPeriod(int retryPeriodSeconds)
    {
        _retryPeriodSecond = retryPeriodSeconds;
    }

    /// <summary>
    /// Logs the agent's current matching status (if an agent exists) and the call stack, so the log
    /// shows which path started the retry.
    /// </summary>
    public override void Start()
    {
        base.Start();

        var log = "do_matchingRetryStart ";
        if (Wizard.ToolboxGame.RealTimeNetworkAgent)
        {
            log += Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus;
        }
        log += UnityEngine.StackTraceUtility.ExtractStackTrace();

        Wizard.LocalLog.AccumulateLastTraceLog(log);
    }

    public override void Update()
    {
        if (!_isActive)
        {
            return;
        }

        // Fires once: for example, with a period of 5 it calls DoMatching on the first Update at
        // or after 5 seconds and then goes inactive.
        if (NetworkUtility.GetTimeSpanSecond(_startTimer.Ticks) >= _retryPeriodSecond)
        {
            _isActive = false;
            _matching.DoMatching(OnDoMatchingSuccess, _needInit,Matching.DO_MATCHING_LOG.RETRY);
        }
    }
}

/// <summary>
/// ロード終了通知再送処理
/// </summary>
public class MatchingRetryLoaded : MatchingIntervalActionBase
{
    public MatchingRetryLoaded(Matching matching) : base(matching)
    {
    }

    public override void Update()
    {
        if (!_isActive)
        {
            return;
        }

        // 1秒後に再送する
        if (NetworkUtility.GetTimeSpanSecond(_startTimer.Ticks) >= 1f)
        {
            // Sends Loaded with no payload once, one second after Start; it is not sent again
            // unless Start is called again.
            _isActive = false;
            Wizard.ToolboxGame.RealTimeNetworkAgent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.Loaded, null, null, true, -1,true,false);
        }
    }
}

/// <summary>
/// マッチング制限時間をオーバーしたかチェックする
/// </summary>
public class MatchingTimeChecker : MatchingIntervalActionBase
{
    // マッチング制限時間
    private int _timeLimitSecond;
    private string _timeoutlog;

    public MatchingTimeChecker(Matching matching) : base(matching)
    {
    }

    /// <summary>
    /// Must be set before Start; otherwise the limit is 0 and the first Update reports a timeout.
    /// </summary>
    public void SetTimeLimitSecond(int timeLimitSecond, string log)
    {
        _timeLimitSecond = timeLimitSecond;
        _timeoutlog = log;
    }

    public override void Update()
    {
        if (!_isActive)
        {
            return;
        }

        // The stored log text is passed on, and false marks the timeout as not caused by an
        // InitNetwork failure.
        if (NetworkUtility.GetTimeSpanSecond(_startTimer.Ticks) >= _timeLimitSecond)
        {
            _isActive = false;
            _matching.TimeOutAction(_timeoutlog, false);
            return;
        }
    }
}

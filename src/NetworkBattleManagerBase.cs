using System;
using System.Collections.Generic;
using Wizard.Battle.Recovery;

/// <summary>
/// The manager of a battle against a person over the realtime server. The player's accepted
/// operations go to the opponent through NetworkSender; the opponent's come back through the
/// receiver and are applied to the battle in order. The server judges the end: its result code
/// is kept in JudgeResultReceiveCode.
/// </summary>
public partial class NetworkBattleManagerBase : BattleManagerBase
{
    private NetworkBattleReceiver _networkBattleReceiver;
    private bool _isEchoWait;
    private int _applyingReceivedDepth;
    private bool _isJudgeSent;
    private bool _isFinishAwaited;

    public NetworkBattleSender NetworkSender { get; protected set; }

    /// <summary>Runs when the server has taken one of the player's messages.</summary>
    public SendIntervalTrigger SendIntervalTriggerMain { get; protected set; }

    /// <summary>Stops the checks of the opponent's answer time (finished or watched battles).</summary>
    public bool IsStopIntervalCheck { get; set; }

    /// <summary>Set while the opponent picks targets for a skill: the player cannot act.</summary>
    public bool IsSkillSelectTiming { get; set; }

    public NetworkBattleReceiver.RESULT_CODE JudgeResultReceiveCode { get; protected set; }

    public BATTLE_RESULT_TYPE BattleResultType { get { return BattleResult; } }

    /// <summary>Set once the network side of the battle has ended (no more sends or receives).</summary>
    public bool IsNetworkBattleEnd { get; private set; }

    /// <summary>True while an operation that came from the opponent is being applied.</summary>
    public bool IsApplyingReceivedOperation { get { return _applyingReceivedDepth > 0; } }

    public NetworkBattleManagerBase(int randomSeed)
        : base(randomSeed)
    {
        JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.NoResultReceivedYet;
        SetupNetworkSides();
    }

    /// <summary>The sender, the receiver and the send trigger of the battle.</summary>
    private void SetupNetworkSides()
    {
        NetworkSender = new NetworkBattleSender(this);
        SendIntervalTriggerMain = new SendIntervalTrigger();
        _networkBattleReceiver = new NetworkBattleReceiver(this);
        networkBattleData = new NetworkBattleData(this);
        RegisterActionManager = new RegisterActionManager(this);
        OperateReceive = new OperateReceive(this, RegisterActionManager, OperateMgr, networkBattleData);
    }

    public NetworkBattleReceiver GetNetworkBattleReceiver()
    {
        return _networkBattleReceiver;
    }

    private void SetNetworkBattleReceiver(NetworkBattleReceiver receiver)
    {
        _networkBattleReceiver = receiver;
    }

    /// <summary>
    /// Waiting for the echo of a message sent to the server; received data waits meanwhile.
    /// </summary>
    public bool IsEchoWait()
    {
        return _isEchoWait;
    }

    public void SendEcho()
    {
        _isEchoWait = true;
    }

    /// <summary>The messages whose taking by the server the battle waits for.</summary>
    public static bool IsEchoUri(NetworkBattleDefine.NetworkBattleURI uri)
    {
        return uri == NetworkBattleDefine.NetworkBattleURI.PlayActions || uri == NetworkBattleDefine.NetworkBattleURI.TurnEnd;
    }

    public void ReceiveEcho()
    {
        _isEchoWait = false;
    }

    /// <summary>
    /// Applies an operation of the opponent; the sender does not send it back.
    /// </summary>
    public bool ApplyReceivedOperation(Func<bool> apply)
    {
        _applyingReceivedDepth++;
        try
        {
            return apply();
        }
        finally
        {
            _applyingReceivedDepth--;
        }
    }

    protected override void OnSetupBattle()
    {
        SetupEvent();
        FirstRecoverySetting();
    }

    /// <summary>The server's judgement arrived: the battle ends with it.</summary>
    public void ReceiveJudgeResult(NetworkBattleReceiver.RESULT_CODE code)
    {
        JudgeResultReceiveCode = code;
        _isFinishAwaited |= RealTimeNetworkAgent.IsNormalNetworkBattle();
        FinishBattleEffect(false);
        // The judged battle goes to the game server (its finish API), whose answer the result screen waits for.
        if (_isFinishAwaited)
            Wizard.ToolboxGame.RealTimeNetworkAgent.FinishBattleTask();
    }

    /// <summary>
    /// A battle judged for the game server shows its result once the finish is answered (the answer
    /// ends the network side, RealTimeNetworkAgent.FinishResultSuccses): the finish task clears the
    /// result holder the result screen reads until then.
    /// </summary>
    public override bool IsResultReady { get { return !_isFinishAwaited || IsNetworkBattleEnd; } }

    /// <summary>
    /// The rules ended the battle (a leader fell, a side retired): its menu button goes; once the effects queued so far
    /// have played (the last hit, the leader's death; the judgement's answer clears the queue), the
    /// server is asked to judge it, unless its judgement already came.
    /// </summary>
    protected override void FinishBattle(BATTLE_RESULT_TYPE result, FINISH_TYPE finishType)
    {
        _isFinishAwaited |= RealTimeNetworkAgent.IsNormalNetworkBattle() && !IsNetworkBattleEnd;
        base.FinishBattle(result, finishType);
        SetBattleMenuBtnVisibility();
        VfxMgr.RegisterSequentialVfx(Wizard.Battle.View.Vfx.InstantVfx.Create(() =>
        {
            if (JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.NoResultReceivedYet)
                FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS.Normal, result == BATTLE_RESULT_TYPE.WIN, true);
        }));
    }

    /// <summary>The opponent's moves come only from the realtime server: no AI plays the enemy's side.</summary>
    public override void SetupEnemyAI()
    {
        EnemyAI = null;
    }

    /// <summary>
    /// The server or the connection failed: the battle ends without a result.
    /// </summary>
    public void NodeErrorToNocontest()
    {
        JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.NoContest;
        SettingNetworkBattleEnd();
        if (!IsBattleEnd)
            FinishBattle(BATTLE_RESULT_TYPE.DRAW, FINISH_TYPE.DISCONNECT);
    }

    /// <summary>No more messages go out or come in.</summary>
    public void SettingNetworkBattleEnd()
    {
        IsNetworkBattleEnd = true;
        IsStopIntervalCheck = true;
        NetworkSender.Stop();
        ReceiveStop();
    }

    /// <summary>
    /// Ends the battle by the judged result (if the rules have not ended it already).
    /// </summary>
    public virtual void FinishBattleEffect(bool isDimmingFadeOut)
    {
        if (IsBattleEnd)
            return;
        var result = ToBattleResult(JudgeResultReceiveCode);
        if (result == BATTLE_RESULT_TYPE.NONE)
            return;
        FinishBattle(result, ToFinishType(JudgeResultReceiveCode));
    }

    public void BattleFinishToStopIntervalChecker()
    {
        IsStopIntervalCheck = true;
        foreach (var checker in _intervalCheckList)
            checker.FinishChecker();
    }

    public void BattleFinishToEffectClear()
    {
        VfxMgr.Clear();
    }

    public void ReceiveStop()
    {
        _networkBattleReceiver.Stop();
    }

    /// <summary>The player retires: the opponent is told, then the rules end the battle.</summary>
    public override void PlayRetire()
    {
        NetworkSender.SendRetire();
        Retire();
    }

    /// <summary>The player ends the turn; the sender tells the opponent.</summary>
    public virtual void SendTurnEnd()
    {
        VfxMgr.RegisterSequentialVfx(OperateMgr.PlayerTurnEnd());
    }

    /// <summary>Asks the server to judge the battle as it stands.</summary>
    public void SendJudge()
    {
        FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS.Normal);
    }

    /// <summary>
    /// Sends the judge request for the end of the battle; isNotRetry: the request is not sent
    /// again when an earlier one for the ended battle went out (not one asked while it went on,
    /// as a recovery asks after a turn end).
    /// </summary>
    protected virtual void FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS log, bool isWin = false, bool isNotRetry = false)
    {
        if (isNotRetry && _isJudgeSent)
            return;
        _isJudgeSent |= IsBattleEnd;
        NetworkSender.SendJudgeResult(log);
    }

    /// <summary>The result code the battle's own state gives (NotFinish while it goes on).</summary>
    public NetworkBattleReceiver.RESULT_CODE JudgeCurrentFinishStatus()
    {
        if (!IsBattleEnd)
            return NetworkBattleReceiver.RESULT_CODE.NotFinish;
        if (BattleResult == BATTLE_RESULT_TYPE.DRAW)
            return FinishType == FINISH_TYPE.DISCONNECT ? NetworkBattleReceiver.RESULT_CODE.NoContest : NetworkBattleReceiver.RESULT_CODE.Invalid;
        if (BattleResult == BATTLE_RESULT_TYPE.CONSISTENCY)
            return NetworkBattleReceiver.RESULT_CODE.ConsistencyLose;
        bool isWin = BattleResult == BATTLE_RESULT_TYPE.WIN;
        var loser = isWin ? (BattlePlayerBase) BattleEnemy : BattlePlayer;
        switch (loser.Lose)
        {
            case Wizard.Battle.Player.BattlePlayerBase.LoseReason.DeckOut:
                return isWin ? NetworkBattleReceiver.RESULT_CODE.DeckoutWin : NetworkBattleReceiver.RESULT_CODE.DeckoutLose;
            case Wizard.Battle.Player.BattlePlayerBase.LoseReason.Retire:
                return isWin ? NetworkBattleReceiver.RESULT_CODE.RetireWin : NetworkBattleReceiver.RESULT_CODE.RetireLose;
            case Wizard.Battle.Player.BattlePlayerBase.LoseReason.Special:
                return isWin ? NetworkBattleReceiver.RESULT_CODE.SpecialWin : NetworkBattleReceiver.RESULT_CODE.SpecialLose;
            default:
                return isWin ? NetworkBattleReceiver.RESULT_CODE.LifeWin : NetworkBattleReceiver.RESULT_CODE.LifeLose;
        }
    }

    /// <summary>How the battle finished, by the judged result code.</summary>
    public FINISH_TYPE GetFinishTypeByStatus()
    {
        return ToFinishType(JudgeResultReceiveCode);
    }

    /// <summary>The battle is rebuilt and play goes on (the recovery's handler tells the node, RecoveryEnd, when its replay allows).</summary>
    public virtual void RecoveryEnd()
    {
        IsRecovery = false;
    }

    private static BATTLE_RESULT_TYPE ToBattleResult(NetworkBattleReceiver.RESULT_CODE code)
    {
        switch (code)
        {
            case NetworkBattleReceiver.RESULT_CODE.NoResultReceivedYet:
            case NetworkBattleReceiver.RESULT_CODE.NotFinish:
                return BATTLE_RESULT_TYPE.NONE;
            case NetworkBattleReceiver.RESULT_CODE.NoContest:
            case NetworkBattleReceiver.RESULT_CODE.Invalid:
            case NetworkBattleReceiver.RESULT_CODE.Error:
                return BATTLE_RESULT_TYPE.DRAW;
            case NetworkBattleReceiver.RESULT_CODE.ConsistencyWin:
            case NetworkBattleReceiver.RESULT_CODE.ConsistencyLose:
                return BATTLE_RESULT_TYPE.CONSISTENCY;
            default:
                return code.ToString().EndsWith("Win") ? BATTLE_RESULT_TYPE.WIN : BATTLE_RESULT_TYPE.LOSE;
        }
    }

    private static FINISH_TYPE ToFinishType(NetworkBattleReceiver.RESULT_CODE code)
    {
        switch (code)
        {
            case NetworkBattleReceiver.RESULT_CODE.RetireWin:
            case NetworkBattleReceiver.RESULT_CODE.RetireLose:
                return FINISH_TYPE.RETIRE;
            case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
            case NetworkBattleReceiver.RESULT_CODE.DisconnectLose:
            case NetworkBattleReceiver.RESULT_CODE.NoContest:
                return FINISH_TYPE.DISCONNECT;
            default:
                return FINISH_TYPE.NORMAL;
        }
    }
}

using System;
using System.Collections.Generic;
using Wizard.Battle.Recovery;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The network battle's side of a recovery (a reconnect rebuilds the battle from the server's
/// log) and of the end: turn starts under the network's control, the time already used, the
/// server's judgement, the disconnection display.
/// </summary>
public partial class NetworkBattleManagerBase
{
    /// <summary>The recovery in progress (null when none).</summary>
    public RecoveryController _recoveryController;

    /// <summary>A special win found while the log was replayed; it plays once the recovery ends.</summary>
    public VfxBase _specialWinVfx;

    /// <summary>The last message taken from the opponent (the echo after a recovery answers it).</summary>
    public Dictionary<string, object> _lastReceivedData;

    /// <summary>What the battle knows of the exchange with the opponent.</summary>
    public NetworkBattleData networkBattleData { get; set; }

    /// <summary>
    /// Answers the server for a message taken: the card and operation it was about, whether it
    /// was the opponent's turn end, whether the recovery is over.
    /// </summary>
    public void SendEcho(int playCardIndex, string actionType, bool isTurnEnd, bool isRecoveryEnd)
    {
        NetworkSender.SendEcho(new Dictionary<string, object>
        {
            { NetworkBattleSender.KEY_CARD_INDEX, playCardIndex },
            { NetworkBattleSender.KEY_OPERATION, actionType ?? string.Empty },
            { "isTurnEnd", isTurnEnd },
            { "isRecoveryEnd", isRecoveryEnd },
        });
    }

    /// <summary>Applies what the other end tells of the operations.</summary>
    public OperateReceive OperateReceive { get; set; }

    /// <summary>The actions kept for the battle's record.</summary>
    public RegisterActionManager RegisterActionManager { get; set; }

    /// <summary>The actions kept for the record are dropped (a new step of the battle begins).</summary>
    public void ClearRegisterCardList()
    {
        if (RegisterActionManager != null)
            RegisterActionManager.Clear();
    }

    /// <summary>The receiver of the opponent's messages (kinds of battle give their own).</summary>
    protected NetworkBattleReceiver networkReceiver
    {
        get { return GetNetworkBattleReceiver(); }
        set { SetNetworkBattleReceiver(value); }
    }

    /// <summary>The player's touches in this network battle.</summary>
    protected NetworkTouchControl networkTouchControl;

    /// <summary>The time limit of the player's turn (null until the battle screen makes it).</summary>
    public TurnEndTimeController turnEndTimeController;

    /// <summary>One frame: the battle, then the player's turn time.</summary>
    public override void Update(float dt)
    {
        base.Update(dt);
        if (IsPaused)
            return;
        if (turnEndTimeController != null)
            turnEndTimeController.Update(dt);
        CheckIntervals();
    }

    /// <summary>The checkers run every frame while the battle goes on (unless the checks are stopped).</summary>
    protected System.Collections.Generic.List<Wizard.NetworkBattleIntervalCheckerBase> _intervalCheckList = new System.Collections.Generic.List<Wizard.NetworkBattleIntervalCheckerBase>();

    protected Wizard.DisconnectToDispChecker disconnectToDispChecker;

    protected Wizard.DisconnectToLoseChecker disconnectToLoseChecker;

    protected Wizard.OpponentRecoveryToDispChecker opponentRecoveryToDispChecker;

    protected Wizard.NotMulliganEndToJudgeChecker notMulliganEndToJudgeChecker;

    protected Wizard.NotTurnEndToLoseChecker notTurnEndToLoseChecker;

    protected Wizard.NotTurnStartToLoseChecker notTurnStartToLoseChecker;

    protected Wizard.ReceiveTurnEndToJudgeResult receiveTurnEndToJudgeResult;

    private void CheckIntervals()
    {
        if (IsStopIntervalCheck)
            return;
        foreach (var checker in _intervalCheckList.ToArray())
            checker.Check();
    }

    /// <summary>Cards (id and index) a message must not put in place of the battle's cards.</summary>
    protected List<ReplaceReceivedCard.CardIdAndIndex> NotReplaceCardList { get; set; } = new List<ReplaceReceivedCard.CardIdAndIndex>();

    /// <summary>The indexes of the select skills registered for the record (of the card being played).</summary>
    protected List<int> registerSelectTypeSkillIndexList = new List<int>();

    /// <summary>Whether a message may put its card in place of the battle's card at that index.</summary>
    public bool IsReplaceableCard(int cardId, int index)
    {
        return !NotReplaceCardList.Exists(c => c.CardId == cardId && c.Index == index);
    }

    /// <summary>
    /// Follows the connection of both ends: while the player's own connection is lost the
    /// disconnection checkers count (panel, then loss); the opponent's state shows on its panel.
    /// </summary>
    public void SettingOpponentAliveEvent()
    {
        var agent = Wizard.ToolboxGame.RealTimeNetworkAgent;
        if (agent == null)
            return;
        agent.OpponentNetworkStatus.OnAlive -= OpponentAliveCallback;
        agent.OpponentNetworkStatus.OnAlive += OpponentAliveCallback;
        agent.OpponentNetworkStatus.OnDisconnect -= OpponentDisconnectCallback;
        agent.OpponentNetworkStatus.OnDisconnect += OpponentDisconnectCallback;
        agent.OpponentNetworkStatus.OnOffLine -= OpponentDisconnectCallback;
        agent.OpponentNetworkStatus.OnOffLine += OpponentDisconnectCallback;
        agent.PlayerNetworkStatus.OnAlive -= PlayerAliveCallback;
        agent.PlayerNetworkStatus.OnAlive += PlayerAliveCallback;
        agent.PlayerNetworkStatus.OnDisconnect -= PlayerDisconnectCallback;
        agent.PlayerNetworkStatus.OnDisconnect += PlayerDisconnectCallback;
        agent.PlayerNetworkStatus.OnOffLine -= PlayerDisconnectCallback;
        agent.PlayerNetworkStatus.OnOffLine += PlayerDisconnectCallback;
    }

    protected virtual void OpponentAliveCallback()
    {
        IsShowOpponentDisconnectPanel = false;
        if (opponentRecoveryToDispChecker != null)
            opponentRecoveryToDispChecker.StopChecker();
    }

    protected virtual void OpponentDisconnectCallback()
    {
        IsShowOpponentDisconnectPanel = true;
    }

    private void PlayerAliveCallback()
    {
        if (disconnectToDispChecker != null)
            disconnectToDispChecker.StopChecker();
        if (disconnectToLoseChecker != null)
            disconnectToLoseChecker.StopChecker();
    }

    private void PlayerDisconnectCallback()
    {
        if (IsNetworkBattleEnd)
            return;
        if (disconnectToDispChecker != null && !disconnectToDispChecker.IsChecking)
            disconnectToDispChecker.StartChecker("PlayerDisconnect");
        if (disconnectToLoseChecker != null && !disconnectToLoseChecker.IsChecking)
            disconnectToLoseChecker.StartChecker("PlayerDisconnect");
    }

    /// <summary>The side drew from an empty deck: it loses (unless the battle is over already).</summary>
    protected VfxBase OnShortageDeck(BattlePlayerBase player)
    {
        if (IsBattleEnd || player == null)
            return NullVfx.GetInstance();
        player.SetLose(Wizard.Battle.Player.BattlePlayerBase.LoseReason.DeckOut);
        CheckBattleEnd();
        return NullVfx.GetInstance();
    }

    /// <summary>The network side's events on both players (once both exist).</summary>
    protected virtual void SetupEvent()
    {
        SetupBattlePlayersEvent();
        SetupBattlePlayerRegisterEvents(BattlePlayer);
        SetupBattlePlayerRegisterEvents(BattleEnemy);
        if (OperateMgr != null)
        {
            SetupNetworkActionProcessorEvent(new ActionProcessor(OperateMgr, true), true);
            SetupNetworkActionProcessorEvent(new ActionProcessor(OperateMgr, false), false);
        }
        SetupNetworkEvent(IsRecovery);
    }

    /// <summary>A side that draws from an empty deck loses.</summary>
    public virtual void SetupBattlePlayersEvent()
    {
        BattlePlayer.OnShortageDeck += () => OnShortageDeck(BattlePlayer);
        BattleEnemy.OnShortageDeck += () => OnShortageDeck(BattleEnemy);
    }

    /// <summary>
    /// The turn time runs while the player is active and stops when the player's turn is over;
    /// while a battle is recovered the time is set by the recovery instead.
    /// </summary>
    protected virtual void SetupNetworkEvent(bool isRecovery)
    {
        BattlePlayer.OnAfterPlayerTurnStart += () =>
        {
            if (turnEndTimeController != null && !IsRecovery)
                turnEndTimeController.StartCountDown("OnPlayerActive");
            return NullVfx.GetInstance();
        };
        BattlePlayer.OnTurnEndFinish += () =>
        {
            if (turnEndTimeController != null)
                turnEndTimeController.EndCountDown("OnTurnEndFinish");
            return NullVfx.GetInstance();
        };
    }

    public bool IsShowDisconnectPanel { get; set; }

    public bool IsShowOpponentDisconnectPanel { get; set; }

    /// <summary>The time of the current turn (or mulligan) already used before the reconnect.</summary>
    public float RecoveryExtendTime { get; private set; }

    /// <summary>When the AI's recovered turn started (Unix seconds, -1: not known).</summary>
    public long RecoveryTurnStartTime { get; private set; }

    public bool IsRecoveredAfterMulligan { get; private set; }

    /// <summary>Set when the turn timer counts down from the start of the recovered turn.</summary>
    public bool IsTimeDecrement { get; private set; }

    /// <summary>Whether the player's turn comes next (it is not the player's turn now).</summary>
    public bool IsBeforePlayerTurn { get { return !IsBattleEnd && BattlePlayer != null && !BattlePlayer.IsSelfTurn; } }

    public VfxBase ControlTurnStartPlayer()
    {
        return StartTurnOf(BattlePlayer);
    }

    public VfxBase ControlTurnStartOpponent()
    {
        return StartTurnOf(BattleEnemy);
    }

    /// <summary>The battle ended during a turn: the server is told the turn is over for good.</summary>
    public void BattleFinishToTurnEndFinal(bool isPlayerTurn)
    {
        NetworkSender.SendTurnEndFinal(isPlayerTurn);
    }

    /// <summary>Answers the last message taken from the opponent once the recovery is over.</summary>
    public void SendEchoRecovery(Dictionary<string, object> lastReceivedData)
    {
        NetworkSender.SendEcho(lastReceivedData);
    }

    /// <summary>
    /// The field and the hands are rebuilt (each side's cards shown where they are, as a solo battle's
    /// recovery shows them; the opponent's hand face down): what can be played is shown again, then the
    /// recovery goes on.
    /// </summary>
    public virtual void SetupFieldAndHandAfterRecovery(Action onEndRecoveryCallback, RecoveryOperationInfo aiBattleRecoveryData = null)
    {
        VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(
            ParallelVfxPlayer.Create(BattlePlayer.BattleView.Recovery(IsFirst, BattlePlayer.HandCardList.Count > 0), BattleEnemy.BattleView.Recovery(!IsFirst, true),
                BattlePlayer.Recovery(), BattleEnemy.Recovery()),
            HandViewBase.CreateHideCardMeshesVfx(BattleEnemy.HandCardList)));
        BattlePlayer.UpdateHandCardsPlayability(true);
        if (onEndRecoveryCallback != null)
            onEndRecoveryCallback();
    }

    /// <summary>The time already used of the turn (or of the mulligan) before the reconnect.</summary>
    public virtual void RecoveryTimeOutSetting(float extendTime, bool isMulliganEnd, long startTime = -1L)
    {
        RecoveryExtendTime = extendTime;
        IsRecoveredAfterMulligan = isMulliganEnd;
        RecoveryTurnStartTime = startTime;
    }

    public void SetTimeDecrementFlag(bool isDecrement)
    {
        IsTimeDecrement = isDecrement;
    }

    /// <summary>
    /// Judges the battle by its state: when a class is dead the game end sequence starts (both
    /// dead: the side whose turn it is loses).
    /// </summary>
    public virtual VfxBase JudgeBattleResult()
    {
        bool playerDead = BattlePlayer.Class.Life <= 0;
        bool enemyDead = BattleEnemy.Class.Life <= 0;
        if (!playerDead && !enemyDead)
            return NullVfx.GetInstance();
        bool hasWon = playerDead && enemyDead ? !BattlePlayer.IsSelfTurn : enemyDead;
        return InstantVfx.Create(() => InitiateGameEndSequence(hasWon));
    }

    /// <summary>The server is asked to judge the end, then the rules end the battle.</summary>
    public override void InitiateGameEndSequence(bool isPlayer)
    {
        FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS.Normal, isPlayer, true);
        base.InitiateGameEndSequence(isPlayer);
    }

    /// <summary>The player lost by staying disconnected too long.</summary>
    protected virtual void DisconnectLose()
    {
        JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.DisconnectLose;
        SettingNetworkBattleEnd();
        if (!IsBattleEnd)
            FinishBattle(BATTLE_RESULT_TYPE.LOSE, FINISH_TYPE.DISCONNECT);
    }

    /// <summary>While disconnected the player cannot touch the battle, and the panel says so.</summary>
    protected virtual void ControlDisconnectOffTouchAndView(bool flag)
    {
        IsShowDisconnectPanel = flag;
        if (TouchControl == null)
            return;
        TouchControl.IsDisconnect = flag;
        if (flag)
            TouchControl.SetDisableTouch();
        else
            TouchControl.SetEnableTouch();
    }

    /// <summary>
    /// A battle's recording at its setup: a network battle against a person starts it when its
    /// matching is prepared (Matching), so only the kinds that start it here (AI) override this.
    /// </summary>
    protected virtual void FirstRecoverySetting()
    {
    }
}

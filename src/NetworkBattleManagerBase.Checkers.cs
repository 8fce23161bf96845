using System.Collections.Generic;

/// <summary>
/// The parts of a network battle that follow what goes between the two ends: the skills not yet
/// approved by the other end, the keys of the sent actions, the consistency of both ends and the
/// checks of the operations received.
/// </summary>
public partial class NetworkBattleManagerBase
{
    /// <summary>Skills used whose approval by the other end has not come back yet.</summary>
    protected List<RegisterUnapproved> RegisterUnapprovedList { get; set; } = new List<RegisterUnapproved>();

    protected SendKeyActionDataManager sendKeyActionDataManager;

    protected NetworkConsistency networkConsistency;

    protected OperateReceiveChecker operateReceiveChecker;
}

/// <summary>
/// The keys of the actions the battle sends; an AI network battle makes one per battle. (Nothing
/// in src/ asks it anything yet.)
/// </summary>
public class SendKeyActionDataManager
{
}

/// <summary>
/// The consistency of the battle with the other end, kept for the battle it belongs to (the sender
/// is made with it). Nothing in src/ asks it anything yet.
/// </summary>
public class NetworkConsistency
{
    private readonly NetworkBattleManagerBase _battleMgr;

    public NetworkConsistency(NetworkBattleManagerBase battleMgr)
    {
        _battleMgr = battleMgr;
    }
}

/// <summary>
/// The checks of operations received from the other end, kept with the battle and its exchange
/// data (remade when a recovery ends). Nothing in src/ asks it anything yet.
/// </summary>
public class OperateReceiveChecker
{
    private readonly NetworkBattleManagerBase _battleMgr;
    private readonly NetworkBattleData _networkBattleData;

    public OperateReceiveChecker(NetworkBattleManagerBase battleMgr, NetworkBattleData networkBattleData)
    {
        _battleMgr = battleMgr;
        _networkBattleData = networkBattleData;
    }
}

/// <summary>
/// The network battle's answers that kinds of network battle change: whether the connection is
/// open, whether received operations are checked, the menu button, the opponent's retirement.
/// </summary>
public partial class NetworkBattleManagerBase
{
    /// <summary>Whether the player's connection to the battle server is up.</summary>
    protected virtual bool isNetworkOepn()
    {
        var agent = Wizard.ToolboxGame.RealTimeNetworkAgent;
        return agent != null && agent.PlayerNetworkStatus.IsAlive;
    }

    /// <summary>Whether operations received from the other end are checked (not while a recovery replays them).</summary>
    protected virtual bool IsOperateReceiveCheck()
    {
        return operateReceiveChecker != null && !IsRecovery;
    }

    /// <summary>The battle menu button shows while the battle goes on.</summary>
    public virtual void SetBattleMenuBtnVisibility()
    {
        if (MenuButtonObject != null)
            MenuButtonObject.SetActive(!IsBattleEnd);
    }

    /// <summary>A side retired (isWin: the opponent did, so the player wins); the battle ends with that result.</summary>
    public virtual void ReceiveRetire(bool isWin)
    {
        JudgeResultReceiveCode = isWin ? NetworkBattleReceiver.RESULT_CODE.RetireWin : NetworkBattleReceiver.RESULT_CODE.RetireLose;
        FinishBattleEffect(false);
    }
}

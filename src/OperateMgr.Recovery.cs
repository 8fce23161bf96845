/// <summary>
/// The operations' log and the hand-over of a replaced OperateMgr (a recovered network battle
/// makes a new one when play goes on live).
/// </summary>
public partial class OperateMgr
{
    /// <summary>The battle log the operations write to.</summary>
    public BattleLogManager BattleLogManager
    {
        get { return BattleLogManager.GetInstance(); }
    }

    /// <summary>This OperateMgr takes over who listens to the operations of the one it replaces.</summary>
    public void SetUpRecoveryEvent(OperateMgr previous)
    {
        if (previous == null || previous == this)
            return;
        OnOperate += previous.OnOperate;
        OnTurnEnd += previous.OnTurnEnd;
    }
}

using Wizard.Battle.Recovery;

/// <summary>
/// The manager of a solo battle against the AI (practice, quests, story): no server; the AI
/// plays the enemy's turns, and the battle's operations are recorded for recovery when a
/// recorder is given.
/// </summary>
public partial class SingleBattleMgr : BattleManagerBase
{
    /// <summary>
    /// Records the battle's operations so an interrupted battle can be recovered.
    /// </summary>
    public IRecoveryRecordManager RecoveryRecordManager { get; set; }

    public SingleBattleMgr(int randomSeed)
        : base(randomSeed)
    {
        PhaseCreator = new Wizard.Battle.Phase.SingleBattlePhaseCreator(this);
    }

    protected override void OnSetupBattle()
    {
        if (RecoveryRecordManager != null)
            RecoveryRecordManager.SetupRecording(this);
    }
}

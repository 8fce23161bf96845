using Wizard.Battle.Recovery;

/// <summary>
/// The manager of a solo battle against the AI (practice, quests, story): no server; the AI
/// plays the enemy's turns, and the battle's operations are recorded for recovery when a
/// recorder is given.
/// </summary>
public partial class SingleBattleMgr : BattleManagerBase
{
    public SingleBattleMgr(int randomSeed)
        : base(randomSeed)
    {
        PhaseCreator = new Wizard.Battle.Phase.SingleBattlePhaseCreator(this);
        BattleResourceMgr = new Wizard.Battle.Resource.BattleResourceMgr();
    }

    protected override void OnSetupBattle()
    {
        StartRecoveryRecording();
    }
}

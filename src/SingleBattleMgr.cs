/// <summary>
/// The manager of a solo battle against the AI (practice, quests, story): no server; the AI
/// plays the enemy's turns.
/// </summary>
public class SingleBattleMgr : BattleManagerBase
{
    public SingleBattleMgr(int randomSeed)
        : base(randomSeed)
    {
        PhaseCreator = new Wizard.Battle.Phase.SingleBattlePhaseCreator(this);
    }
}

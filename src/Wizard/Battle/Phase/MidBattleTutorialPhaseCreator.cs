/*
 * Uses the mid-battle tutorial opening in place of the standard one, and still creates the battle
 * log manager first, as the standard creator does.
 */
namespace Wizard.Battle.Phase
{
    public class MidBattleTutorialPhaseCreator : StandardTutorialPhaseCreator
    {
        public MidBattleTutorialPhaseCreator(BattleManagerBase battleMgr) : base(battleMgr)
        {
        }
        
        public override IPhase CreateOpeningPhase()
        {
            CreateBattleLogManager();
            return new MidBattleTutorialOpeningPhase(_tutorialBattleMgr);
        }
    }
}

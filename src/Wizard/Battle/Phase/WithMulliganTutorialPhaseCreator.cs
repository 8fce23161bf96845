/*
 * Tutorial creator variant whose opening leads into a tutorial mulligan phase. Loading and main
 * phases come from the standard tutorial creator.
 */
namespace Wizard.Battle.Phase
{
    public class WithMulliganTutorialPhaseCreator : StandardTutorialPhaseCreator
    {
        public WithMulliganTutorialPhaseCreator(BattleManagerBase battleMgr) : base(battleMgr)
        {
        }

        public override IPhase CreateOpeningPhase()
        {
            CreateBattleLogManager();
            return new WithMulliganTutorialOpening(_tutorialBattleMgr);
        }

        public override IPhase CreateMulliganPhase()
        {
            return new TutorialMulliganPhase(_tutorialBattleMgr);
        }
    }
}

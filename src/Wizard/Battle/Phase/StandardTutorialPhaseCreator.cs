/*
 * Phase creator for tutorials. It supplies tutorial loading first, then the standard tutorial
 * opening, then the tutorial main phase; mulligan is left to the base.
 */
using Wizard.Battle.Tutorial;
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
    public class StandardTutorialPhaseCreator : PhaseCreatorBase
    {
        protected TutorialBattleMgrBase _tutorialBattleMgr;

        public StandardTutorialPhaseCreator(BattleManagerBase battleMgr) : base(battleMgr)
        {
            // Hard cast: construction throws InvalidCastException unless the manager is a
            // TutorialBattleMgrBase.
            _tutorialBattleMgr = (TutorialBattleMgrBase)battleMgr;
        }

        public override IPhase CreateFirstPhase()
        {
            return new TutorialLoadingPhase(_tutorialBattleMgr);
        }
        
        public override IPhase CreateOpeningPhase()
        {
            // Each subclass override of CreateOpeningPhase repeats this call before building its
            // own opening.
            CreateBattleLogManager();
            return new StandardTutorialOpeningPhase(_tutorialBattleMgr);
        }
        
        public override IPhase CreateMainPhase()
        {
            // Uses the BattleLogManager instance obtained at the moment the main phase is created.
            return new TutorialMainPhase(_battleMgr, BattleLogManager.GetInstance());
        }
    }
}

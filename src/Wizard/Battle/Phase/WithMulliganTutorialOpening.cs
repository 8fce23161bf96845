/*
 * Tutorial opening that keeps the default opening and the handoff to mulligan. When the opening
 * ends, it also sets up the tutorial manager's next turn actions.
 */
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class WithMulliganTutorialOpening : OpeningPhase
    {
        private readonly TutorialBattleMgrBase _tutorialBattleMgr;

        public WithMulliganTutorialOpening(TutorialBattleMgrBase tutorialBattleMgr) : base(tutorialBattleMgr)
        {
            _tutorialBattleMgr = tutorialBattleMgr;
        }

        public override VfxBase Teardown()
        {
            // Runs when the opening is torn down, before the base's empty effect is returned.
            _tutorialBattleMgr.SetupNextTurnActions();
            return base.Teardown();
        }
    }
}

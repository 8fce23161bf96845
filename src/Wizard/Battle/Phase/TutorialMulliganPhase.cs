/*
 * Mulligan phase for tutorials, run on a single-player mulligan manager. Its operate control is
 * the tutorial version, bound to the player's mulligan control and the tutorial manager.
 */
using Wizard.Battle.Mulligan;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class TutorialMulliganPhase : MulliganPhaseBase
    {
        private readonly TutorialBattleMgrBase _tutorialBattleMgrBase;

        public TutorialMulliganPhase(TutorialBattleMgrBase tutorialBattleMgrBase) : base(tutorialBattleMgrBase)
        {
            _tutorialBattleMgrBase = tutorialBattleMgrBase;
            Initialize(new SingleMulliganMgr());
        }

        protected override MulliganOperateControl CreateMulliganOperateControl()
        {
            return new TutorialMulliganOperateControl(_mulliganMgr.PlayerMlgCtrl, _tutorialBattleMgrBase);
        }
        
    }
}

using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// Loading of a tutorial battle: both sides are built from the tutorial's script before the
    /// opening.
    /// </summary>
    public class TutorialLoadingPhase : LoadingPhase
    {
        private readonly TutorialBattleMgrBase _tutorialBattleMgr;

        public TutorialLoadingPhase(TutorialBattleMgrBase tutorialBattleMgr) : base(tutorialBattleMgr)
        {
            _tutorialBattleMgr = tutorialBattleMgr;
        }

        public override VfxBase Setup()
        {
            if (!_tutorialBattleMgr.IsTutorialBattleSetup)
                _tutorialBattleMgr.SetupTutorialBattle();
            return base.Setup();
        }
    }
}

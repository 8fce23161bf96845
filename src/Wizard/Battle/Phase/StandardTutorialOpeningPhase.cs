/*
 * Tutorial opening that adds both sides' ready effect after the default opening. Its Update starts
 * the battle directly instead of moving on to a mulligan phase.
 */
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class StandardTutorialOpeningPhase : OpeningPhase
    {
        protected readonly TutorialBattleMgrBase _tutorialBattleMgr;

        public StandardTutorialOpeningPhase(TutorialBattleMgrBase tutorialBattleMgr) : base(tutorialBattleMgr)
        {
            _tutorialBattleMgr = tutorialBattleMgr;
        }

        public override VfxBase Setup()
        {
            return SequentialVfxPlayer.Create(
                base.Setup(),
                new PlayerAndEnemyReadyVfx(_battleMgr.BattlePlayer, _battleMgr.BattleEnemy)
            );
        }

        public override VfxWith<IPhase> Update(float dt)
        {
            // Returns the effect from StartBattle with null as the next phase, so no mulligan
            // phase is created here.
            return new VfxWith<IPhase>(_battleMgr.StartBattle(), null);
        }
        
    }
}

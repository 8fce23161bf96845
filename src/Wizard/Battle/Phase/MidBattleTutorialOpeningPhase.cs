/*
 * Builds the opening of a tutorial that starts mid-battle. First the mid-battle background opening
 * plays, then both sides' ready effect, then each side's EP display is refreshed. Setup returns
 * all of it as one sequential effect.
 */
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class MidBattleTutorialOpeningPhase : StandardTutorialOpeningPhase
    {
        public MidBattleTutorialOpeningPhase(TutorialBattleMgrBase tutorialBattleMgr) : base(tutorialBattleMgr)
        {
        }

        public override VfxBase Setup()
        {
            BattlePlayer player = _battleMgr.BattlePlayer;
            BattleEnemy enemy = _battleMgr.BattleEnemy;

            // Both EP refreshes sit in one parallel player, so they apply together. Each one
            // passes that side's evolve wait turn count and current EP count to its status panel.
            var ep = ParallelVfxPlayer.Create(
                InstantVfx.Create(() => {
                    player.StatusPanelControl.SetEp(player.EvolveWaitTurnCount, player.CurrentEpCount);
                }),
                
                InstantVfx.Create(() => {
                    enemy.StatusPanelControl.SetEp(enemy.EvolveWaitTurnCount, enemy.CurrentEpCount);
                })
            );

            return SequentialVfxPlayer.Create(
                new MidBattleOpeningVfx(_battleMgr.BackGround),
                new PlayerAndEnemyReadyVfx(player, enemy),
                ep
            );
        }
    }
}

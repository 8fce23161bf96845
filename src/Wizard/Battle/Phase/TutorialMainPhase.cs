using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// The turns of a tutorial battle. The enemy plays from its script (the tutorial manager
    /// drives it), and when the battle is won the result waits until the player's last steps
    /// (the popup after the win) are done.
    /// </summary>
    public class TutorialMainPhase : MainPhase
    {
        public TutorialMainPhase(BattleManagerBase battleMgr, BattleLogManager battleLogManager)
            : base(battleMgr, battleLogManager)
        {
        }

        public override VfxWith<IPhase> Update(float dt)
        {
            var tutorialBattleMgr = _battleMgr as TutorialBattleMgrBase;
            if (_battleMgr.IsBattleEnd && _battleMgr.BattleResult == BattleManagerBase.BATTLE_RESULT_TYPE.WIN && tutorialBattleMgr != null && tutorialBattleMgr.CurrentPlayerAction != null)
                return null;
            return base.Update(dt);
        }
    }
}

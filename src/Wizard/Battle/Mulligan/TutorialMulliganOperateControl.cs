using Wizard.Battle.Tutorial;

namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// The tutorial's mulligan screen: only the card the current tutorial step names may be marked,
    /// and marking it completes that step.
    /// </summary>
    public class TutorialMulliganOperateControl : MulliganOperateControl
    {
        private readonly TutorialBattleMgrBase _tutorialBattleMgr;

        public TutorialMulliganOperateControl(PlayerMulliganCtrl playerMulliganCtrl, TutorialBattleMgrBase tutorialBattleMgr) : base(playerMulliganCtrl)
        {
            _tutorialBattleMgr = tutorialBattleMgr;
        }

        public override bool OnTouchCard(BattleCardBase card)
        {
            if (!_tutorialBattleMgr.IsCardSelectableDuringCurrentAction(card, TutorialAction.ActionType.SELECT_SELF))
                return false;
            bool isChanged = base.OnTouchCard(card);
            if (isChanged)
                _tutorialBattleMgr.SelectCardDuringCurrentAction(card);
            return isChanged;
        }
    }
}

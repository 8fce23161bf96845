using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// A follower or amulet played from the hand: it leaves the hand's view, is made ready on the
    /// board (SummonCardPreperationVfx), takes its board look with its base cost (ChangeInPlayViewVfx, as a
    /// summoned card's landing) and shows there as the board is rearranged.
    /// </summary>
    public class StartSummonCardVfx : SequentialVfxPlayer
    {
        public const float MOVE_TIME = 0.3f;

        public StartSummonCardVfx(IBattleCardView cardView, IBattleResourceMgr resourceMgr, BattleCardBase card)
        {
            var side = card.SelfBattlePlayer.BattleView;
            Register(InstantVfx.Create(() => side.HandView.RemoveCardFromView(cardView, MOVE_TIME)));
            Register(new SummonCardPreperationVfx(card));
            Register(new ChangeInPlayViewVfx(cardView));
            Register(InstantVfx.Create(() =>
            {
                cardView.isHiddenFromInPlayView = false;
                cardView.GameObject.SetActive(true);
            }));
            Register(new DelaySetupVfx(() => side.InPlayView.OneTimeRearrangeInplay(MOVE_TIME)));
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Card;

namespace Wizard.Battle.View
{
    /// <summary>The replay passes card sequences and concrete view lists where the views take lists of the interfaces.</summary>
    public static class ReplayViewExtensions
    {
        public static void SetNotCancelCollider(this IBattlePlayerView view, IEnumerable<BattleCardBase> cards, bool isEnable)
        {
            view.SetNotCancelCollider(cards == null ? new List<BattleCardBase>() : cards.ToList(), isEnable);
        }

        public static void RearrangeHand(this HandControl handControl, float time, List<BattleCardView> battleCardViewList, bool isNewReplayMoveTurn = false)
        {
            handControl.RearrangeHand(time, battleCardViewList == null ? new List<IBattleCardView>() : battleCardViewList.Cast<IBattleCardView>().ToList(), isNewReplayMoveTurn);
        }
    }
}

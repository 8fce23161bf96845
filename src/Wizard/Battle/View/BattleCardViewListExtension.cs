/*
 * Maps a sequence of cards to a new list of their BattleCardView values, one entry per card, in
 * card order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View
{
	/// <summary>
	/// カードの並びからそのビューの並びへ (手札や場のビューに渡すため)
	/// </summary>
	public static class BattleCardViewListExtension
	{
		public static List<IBattleCardView> ConvertToViewList(this IEnumerable<BattleCardBase> cards)
		{
			return cards.Select(c => c.BattleCardView).ToList();
		}

		/// <summary>ビューの型をそろえた並び (その型でないビューは null)</summary>
		public static List<T> ConvertToViewList<T>(this IEnumerable<BattleCardBase> cards) where T : class, IBattleCardView
		{
			// Views not of type T become null rather than being dropped, so list indexes still
			// match the cards.
			return cards.Select(c => c.BattleCardView as T).ToList();
		}
	}
}

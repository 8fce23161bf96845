/*
 * Finishes a draw. It moves all drawn cards to the hand through the first card's owning player,
 * then clears every card's drawing flag, in that order. An empty sequence registers nothing.
 */
using System.Collections.Generic;
using System.Linq;
// using Wizard.Battle.Data;  (no such namespace; nothing here used it)

namespace Wizard
{
	namespace Battle
	{
		namespace View
		{
			namespace Vfx
			{
				public class PlayerEndDrawVfx : SequentialVfxPlayer
				{
					public PlayerEndDrawVfx(IEnumerable<BattleCardBase> drawCards)
					{
						if (!drawCards.Any<BattleCardBase>())
						{
							return;
						}
						var cardList = drawCards.ToList();
						// Uses the first card's SelfBattlePlayer for the whole list, so all cards
						// are expected to belong to the same player.
						this.Register(cardList[0].SelfBattlePlayer.MoveToHand(cardList));
						this.Register(InstantVfx.Create(delegate
						{
							foreach (var c in drawCards)
							{
								c.SetOnDraw(false);
							}
						}));
					}
				}
			}
		}
	}
}

using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// Whether a deck can go into a battle: the right number of cards, none under maintenance,
	/// and, for the user's own decks, no more copies of a card than the user owns.
	/// </summary>
	public partial class DeckData
	{
		public const int DECK_CARD_NUM = 40;

		public int GetRequiredCardNum()
		{
			return DeckFormat == Format.TwoPick ? Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck.DECK_CARD_NUM : DECK_CARD_NUM;
		}

		public bool IsUsable(bool canUseNonPossessionCard = false)
		{
			UnusableReason reason;
			return IsUsable(canUseNonPossessionCard, out reason);
		}

		public bool IsUsable(out UnusableReason reason, bool canUseNonPossessionCard = false)
		{
			return IsUsable(canUseNonPossessionCard, out reason);
		}

		public bool IsUsable(bool canUseNonPossessionCard, out UnusableReason reason)
		{
			int cardNum = cardIds == null ? 0 : cardIds.Length;
			int required = GetRequiredCardNum();
			if (cardNum < required)
			{
				reason = UnusableReason.TooLittleCards;
				return false;
			}
			if (cardNum > required)
			{
				reason = UnusableReason.TooMuchCards;
				return false;
			}
			DataMgr dataMgr = DataMgr.Current ?? new DataMgr();
			if (cardIds.Any(id => dataMgr.IsMaintenanceCard(id)))
			{
				reason = UnusableReason.MaintenanceCard;
				return false;
			}
			// Trial, default and lent decks are the server's; only the user's own decks need the cards.
			if (!canUseNonPossessionCard && AttributeType == DeckAttributeType.CustomDeck && !IsRentalDeck)
			{
				CardMaster master = CardMaster.GetInstance();
				Dictionary<int, int> owned = dataMgr.GetUserOwnCardData(true);
				foreach (IGrouping<int, int> sameBase in cardIds.GroupBy(id => BaseCardIdOf(master, id)))
				{
					if (sameBase.Count() > DataMgr.GetPossessionBaseCardNum(sameBase.Key, owned, CardMaster.CardMasterId.Default))
					{
						reason = UnusableReason.NonPossessionCard;
						return false;
					}
				}
			}
			reason = UnusableReason.Unknown;
			return true;
		}

		private static int BaseCardIdOf(CardMaster master, int cardId)
		{
			CardParameter param = master.GetCardParameterFromId(cardId);
			return param != null ? param.BaseCardId : cardId - cardId % 2;
		}
	}
}

using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	public partial class DeckData
	{
		/// <summary>
		/// The deck (card ids) holds more copies of a card than the user owns (spot cards count),
		/// each print counted as its base card of the format's card master.
		/// </summary>
		public static bool ContainsNonPossessionCard(List<int> cardIds, IFormatBehavior behaviour)
		{
			var master = CardMaster.GetInstance(behaviour.CardMasterId);
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			return cardIds.GroupBy(id => master.GetCardParameterFromId(id) != null ? master.GetCardParameterFromId(id).BaseCardId : id)
				.Any(g => g.Count() > dataMgr.GetPossessionBaseCardNum(g.Key, true, behaviour.CardMasterId));
		}
	}
}

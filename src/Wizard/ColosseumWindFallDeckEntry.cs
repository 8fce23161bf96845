/*
 * Turns the chosen decks into their deck ids and sends them as one JSON array text; on success,
 * ColosseumData is marked as having its decks entered.
 */
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Registers the windfall decks chosen for a windfall colosseum
	/// (arena_colosseum/register_windfall_deck), as deck numbers.
	/// </summary>
	public class ColosseumWindFallDeckEntry : BaseTask
	{
		public class ColosseumWindFallDeckEntryParam : BaseParam
		{
			public string deck_no_list;
		}

		public ColosseumWindFallDeckEntry()
		{
			type = ApiType.Type.ColosseumWindFallDeckEntry;
		}

		public void SetParameter(List<DeckData> deckList)
		{
			// The ids keep the order of deckList: decks with ids 1 and 3 are sent as the text
			// [1,3].
			var deckNoList = new List<int>();
			foreach (DeckData deck in deckList)
			{
				deckNoList.Add(deck.GetDeckID());
			}
			var param = new ColosseumWindFallDeckEntryParam();
			param.deck_no_list = LitJson.JsonMapper.ToJson(deckNoList);
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result == ReturnCodeDef.Success)
			{
				Data.ArenaData.ColosseumData.IsDeckEntry = true;
			}
			return result;
		}
	}
}

/*
 * Fetches Windfall-format decks. Each element of the data array becomes a CustomDeck DeckData
 * appended to DeckList.
 */
using LitJson;
using System.Collections.Generic;

namespace Wizard
{
	public class OpenRoomGetWindFallDeck : BaseTask
	{
		public List<DeckData> DeckList { get; private set; }

		public OpenRoomGetWindFallDeck()
		{
			type = ApiType.Type.OpenRoomGetDeckWindFall;
			// Created here, so DeckList is empty rather than null when parsing fails.
			DeckList = new List<DeckData>();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			JsonData data = ResponseData["data"];
			for (int i = 0; i < data.Count; i++)
			{
				JsonData json = data[i];
				DeckData deckData = new DeckData(Format.Windfall, DeckAttributeType.CustomDeck);
				deckData.Initialize(json);
				DeckList.Add(deckData);
			}
			return result;
		}
	}
}

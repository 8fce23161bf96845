/*
 * Fetches Avatar-format decks. Each element of the response's data array becomes a DeckData tagged
 * Avatar and CustomDeck, appended in order.
 */
using LitJson;
using System.Collections.Generic;

namespace Wizard
{
	public class OpenRoomGetAvatarDeck : BaseTask
	{
		public List<DeckData> DeckList { get; private set; }

		public OpenRoomGetAvatarDeck()
		{
			type = ApiType.Type.OpenRoomGetDeckAvatar;
			// Created here, so DeckList is empty rather than null when the request fails.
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
				DeckData deckData = new DeckData(Format.Avatar, DeckAttributeType.CustomDeck);
				deckData.Initialize(json);
				DeckList.Add(deckData);
			}
			return result;
		}
	}
}

/*
 * Asks the server for a convention's entered decks and card pool, then turns the reply into a
 * ConventionDeckList. SetParameter must run before Parse, because both the request's deck_format
 * and each parsed deck's starting format come from _conventionInfo. Parse keys decks by deck
 * number and the pool by card id to count. A missing or non-list deck_list or card_pool leaves
 * that dictionary empty.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The decks a player entered for a convention and the convention's card pool
	/// (offline_event/deck_info): read into DeckList for the convention room.
	/// </summary>
	public class DeckConventionInfoTask : BaseTask
	{
		public class DeckConventionInfoTaskParam : BaseParam
		{
			public string tournament_id;
			public int deck_format;
			public int deck_no;
			public int[] deck_no_list;
		}

		private ConventionInfo _conventionInfo;

		public ConventionDeckList DeckList { get; private set; }

		public DeckConventionInfoTask()
		{
			type = ApiType.Type.DeckInfoConvention;
		}

		/// <param name="deckNo">One deck, or 0 for every entered deck.</param>
		/// <param name="deckNoList">Several decks, or null for no such narrowing.</param>
		public void SetParameter(int deckNo, ConventionInfo conventionInfo, int[] deckNoList)
		{
			_conventionInfo = conventionInfo;
			var param = new DeckConventionInfoTaskParam();
			param.tournament_id = conventionInfo.Id;
			param.deck_format = Data.FormatConvertApi(DeckFormat);
			param.deck_no = deckNo;
			// A null list goes out as an empty array, never as null.
			param.deck_no_list = deckNoList ?? new int[0];
			Params = param;
		}

		private Format DeckFormat
		{
			// Without battle parameters the convention counts as Format.All.
			get { return _conventionInfo.BattleParameterInstance != null ? _conventionInfo.BattleParameterInstance.DeckFormat : Format.All; }
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success) { return ret; }
			JsonData data = ResponseData["data"];
			var decks = new Dictionary<int, DeckData>();
			var pool = new Dictionary<int, int>();
			JsonData list;
			if (data.IsObject && data.TryGetValue("deck_list", out list) && list != null && (list.IsArray || list.IsObject))
			{
				foreach (JsonData deckJson in Values(list))
				{
					var deck = new DeckData(DeckFormat, DeckAttributeType.CustomDeck);
					deck.Initialize(deckJson);
					// A repeated deck number keeps the later entry.
					decks[deck.GetDeckID()] = deck;
				}
			}
			JsonData cardPool;
			if (data.IsObject && data.TryGetValue("card_pool", out cardPool) && cardPool != null && (cardPool.IsArray || cardPool.IsObject))
			{
				// [{card_id, number}], or {"<card id>": number}.
				if (cardPool.IsArray)
				{
					foreach (JsonData card in Values(cardPool))
					{
						// A repeated card id keeps the last number read.
						pool[card["card_id"].ToInt()] = card["number"].ToInt();
					}
				}
				else
				{
					foreach (string key in cardPool.Keys)
					{
						// A key that is not a whole number makes int.Parse throw, which ends
						// Parse.
						pool[int.Parse(key)] = cardPool[key].ToInt();
					}
				}
			}
			DeckList = new ConventionDeckList(_conventionInfo, decks, pool);
			return ret;
		}

		private static IEnumerable<JsonData> Values(JsonData list)
		{
			// Walks by index, which serves both array and object replies.
			for (int i = 0; i < list.Count; i++)
			{
				yield return list[i];
			}
		}
	}
}

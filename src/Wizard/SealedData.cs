using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The sealed run: its class ("class_id", 0 before the choice), its drawn cards
	/// ("gacha_card_list", as a pack opening lists its cards), which the pack-opening screen shows
	/// (the special effect plays when a special card is among them), and its deck of those cards
	/// ("deck_no", "deck_card_id_list").
	/// </summary>
	public class SealedData
	{
		public List<CardPack> GachaCardList { get; private set; } = new List<CardPack>();
		public bool IsSpecialEffect { get; private set; }
		public int ClassId { get; private set; }
		public int DeckNo { get; private set; }
		public List<int> DeckCardIds { get; set; } = new List<int>();

		public SealedData()
		{
		}

		public SealedData(JsonData data)
		{
			JsonData list;
			if (data == null || !data.IsObject)
			{
				return;
			}
			ClassId = data.GetValueOrDefault("class_id", 0);
			DeckNo = data.GetValueOrDefault("deck_no", 0);
			if (data.TryGetValue("deck_card_id_list", out list) && list.IsArray)
			{
				for (int i = 0; i < list.Count; i++)
				{
					DeckCardIds.Add(list[i].ToInt());
				}
			}
			if (!data.TryGetValue("gacha_card_list", out list) || !list.IsArray)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				JsonData cardJson = list[i];
				var card = new CardPack
				{
					card_id = cardJson["card_id"].ToInt(),
					base_card_id = cardJson.ContainsKey("base_card_id") ? cardJson["base_card_id"].ToInt() : cardJson["card_id"].ToInt(),
					rarity = cardJson.ContainsKey("rarity") ? cardJson["rarity"].ToInt() : 0,
					IsSpecialCard = cardJson.ContainsKey("is_special") && cardJson["is_special"].ToBoolean(),
				};
				IsSpecialEffect |= card.IsSpecialCard;
				GachaCardList.Add(card);
			}
		}
	}

	/// <summary>
	/// Chooses the sealed run's class; the answer gives the cards drawn for it (Data.ArenaData.SealedData).
	/// </summary>
	public class SealedSelectClassTask : BaseTask
	{
		public class SealedSelectClassTaskParam : BaseParam
		{
			public int class_id;
		}

		public SealedSelectClassTask(int classId)
		{
			type = ApiType.Type.ArenaSealedSelectClass;
			Params = new SealedSelectClassTaskParam { class_id = classId };
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			Data.ArenaData.SealedData = new SealedData(ResponseData["data"]);
			return result;
		}
	}

	/// <summary>The sealed run as the server keeps it (Data.ArenaData.SealedData).</summary>
	public class SealedTopTask : BaseTask
	{
		public SealedTopTask()
		{
			type = ApiType.Type.ArenaSealedTop;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			Data.ArenaData.SealedData = new SealedData(ResponseData["data"]);
			return result;
		}
	}

	/// <summary>Keeps the sealed run's deck, made of its drawn cards.</summary>
	public class SealedUpdateDeckTask : BaseTask
	{
		public class SealedUpdateDeckTaskParam : BaseParam
		{
			public int[] card_id_array;
		}

		private readonly List<int> _cardIds;

		public SealedUpdateDeckTask(List<int> cardIds)
		{
			type = ApiType.Type.ArenaSealedUpdateDeck;
			_cardIds = new List<int>(cardIds);
			Params = new SealedUpdateDeckTaskParam { card_id_array = _cardIds.ToArray() };
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result == ReturnCodeDef.Success)
			{
				Data.ArenaData.SealedData.DeckCardIds = _cardIds;
			}
			return result;
		}
	}
}

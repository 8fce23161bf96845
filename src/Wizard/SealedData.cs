using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The sealed run's drawn cards ("gacha_card_list", as a pack opening lists its cards), which
	/// the pack-opening screen shows; the special effect plays when a special card is among them.
	/// </summary>
	public class SealedData
	{
		public List<CardPack> GachaCardList { get; private set; } = new List<CardPack>();
		public bool IsSpecialEffect { get; private set; }

		public SealedData()
		{
		}

		public SealedData(JsonData data)
		{
			JsonData list;
			if (data == null || !data.IsObject || !data.TryGetValue("gacha_card_list", out list) || !list.IsArray)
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
			if (result != 1)
			{
				return result;
			}
			Data.ArenaData.SealedData = new SealedData(ResponseData["data"]);
			return result;
		}
	}
}

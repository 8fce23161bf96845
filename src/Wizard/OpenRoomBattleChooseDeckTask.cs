using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// Enters the decks of a multi-deck (Bo3/Bo5) open room: deck numbers in the order chosen.
	/// </summary>
	public class OpenRoomBattleChooseDeckTask : BaseTask
	{
		public class OpenRoomBattleChooseDeckTaskParam : BaseParam
		{
			public string room_id;
			public int deck_format;
			public string deck_no_list;
		}

		public int result_reason;

		public OpenRoomBattleChooseDeckTask()
		{
			type = ApiType.Type.OpenRoomMultiDeckSet;
		}

		public void SetParameter(string roomId, List<DeckData> deckList, Format format)
		{
			var param = new OpenRoomBattleChooseDeckTaskParam();
			param.room_id = roomId;
			param.deck_format = (int)format;
			// {"<deck no>":"<1-based order>"}, sent as a JSON string.
			var deckNoList = new Dictionary<string, string>();
			for (int i = 0; i < deckList.Count; i++)
			{
				deckNoList[deckList[i].GetDeckID().ToString()] = (i + 1).ToString();
			}
			param.deck_no_list = JsonMapper.ToJson(deckNoList);
			Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success) { return ret; }
			JsonData data = ResponseData["data"];
			result_reason = data.IsObject && data.Keys.Contains("result_reason") ? data["result_reason"].ToInt() : 0;
			return ret;
		}
	}
}

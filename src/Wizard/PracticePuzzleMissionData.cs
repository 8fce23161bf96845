/*
 * Reads one mission entry from server JSON: its name, progress counts and achieved flag, plus a
 * reward taken from the first entry of its reward list.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 自主制作のミッション関連のデータ
	/// </summary>
	public class PracticePuzzleMissionData
	{
		public string Name { get; private set; }

		public UserGoods.Type UserGoodsType { get; private set; }

		public long ItemId { get; private set; }

		public int ItemCount { get; private set; }

		public int CurrentClearCount { get; private set; }

		public int TotalMissionCount { get; private set; }

		public bool IsCleared { get; private set; }

		public PracticePuzzleMissionData(JsonData json)
		{
			
			Name = json["mission_name"].ToString();
			// Only the first reward is read, and any further entries in reward_list are ignored.
			var rewardData = json["reward_list"][0];
			// The numeric reward_type is cast straight to the enum.
			UserGoodsType = (UserGoods.Type)rewardData["reward_type"].ToInt();
			ItemId = rewardData["reward_detail_id"].ToLong();
			ItemCount = rewardData["reward_number"].ToInt();
			CurrentClearCount = json["total_count"].ToInt();
			TotalMissionCount = json["require_number"].ToInt();
			IsCleared = json["is_achieved"].ToBoolean();
		}
	}
}

/*
 * Holds one mission's display values: its name, reward goods type and count, and a cleared flag.
 * These come either from a mission JSON object or from explicit arguments.
 */
using System;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// RedEtherCampaignPanel表示用に加工したデータ
	/// </summary>
	public class RedEtherCampaignRewardData
	{
		public UserGoods.Type UserGoodsType
		{ get; private set; }
		public int ItemCount
		{ get; private set; }
		public bool IsCleared
		{ get; private set; }
		public string MissionText
		{ get; private set; }

		public RedEtherCampaignRewardData(JsonData json, bool isCleared)
		{
			MissionText = json["mission_name"].ToString();
			IsCleared = isCleared;
			// Only the first entry of reward_list is read. Its reward_type int is cast directly to
			// the goods enum.
			JsonData rewardDat = json["reward_list"][0];
			ItemCount = rewardDat["reward_number"].ToInt();
			UserGoodsType = (UserGoods.Type)rewardDat["reward_type"].ToInt();
		}

		public RedEtherCampaignRewardData(UserGoods.Type type, int count, bool cleared, string missionText)
		{
			UserGoodsType = type;
			ItemCount = count;
			IsCleared = cleared;
			MissionText = missionText;
		}
	}
}

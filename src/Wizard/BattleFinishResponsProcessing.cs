using LitJson;

namespace Wizard
{
	/// <summary>
	/// What every battle finish answer shares: the result, the class experience and level, the
	/// missions achieved (read into the finish detail), and the player's data it changes: the
	/// class's level and experience, the goods received and the ranks.
	/// </summary>
	public class BattleFinishResponsProcessing
	{
		public void Processing(JsonData response, MatchFinishBase detail)
		{
			if (detail != null)
			{
				detail.Read(response);
			}
			JsonData data;
			if (response == null || !response.IsObject || !response.TryGetValue("data", out data) || data == null || !data.IsObject)
			{
				return;
			}
			DataMgr dataMgr = GameMgr.GetIns() != null ? GameMgr.GetIns().GetDataMgr() : null;
			if (dataMgr != null && detail != null && (data.ContainsKey("class_level") || data.ContainsKey("class_experience")))
			{
				ClassCharaPrm classPrm = dataMgr.GetClassPrm(dataMgr.GetPlayerClassId());
				classPrm.SetClassCharaLv(detail.class_chara_level);
				classPrm.SetClassCharaExp(detail.class_chara_experience);
			}
			JsonData rewards;
			if (data.TryGetValue("reward_list", out rewards))
			{
				PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(rewards);
			}
			if (data.ContainsKey("user_rank_list") && Data.Load != null && Data.Load.data != null)
			{
				Data.Load.data.ParseUserRank(data);
			}
		}
	}
}

using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

/// <summary>
/// 戦績レスポンスの共通処理: a battle finish answer into its finish detail (battle result, class
/// experience, achieved missions and achievements with their rewards; an arena match's victory
/// rewards too).
/// </summary>
public class BattleFinishResponsProcessing
{
	public void Processing(JsonData response, MatchFinishBase detail)
	{
		detail.Read(response);
		var arenaDetail = detail as FinishDetail;
		JsonData data;
		if (arenaDetail != null && response != null && response.IsObject && response.TryGetValue("data", out data))
		{
			arenaDetail.ReadVictoryRewards(data);
		}
	}
}

using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
	/// <summary>
	/// The battle-win campaign as a two-pick run sees it: its boxes and rewards.
	/// </summary>
	public partial class TwoPickInfo
	{
		public CampaignBattleWin TreasureCP = new CampaignBattleWin();

		partial void ParseTreasure(JsonData treasureInfo)
		{
			TreasureCP.Parse(treasureInfo);
		}
	}
}

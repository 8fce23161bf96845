using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
	/// <summary>
	/// A season's ranking (master points, class wins, two-pick, sealed) as its info API answers.
	/// </summary>
	public class MonthlyRanking : Ranking
	{
		public MonthlyRanking(JsonData data) : base(data)
		{
		}
	}
}

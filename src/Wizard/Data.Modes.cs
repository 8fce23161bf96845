using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The holders of Data whose types the modes screens define; each is replaced or refilled by the
	/// task that reads its answer.
	/// </summary>
	public partial class Data
	{
		public static ColosseumBattleFinish ColosseumBattleFinish = new ColosseumBattleFinish();
		public static CompetitionBattleFinish CompetitionBattleFinish = new CompetitionBattleFinish();
		public static FreeMatchFinish FreeMatchFinish = new FreeMatchFinish();
		public static QuestMissionInfo QuestMissionInfo = new QuestMissionInfo();
		//! The last sealed and two pick rankings fetched; null until fetched or after a failure.
		public static Scripts.Network.Data.TaskData.Ranking.Ranking RankingSealedInfo;
		public static Scripts.Network.Data.TaskData.Ranking.Ranking RankingTwoPickInfo;
		public static Scripts.Network.Data.TaskData.Arena.TwoPick.Entry TwoPickEntry = new Scripts.Network.Data.TaskData.Arena.TwoPick.Entry();
		public static UserTutorial UserTutorial = new UserTutorial();

		/// <summary>
		/// Master point rankings and rank match class rankings, one per format; null for a format
		/// not fetched yet (or whose last fetch failed).
		/// </summary>
		public static readonly FormatTable<Scripts.Network.Data.TaskData.Ranking.Ranking> RankingMasterInfo = new FormatTable<Scripts.Network.Data.TaskData.Ranking.Ranking>(f => null);
		public static readonly FormatTable<Scripts.Network.Data.TaskData.Ranking.Ranking> RankingRankMatchClassInfo = new FormatTable<Scripts.Network.Data.TaskData.Ranking.Ranking>(f => null);
	}
}

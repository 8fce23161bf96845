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
		public static RankingSealedInfo RankingSealedInfo = new RankingSealedInfo();
		public static RankingTwoPickInfo RankingTwoPickInfo = new RankingTwoPickInfo();
		public static Scripts.Network.Data.TaskData.Arena.TwoPick.Entry TwoPickEntry = new Scripts.Network.Data.TaskData.Arena.TwoPick.Entry();
		public static UserTutorial UserTutorial = new UserTutorial();

		/// <summary>
		/// Master point rankings and rank match class rankings, one per format, made on first read.
		/// </summary>
		public static readonly FormatTable<RankingMasterInfo> RankingMasterInfo = new FormatTable<RankingMasterInfo>(f => new RankingMasterInfo(f));
		public static readonly FormatTable<RankingRankMatchClassInfo> RankingRankMatchClassInfo = new FormatTable<RankingRankMatchClassInfo>(f => new RankingRankMatchClassInfo(f));
	}
}

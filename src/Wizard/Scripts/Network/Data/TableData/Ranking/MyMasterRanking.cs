using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
	/// <summary>
	/// The player's own master point result in one season: the points, the place (0 when not
	/// ranked), the master rank reached and whether the season is counted yet.
	/// </summary>
	public class MyMasterRanking
	{
		public int periodNum;
		public DateTime beginTime;
		public DateTime endTime;
		public int score;
		public int rank;
		public bool isCalculated;
		public int _masterRankId;

		/// <summary>
		/// From {period_num, begin_time, end_time, score, rank, is_calculated, master_rank_id}.
		/// </summary>
		public MyMasterRanking(JsonData data)
		{
			periodNum = data.GetValueOrDefault("period_num", 0);
			beginTime = RankingPeriod.ReadTime(data, "begin_time");
			endTime = RankingPeriod.ReadTime(data, "end_time");
			score = data.GetValueOrDefault("score", 0);
			rank = data.GetValueOrDefault("rank", 0);
			isCalculated = data.GetValueOrDefault("is_calculated", false);
			_masterRankId = data.GetValueOrDefault("master_rank_id", 0);
		}
	}
}

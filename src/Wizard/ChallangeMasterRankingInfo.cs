/*
 * Holds one ranking-period entry read from a JSON object: the season name is looked up in master
 * data by ranking_period_id, both times are parsed and localized, and score and rank become
 * CompleteCount and Order.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// 挑戦者マスターランキング情報
	/// </summary>
	public class ChallangeMasterRankingInfo {
		/// <summary>
		/// シーズン名
		/// </summary>
		public string SeasonName { get; private set; }
		/// <summary>
		/// 開始時間
		/// </summary>
		public string BeginTime { get; private set; }
		/// <summary>
		/// 終了時間
		/// </summary>
		public string EndTime { get; private set; }
		/// <summary>
		/// 達成数
		/// </summary>
		public int CompleteCount { get; private set; }
		/// <summary>
		/// 順位
		/// </summary>
		public int Order { get; private set; }

		public ChallangeMasterRankingInfo(LitJson.JsonData json) {
			SeasonName = Data.Master.GetMasterRankingSeasonText(json["ranking_period_id"].ToInt());
			// DateTime.Parse throws on a begin_time or end_time that is not a valid date, so one
			// bad entry fails the whole constructor.
			BeginTime   = ConvertTime.ToLocal(DateTime.Parse(json["begin_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG).ToString();
			EndTime     = ConvertTime.ToLocal(DateTime.Parse(json["end_time"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG).ToString();
			CompleteCount = json["score"].ToInt();
			Order		  = json["rank"].ToInt();
		}
	}
}

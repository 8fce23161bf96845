using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
	/// <summary>
	/// One season of a ranking: its id, when it ran, whether results were kept, and the kind of
	/// ranking detail it counts (which picks the header and unit texts).
	/// </summary>
	public class RankingPeriod
	{
		public int id;
		public DateTime beginTime;
		public DateTime endTime;
		public bool hasHistory;
		public int _detailType;

		/// <summary>
		/// 1 when the season follows the 4.6.0 ranking rules (its header text differs), else 0.
		/// </summary>
		public int IsAfter460;

		public RankingPeriod()
		{
		}

		/// <summary>
		/// From {id, begin_time, end_time, has_history, ranking_detail_type, is_after_460}.
		/// </summary>
		public RankingPeriod(JsonData data)
		{
			id = data.GetValueOrDefault("id", 0);
			beginTime = ReadTime(data, "begin_time");
			endTime = ReadTime(data, "end_time");
			hasHistory = data.GetValueOrDefault("has_history", false);
			_detailType = data.GetValueOrDefault("ranking_detail_type", 0);
			IsAfter460 = data.GetValueOrDefault("is_after_460", 0);
		}

		internal static DateTime ReadTime(JsonData data, string key)
		{
			string text = data.GetValueOrDefault(key, string.Empty);
			DateTime time;
			return DateTime.TryParse(text, out time) ? time : DateTime.MinValue;
		}

		/// <summary>
		/// Whether both name the same span of time (seasons of two modes may share one).
		/// </summary>
		public bool IsSamePeriod(RankingPeriod other)
		{
			return other != null && beginTime == other.beginTime && endTime == other.endTime;
		}
	}
}

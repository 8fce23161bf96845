using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The Crossover format's season as the server sends it: the periods of its rank matches,
	/// free matches, practice and gatherings, and its own rank table. A period the answers never
	/// named is closed.
	/// </summary>
	public class CrossoverData
	{
		private class Period
		{
			public double Begin;
			public double End;

			public bool IsWithin(double now)
			{
				return Begin <= now && now < End;
			}
		}

		private readonly Dictionary<string, Period> _periods = new Dictionary<string, Period>();
		private List<RankInfo> _rankInfoList = new List<RankInfo>();

		//! The card sets the format is played with (card_set_id_list).
		public List<int> CardSetIdList { get; private set; } = new List<int>();

		public bool IsWithinRankMatchPeriod { get { return IsWithin("rank_match_schedule"); } }
		public bool IsWithinFreeMatchPeriod { get { return IsWithin("free_match_schedule"); } }
		public bool IsWithinPracticePeriod { get { return IsWithin("practice_schedule"); } }
		public bool IsWithinGatheringPeriod { get { return IsWithin("gathering_schedule"); } }

		public bool IsWithinAnyPeriod
		{
			get { return IsWithinRankMatchPeriod || IsWithinFreeMatchPeriod || IsWithinPracticePeriod || IsWithinGatheringPeriod; }
		}

		/// <summary>
		/// Takes the schedules ({begin_time, end_time} under each *_schedule key) and the rank
		/// table (rank_info_list) of a crossover answer; what the answer lacks is kept.
		/// </summary>
		public void ParseRankData(JsonData data)
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			foreach (string key in new[] { "rank_match_schedule", "free_match_schedule", "practice_schedule", "gathering_schedule" })
			{
				JsonData schedule;
				if (data.TryGetValue(key, out schedule) && schedule != null && schedule.IsObject)
				{
					_periods[key] = new Period
					{
						Begin = ToUnixTime(schedule.GetValueOrDefault("begin_time", string.Empty)),
						End = ToUnixTime(schedule.GetValueOrDefault("end_time", string.Empty)),
					};
				}
			}
			JsonData cardSets;
			if (data.TryGetValue("card_set_id_list", out cardSets) && cardSets != null && cardSets.IsArray)
			{
				CardSetIdList = new List<int>();
				for (int i = 0; i < cardSets.Count; i++)
				{
					CardSetIdList.Add(cardSets[i].ToInt());
				}
			}
			JsonData ranks;
			if (data.TryGetValue("rank_info_list", out ranks) && ranks != null && ranks.IsArray)
			{
				_rankInfoList = new List<RankInfo>();
				for (int i = 0; i < ranks.Count; i++)
				{
					_rankInfoList.Add(new RankInfo(ranks[i]));
				}
			}
		}

		//! The crossover ranks, lowest first (their ids differ from the usual ranks).
		public List<RankInfo> GetRankInfoRawList()
		{
			return _rankInfoList;
		}

		public bool IsMaxRank(int rank)
		{
			return _rankInfoList.Count > 0 && rank >= _rankInfoList[_rankInfoList.Count - 1].RankId;
		}

		private bool IsWithin(string key)
		{
			Period period;
			return _periods.TryGetValue(key, out period) && period.IsWithin(BaseTask.ServerTime);
		}

		private static double ToUnixTime(string text)
		{
			DateTime time;
			return DateTime.TryParse(text, out time) ? ConvertTime.DateTimeToUnixTime(time) : 0;
		}
	}
}

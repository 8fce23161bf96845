/*
 * Builds six season lists from one answer object, each read under its own key by Read. A kind
 * whose key is absent, null or not an array gets an empty list, never null, so callers can iterate
 * every list. The parameterless constructor leaves all six lists empty as well.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
	/// <summary>
	/// The seasons each ranking can show, newest first, as ranking/get_viewable_ranking_period_list
	/// answers them.
	/// </summary>
	public class RankingPeriodList
	{
		public List<RankingPeriod> Master = new List<RankingPeriod>();
		public List<RankingPeriod> CrossoverMasterPoint = new List<RankingPeriod>();
		public List<RankingPeriod> RankMatchClass = new List<RankingPeriod>();
		public List<RankingPeriod> CrossoverClassWin = new List<RankingPeriod>();
		public List<RankingPeriod> TwoPick = new List<RankingPeriod>();
		public List<RankingPeriod> Sealed = new List<RankingPeriod>();

		public RankingPeriodList()
		{
		}

		public RankingPeriodList(JsonData data)
		{
			Master = Read(data, "master");
			CrossoverMasterPoint = Read(data, "crossover_master_point");
			RankMatchClass = Read(data, "rank_match_class");
			CrossoverClassWin = Read(data, "crossover_class_win");
			TwoPick = Read(data, "two_pick");
			Sealed = Read(data, "sealed");
		}

		/// <summary>
		/// Entries keep the order of the answer's array, one RankingPeriod per element.
		/// </summary>
		private static List<RankingPeriod> Read(JsonData data, string key)
		{
			List<RankingPeriod> list = new List<RankingPeriod>();
			JsonData periodsData;
			// A null or non-object answer also takes this path, so every list comes back empty
			// instead of throwing.
			if (data == null || !data.IsObject || !data.TryGetValue(key, out periodsData) || periodsData == null || !periodsData.IsArray)
			{
				return list;
			}
			for (int i = 0; i < periodsData.Count; i++)
			{
				list.Add(new RankingPeriod(periodsData[i]));
			}
			return list;
		}
	}
}

using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
	/// <summary>
	/// One line of a ranking: the place, the player as others see them and the score counted.
	/// </summary>
	public class RankingUser
	{
		public int rankingRank;
		public long viewerId;
		public string name;
		public int score;
		public int emblemId;
		public int degreeId;
		public string countryCode;
		public int rank;

		/// <summary>
		/// From {ranking_rank, viewer_id, name, score, emblem_id, degree_id, country_code, rank}.
		/// </summary>
		public RankingUser(JsonData data)
		{
			rankingRank = data.GetValueOrDefault("ranking_rank", 0);
			viewerId = data.GetValueOrDefault("viewer_id", 0L);
			name = data.GetValueOrDefault("name", string.Empty);
			score = data.GetValueOrDefault("score", 0);
			emblemId = data.GetValueOrDefault("emblem_id", 0);
			degreeId = data.GetValueOrDefault("degree_id", 0);
			countryCode = data.GetValueOrDefault("country_code", string.Empty);
			rank = data.GetValueOrDefault("rank", 0);
		}
	}

	/// <summary>
	/// A ranking as shown: its lines in order of place.
	/// </summary>
	public class Ranking
	{
		public List<RankingUser> rankingUserList = new List<RankingUser>();

		public Ranking()
		{
		}

		/// <summary>
		/// From {ranking_list: [...]}; the lines are kept sorted by place.
		/// </summary>
		public Ranking(JsonData data)
		{
			JsonData list;
			if (data == null || !data.IsObject || !data.TryGetValue("ranking_list", out list) || list == null || !list.IsArray)
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				rankingUserList.Add(new RankingUser(list[i]));
			}
			rankingUserList.Sort((a, b) => a.rankingRank.CompareTo(b.rankingRank));
		}
	}
}

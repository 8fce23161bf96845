// Stand-in for the game's server, rankings part: one season, the current one (this month, the master point period), whose master point and class win rankings rank the server's own users by their online battles recorded in it.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		//! The most places a ranking answers (the client shows as many).
		public const int RANKING_MAX = 120;

		private void RegisterRankings()
		{
			handlers["ranking/get_viewable_ranking_period_list"] = c => RankingPeriods();
			handlers["ranking/master_point_rotation_info"] = c => Ranking(c, 1, 0);
			handlers["ranking/master_point_unlimited_info"] = c => Ranking(c, API_FORMAT_UNLIMITED, 0);
			handlers["ranking/rank_match_class_win_rotation_info"] = c => Ranking(c, 1, Int(c.Body, "class_id"));
			handlers["ranking/rank_match_class_win_unlimited_info"] = c => Ranking(c, API_FORMAT_UNLIMITED, Int(c.Body, "class_id"));
		}

		/// <summary>
		/// The current season {id (yyyyMM), begin_time, end_time, has_history (no results kept yet)}.
		/// </summary>
		private static JsonObject CurrentSeason()
		{
			JsonObject season = MasterPeriod();
			season["id"] = int.Parse(Str(season, "begin_time").Substring(0, 7).Replace("-", ""));
			season["has_history"] = false;
			season["ranking_detail_type"] = 0;
			return season;
		}

		/// <summary>
		/// The seasons each ranking shows: the current one for the master point and class win
		/// rankings; the challenge rankings (two-pick, sealed) and crossover hold none.
		/// </summary>
		private static JsonObject RankingPeriods()
		{
			JsonObject data = new JsonObject();
			foreach (string key in new[] { "master", "crossover_master_point", "rank_match_class", "crossover_class_win", "two_pick", "sealed" })
			{
				data[key] = key == "master" || key == "rank_match_class" ? new JsonArray(CurrentSeason()) : new JsonArray();
			}
			return data;
		}

		/// <summary>
		/// A ranking {period_id[, class_id]}: the users with online battles of the format (of the
		/// class, for a class ranking) recorded in the season, by their wins (the stand-in gives no
		/// master points: a win counts one), most first; equal wins share a place. Another season
		/// holds nobody.
		/// </summary>
		private JsonObject Ranking(Call c, int format, int classId)
		{
			JsonObject season = CurrentSeason();
			string begin = Str(season, "begin_time"), end = Str(season, "end_time");
			JsonArray list = new JsonArray();
			if (Int(c.Body, "period_id") != Int(season, "id"))
			{
				return new JsonObject { ["ranking_list"] = list };
			}
			var results = users.Values.Where(u => u.MovedTo == 0)
				.Select(u => (User: u, Battles: u.Battles.Where(b => Int(b, "deck_format") == format && (classId == 0 || Int(b, "class_id") == classId)
					&& string.CompareOrdinal(Str(b, "battle_start_time"), begin) >= 0 && string.CompareOrdinal(Str(b, "battle_start_time"), end) < 0).ToList()))
				.Where(r => r.Battles.Count > 0)
				.Select(r => (r.User, Wins: r.Battles.Count(b => Str(b, "is_win") == "1")))
				.OrderByDescending(r => r.Wins).ThenBy(r => r.User.ViewerId).Take(RANKING_MAX).ToList();
			int place = 0;
			for (int i = 0; i < results.Count; i++)
			{
				if (i == 0 || results[i].Wins != results[i - 1].Wins)
				{
					place = i + 1;
				}
				JsonObject line = UserInfo(results[i].User);
				line["ranking_rank"] = place;
				line["score"] = results[i].Wins;
				list.Add(line);
			}
			return new JsonObject { ["ranking_list"] = list };
		}
	}
}

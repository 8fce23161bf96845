// Stand-in for the game's server, a gathering tournament in double elimination (the create's tournament_format 2): its
// winners' and losers' brackets, a winners' bracket loser's seat in the losers' bracket, the grand final and, where the
// rule has a reset (is_reset 1), the reset match when the losers' bracket's side wins the grand final.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// GatheringRule.eTournamentType.DOUBLE_ELIMINATION; tournament_info's brackets ("1" winners, "2" losers) and a reset match's side_type.
		public const int TOURNAMENT_DOUBLE = 2;
		public const int SIDE_WINNERS = 1;
		public const int SIDE_LOSERS = 2;
		public const int SIDE_TYPE_RESET = 3;

		/// <summary>
		/// A match of a double-elimination tournament: its bracket (Side) and round there, the match its loser goes on
		/// to (LoserParent, in seat LoserSuffix; 0 where a loss ends the member's tournament), which seats are known
		/// (an empty one too) and whether it is decided (with no winner when both seats are empty).
		/// </summary>
		public class DoubleMatch : GatheringMatch
		{
			public int Side;
			public int LoserParent;
			public int LoserSuffix;
			public bool Known1;
			public bool Known2;
			public bool Decided;
			public bool IsReset;
		}

		private void RegisterDoubleElimination()
		{
			Func<Call, JsonNode> info = handlers["gathering/tournament_info"];
			handlers["gathering/tournament_info"] = c =>
			{
				JsonObject data = info(c) as JsonObject;
				Gathering g = GatheringOf(c.User.ViewerId);
				return data != null && data["1"] is JsonObject rounds && g != null && IsDoubleElimination(g) ? DoubleBrackets(g, rounds) : data;
			};
		}

		private static bool IsDoubleElimination(Gathering g)
		{
			return Int(g.Rule, "gathering_type") == GATHERING_TOURNAMENT && Int(g.Rule, "tournament_format") == TOURNAMENT_DOUBLE;
		}

		/// <summary>
		/// The double-elimination matches for a bracket of size seats (a power of two): the winners' rounds, the
		/// grand final (the winners' final's winner in its first seat, the losers' final's in its second), and the
		/// losers' rounds: the first round's losers paired, then each round the losers' bracket's winners meet the
		/// next winners' round's losers, paired again between those. The members in join order take the first
		/// round's seats as in single elimination.
		/// </summary>
		private List<GatheringMatch> DoubleBracket(Gathering g, int size)
		{
			List<GatheringMatch> bracket = new List<GatheringMatch>();
			int id = 1;
			List<List<DoubleMatch>> winners = new List<List<DoubleMatch>>();
			List<List<DoubleMatch>> losers = new List<List<DoubleMatch>>();
			Func<int, int, int, List<DoubleMatch>> round = (side, number, count) =>
			{
				List<DoubleMatch> list = Enumerable.Range(0, count).Select(i => new DoubleMatch { Id = id++, Side = side, Round = number }).ToList();
				bracket.AddRange(list);
				return list;
			};
			for (int count = size / 2, r = 1; count >= 1; count /= 2, r++)
			{
				winners.Add(round(SIDE_WINNERS, r, count));
			}
			// The winners' round each losers' round takes its second seats from (0: none, the first round pairs them).
			List<int> dropFrom = new List<int>();
			for (int w = 1; w < winners.Count; w++)
			{
				losers.Add(round(SIDE_LOSERS, losers.Count + 1, w == 1 ? size / 4 : losers[losers.Count - 1].Count / 2));
				dropFrom.Add(0);
				losers.Add(round(SIDE_LOSERS, losers.Count + 1, winners[w].Count));
				dropFrom.Add(w);
			}
			// The grand final last, before a reset match (the tournament battles until the last match has a winner).
			DoubleMatch final = round(SIDE_WINNERS, winners.Count + 1, 1)[0];
			for (int w = 0; w < winners.Count; w++)
			{
				for (int i = 0; i < winners[w].Count; i++)
				{
					DoubleMatch m = winners[w][i];
					Link(m, w + 1 < winners.Count ? winners[w + 1][i / 2] : final, w + 1 < winners.Count ? i % 2 + 1 : 1);
					// A first-round loser's seat in the losers' first round (paired); a later round's opposite a losers' round's winner.
					int drop = dropFrom.IndexOf(w);
					if (w == 0 && losers.Count > 0)
					{
						m.LoserParent = losers[0][i / 2].Id;
						m.LoserSuffix = i % 2 + 1;
					}
					else if (drop >= 0)
					{
						m.LoserParent = losers[drop][i].Id;
						m.LoserSuffix = 2;
					}
					else
					{
						// Two members only: the final's loser meets its winner again in the grand final.
						m.LoserParent = final.Id;
						m.LoserSuffix = 2;
					}
				}
			}
			for (int l = 0; l < losers.Count; l++)
			{
				for (int i = 0; i < losers[l].Count; i++)
				{
					bool pairs = l + 1 < losers.Count && dropFrom[l + 1] == 0;
					Link(losers[l][i], l + 1 < losers.Count ? losers[l + 1][pairs ? i / 2 : i] : final, l + 1 < losers.Count ? (pairs ? i % 2 + 1 : 1) : 2);
				}
			}
			gatheringBrackets[g.Id] = bracket;
			for (int i = 0; i < size / 2; i++)
			{
				DoubleMatch m = winners[0][i];
				m.Viewer1 = g.Members[i];
				m.Viewer2 = i + size / 2 < g.Members.Count ? g.Members[i + size / 2] : 0;
				m.Known1 = m.Known2 = true;
			}
			foreach (DoubleMatch m in winners[0])
			{
				MatchReady(g, m);
			}
			return bracket;
		}

		private static void Link(DoubleMatch m, DoubleMatch parent, int suffix)
		{
			m.Parent = parent.Id;
			m.Suffix = suffix;
		}

		/// <summary>
		/// A double-elimination match is decided: its winner takes its seat in the next match, its loser its seat in
		/// the losers' bracket (none after a losers' bracket match); a match whose seats are then both known is
		/// played. The grand final won by its second seat (the losers' bracket's side) is played again, where the
		/// rule has a reset, in a reset match of the same two.
		/// </summary>
		private void DoubleMatchWon(Gathering g, DoubleMatch m, int winner)
		{
			List<GatheringMatch> bracket = gatheringBrackets[g.Id];
			if (m.Parent == 0 && !m.IsReset && Int(g.Rule, "is_reset") == 1 && winner != 0 && winner == m.Viewer2 && m.Viewer1 != 0)
			{
				DoubleMatch reset = new DoubleMatch { Id = bracket.Max(x => x.Id) + 1, Side = SIDE_WINNERS, Round = m.Round + 1, IsReset = true,
					Viewer1 = m.Viewer1, Viewer2 = m.Viewer2, Known1 = true, Known2 = true };
				bracket.Add(reset);
				m.Decided = true;
				m.Winner = winner;
				MatchReady(g, reset);
				return;
			}
			m.Decided = true;
			m.Winner = winner;
			int loser = winner == 0 ? 0 : winner == m.Viewer1 ? m.Viewer2 : m.Viewer1;
			TakeSeat(g, bracket.FirstOrDefault(p => p.Id == m.Parent) as DoubleMatch, m.Suffix, winner);
			TakeSeat(g, bracket.FirstOrDefault(p => p.Id == m.LoserParent) as DoubleMatch, m.LoserSuffix, loser);
		}

		private void TakeSeat(Gathering g, DoubleMatch m, int suffix, int viewerId)
		{
			if (m == null)
			{
				return;
			}
			if (suffix == 1)
			{
				m.Viewer1 = viewerId;
				m.Known1 = true;
			}
			else
			{
				m.Viewer2 = viewerId;
				m.Known2 = true;
			}
			if (m.Known1 && m.Known2)
			{
				MatchReady(g, m);
			}
		}

		/// <summary>
		/// tournament_info for a double elimination: the single answer's matches put in the winners' ("1": its
		/// rounds, the grand final and a reset match, side_type 3) and losers' ("2") brackets, each numbering its
		/// rounds from "1"; a decided match finished; the grand final shows that its second seat needs one more
		/// win where the rule has a reset.
		/// </summary>
		private JsonObject DoubleBrackets(Gathering g, JsonObject rounds)
		{
			Dictionary<int, JsonObject> byId = rounds.SelectMany(r => (JsonArray)r.Value).Cast<JsonObject>().ToDictionary(o => Int(o, "matching_id"));
			JsonObject sides = new JsonObject();
			foreach (DoubleMatch m in Bracket(g).OfType<DoubleMatch>())
			{
				JsonObject match;
				if (!byId.TryGetValue(m.Id, out match))
				{
					continue;
				}
				rounds = sides[m.Side.ToString()] as JsonObject;
				if (rounds == null)
				{
					sides[m.Side.ToString()] = rounds = new JsonObject();
				}
				if (rounds[m.Round.ToString()] == null)
				{
					rounds[m.Round.ToString()] = new JsonArray();
				}
				match.Parent.AsArray().Remove(match);
				match["status"] = m.Decided ? MATCH_FINISHED : MATCH_OPEN;
				match["side_type"] = m.IsReset ? SIDE_TYPE_RESET : 1;
				if (m.Side == SIDE_WINNERS && m.Parent == 0 && !m.IsReset && Int(g.Rule, "is_reset") == 1)
				{
					match["is_show_one_more_win"] = 1;
				}
				((JsonArray)rounds[m.Round.ToString()]).Add(match);
			}
			return sides;
		}
	}
}

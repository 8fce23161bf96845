// Stand-in for the game's server, modes part: the two-pick draft APIs (arena_two_pick/*, a run per user kept in memory, its battles' results; the rooms' two-pick drafts apart), practice puzzles (the shipped puzzle master, start/finish), ranking seasons (none held).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Two-pick run of one user: entry offers three classes, class_choose starts the deck and the
	/// first two candidate pairs, each card_choose adds the picked pair until the deck holds 30.
	/// Cards come from the card master that the client ships (neutral and the class's own). Room
	/// two-pick battles draft the same way, apart from the arena's run.
	/// </summary>
	public static class ModesApis
	{
		public const int DECK_CARD_NUM = 30;
		public const int MAX_BATTLE_COUNT = 5;


		private class Run
		{
			public int EntryId;
			public int[] CandidateClassIds;
			public int SelectedClassId;
			public List<int> CardIds = new List<int>();
			public int Turn;
			public bool IsRetire;
			public List<bool> Results = new List<bool>();
		}

		// Keyed by the server's own user object, so that servers side by side keep apart.
		private static readonly ConditionalWeakTable<Server.User, Run> runs = new ConditionalWeakTable<Server.User, Run>();
		//! The drafts for room two-pick battles (open_room_two_pick*), apart from the arena's runs.
		private static readonly ConditionalWeakTable<Server.User, Run> roomRuns = new ConditionalWeakTable<Server.User, Run>();

		private static ConditionalWeakTable<Server.User, Run> Table(Server.Call c)
		{
			return c.Path.StartsWith("open_room_two_pick") ? roomRuns : runs;
		}
		private static int nextEntryId;

		/// <summary>
		/// Adds the arena APIs to the server's table (called from Server's constructor).
		/// </summary>
		public static void Register(Dictionary<string, Func<Server.Call, JsonNode>> handlers)
		{
			handlers["arena_two_pick/top"] = Top;
			handlers["arena_two_pick/entry"] = Entry;
			handlers["arena_two_pick/class_choose"] = ClassChoose;
			handlers["arena_two_pick/card_choose"] = CardChoose;
			handlers["arena_two_pick/retire"] = c => End(c, true);
			handlers["arena_two_pick/finish"] = c => End(c, false);
			foreach (string room in new[] { "open_room_two_pick_battle", "open_room_two_pick_multiple_battle", "open_room_two_pick_backdraft_battle",
				"open_room_two_pick_cube_battle", "open_room_two_pick_cube_multiple_battle", "open_room_two_pick_cube_backdraft_battle",
				"open_room_two_pick_chaos_battle", "open_room_two_pick_chaos_multiple_battle", "open_room_two_pick_chaos_backdraft_battle" })
			{
				handlers[room + "/begin_create_deck"] = Entry;
				handlers[room + "/select_class"] = ClassChoose;
				handlers[room + "/select_card_set"] = CardChoose;
				handlers[room + "/reset_deck"] = c => { roomRuns.Remove(c.User); return new JsonObject(); };
			}
			foreach (string battle in new[] { "arena_two_pick_battle", "arena_two_pick_chaos_battle", "arena_two_pick_cube_battle" })
			{
				handlers[battle + "/finish"] = BattleFinish;
			}
			handlers["basic_puzzle/start"] = PuzzleStart;
			handlers["basic_puzzle/finish"] = PuzzleFinish;
			handlers["ranking/get_viewable_ranking_period_list"] = RankingPeriods;
			// No seasons, so no grand master periods or master point histories either.
			handlers["profile/get_grand_master_data"] = c => new JsonObject();
			handlers["crossover/get_grand_master_data"] = c => new JsonObject();
			handlers["ranking/my_master_point_histories"] = c => new JsonObject { ["periods"] = new JsonObject() };
			handlers["crossover/my_master_point_histories"] = c => new JsonObject { ["periods"] = new JsonObject() };
			handlers["practice/start"] = c => new JsonObject();
			handlers["arena/get_challenge_ranking_history"] = c => new JsonObject { ["two_pick"] = new JsonArray(), ["sealed"] = new JsonArray() };
			handlers["basic_puzzle/info"] = c => new JsonArray(PuzzleGroup(c));
			handlers["basic_puzzle/open_puzzle_dialog"] = c =>
			{
				JsonObject group = PuzzleGroup(c);
				group["is_display_badge"] = false;
				return group;
			};
			handlers["basic_puzzle/mission"] = c => new JsonArray();
		}

		public const int PUZZLE_GROUP_ID = 1;
		public const string PUZZLE_MASTER_PATH = "src/Resources/Master/puzzle_quest_master.txt";

		//! The puzzle ids of the puzzle master that the client ships.
		private static readonly int[] PuzzleIds = Server.ShippedTable(PUZZLE_MASTER_PATH).Select(cols => int.TryParse(cols[0], out int id) ? id : 0).Where(id => id > 0).ToArray();

		/// <summary>
		/// All the master's puzzles as one group, each with whether the user cleared it.
		/// </summary>
		private static JsonObject PuzzleGroup(Server.Call c)
		{
			PuzzleState state = puzzles.GetOrCreateValue(c.User);
			return new JsonObject
			{
				["puzzle_master_id"] = PUZZLE_GROUP_ID,
				["is_mission_target"] = false,
				["basic_title_text_id"] = "",
				["puzzle_data"] = new JsonArray(PuzzleIds.Select(id => (JsonNode)new JsonObject { ["puzzle_id"] = id, ["is_clear"] = state.Cleared.Contains(id) }).ToArray()),
			};
		}

		private class PuzzleState
		{
			public int Started;
			public HashSet<int> Cleared = new HashSet<int>();
		}

		private static readonly ConditionalWeakTable<Server.User, PuzzleState> puzzles = new ConditionalWeakTable<Server.User, PuzzleState>();

		/// <summary>
		/// basic_puzzle/start {puzzle_id}: the puzzle the next finish reports on.
		/// </summary>
		private static JsonObject PuzzleStart(Server.Call c)
		{
			int puzzleId = Int(c.Body, "puzzle_id");
			if (puzzleId <= 0)
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			puzzles.GetOrCreateValue(c.User).Started = puzzleId;
			return new JsonObject();
		}

		/// <summary>
		/// basic_puzzle/finish {puzzle_id, retry_count, is_win}: a win marks the puzzle cleared.
		/// Puzzles give no class experience, missions or rewards here.
		/// </summary>
		private static JsonObject PuzzleFinish(Server.Call c)
		{
			PuzzleState state = puzzles.GetOrCreateValue(c.User);
			int puzzleId = Int(c.Body, "puzzle_id");
			if (puzzleId <= 0 || puzzleId != state.Started)
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			state.Started = 0;
			if (Int(c.Body, "is_win") != 0)
			{
				state.Cleared.Add(puzzleId);
			}
			return new JsonObject
			{
				["puzzle_id"] = puzzleId,
				["is_clear"] = state.Cleared.Contains(puzzleId),
				["get_class_experience"] = 0,
				["class_experience"] = 0,
				["class_level"] = 0,
				["achieved_info"] = new JsonObject(),
				["reward_list"] = new JsonArray(),
			};
		}

		/// <summary>
		/// The stand-in holds no ranking seasons: every list is empty.
		/// </summary>
		private static JsonObject RankingPeriods(Server.Call c)
		{
			JsonObject data = new JsonObject();
			foreach (string key in new[] { "master", "crossover_master_point", "rank_match_class", "crossover_class_win", "two_pick", "sealed" })
			{
				data[key] = new JsonArray();
			}
			return data;
		}

		private static int Int(JsonObject body, string key)
		{
			JsonNode node;
			if (body == null || !body.TryGetPropertyValue(key, out node) || !(node is JsonValue v))
			{
				return 0;
			}
			if (v.TryGetValue(out int i)) return i;
			if (v.TryGetValue(out long l)) return (int)l;
			if (v.TryGetValue(out bool b)) return b ? 1 : 0;
			if (v.TryGetValue(out string s) && int.TryParse(s, out i)) return i;
			return 0;
		}

		/// <summary>
		/// The home answer's two-pick entry: whether the user is in a run (entries cost nothing
		/// here).
		/// </summary>
		public static JsonObject TwoPickHome(Server.User u)
		{
			Run run;
			return new JsonObject { ["is_join"] = runs.TryGetValue(u, out run), ["crystal_cost"] = 0, ["rupy_cost"] = 0, ["ticket_cost"] = 0 };
		}

		private static Run Current(Server.Call c)
		{
			Run run;
			Table(c).TryGetValue(c.User, out run);
			return run;
		}

		private static JsonObject Top(Server.Call c)
		{
			Run run = Current(c);
			return run == null ? new JsonObject() : State(run);
		}

		private static JsonObject Entry(Server.Call c)
		{
			Run run = new Run { EntryId = Interlocked.Increment(ref nextEntryId) };
			int first = (run.EntryId - 1) % 8;
			run.CandidateClassIds = new[] { first % 8 + 1, (first + 1) % 8 + 1, (first + 2) % 8 + 1 };
			Table(c).AddOrUpdate(c.User, run);
			JsonObject data = State(run);
			data["reward_list"] = new JsonArray();
			return data;
		}

		private static JsonObject ClassChoose(Server.Call c)
		{
			Run run = Current(c);
			int classId = Int(c.Body, "class_id");
			if (run == null || run.SelectedClassId != 0 || !run.CandidateClassIds.Contains(classId))
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			run.SelectedClassId = classId;
			run.Turn = 1;
			return Picks(run);
		}

		private static JsonObject CardChoose(Server.Call c)
		{
			Run run = Current(c);
			int selectedId = Int(c.Body, "selected_id");
			if (run == null || run.SelectedClassId == 0 || run.CardIds.Count >= DECK_CARD_NUM
				|| (selectedId != CandidateId(run.Turn, 0) && selectedId != CandidateId(run.Turn, 1)))
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			run.CardIds.AddRange(Pair(run, run.Turn, selectedId % 10));
			run.Turn++;
			return Picks(run);
		}

		private static JsonObject End(Server.Call c, bool retire)
		{
			Run run = Current(c);
			if (run == null)
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			run.IsRetire = retire;
			Table(c).Remove(c.User);
			return new JsonObject { ["rewards"] = new JsonArray(), ["reward_list"] = new JsonArray() };
		}

		/// <summary>
		/// A battle of the run ends {battle_result (1 won)}: the run keeps the result, up to its
		/// battle count. No rewards, so the answer holds no data.
		/// </summary>
		private static JsonObject BattleFinish(Server.Call c)
		{
			Run run = Current(c);
			if (run == null || run.CardIds.Count < DECK_CARD_NUM || run.Results.Count >= MAX_BATTLE_COUNT)
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			run.Results.Add(Int(c.Body, "battle_result") == 1);
			return new JsonObject();
		}

		private static int CandidateId(int turn, int side)
		{
			return turn * 10 + side;
		}

		/// <summary>
		/// The two cards of a side at a turn, walking the pool so the sides differ.
		/// </summary>
		private static int[] Pair(Run run, int turn, int side)
		{
			List<int> pool = Server.CardPool.Where(p => p.Clan == 0 || p.Clan == run.SelectedClassId).Select(p => p.Id).ToList();
			int at = (turn - 1) * 4 + side * 2;
			return new[] { pool[at % pool.Count], pool[(at + 1) % pool.Count] };
		}

		private static JsonObject Picks(Run run)
		{
			JsonObject data = State(run);
			data["candidate_card_list"] = Candidates(run);
			return data;
		}

		private static JsonArray Candidates(Run run)
		{
			JsonArray list = new JsonArray();
			if (run.SelectedClassId == 0 || run.CardIds.Count >= DECK_CARD_NUM)
			{
				return list;
			}
			for (int side = 0; side < 2; side++)
			{
				int[] pair = Pair(run, run.Turn, side);
				list.Add(new JsonObject { ["id"] = CandidateId(run.Turn, side), ["turn"] = run.Turn, ["card_id_1"] = pair[0], ["card_id_2"] = pair[1] });
			}
			return list;
		}

		private static JsonObject State(Run run)
		{
			JsonObject classInfo = new JsonObject { ["selected_class_id"] = run.SelectedClassId };
			for (int i = 0; i < run.CandidateClassIds.Length; i++)
			{
				classInfo["class_id_" + (i + 1)] = run.CandidateClassIds[i];
			}
			JsonObject data = new JsonObject
			{
				["candidate_class_ids"] = new JsonArray(run.CandidateClassIds.Select(id => (JsonNode)id).ToArray()),
				["entry_info"] = new JsonObject { ["max_battle_count"] = MAX_BATTLE_COUNT, ["is_retire"] = run.IsRetire },
				["class_info"] = classInfo,
				["battle_result"] = new JsonObject
				{
					["result_list"] = new JsonArray(run.Results.Select(r => (JsonNode)(r ? 1 : 0)).ToArray()),
					["win_count"] = run.Results.Count(r => r),
				},
			};
			if (run.SelectedClassId != 0)
			{
				data["deck_info"] = new JsonObject
				{
					["entry_id"] = run.EntryId,
					["class_id"] = run.SelectedClassId,
					["skin_id"] = run.SelectedClassId,
					["card_ids"] = new JsonArray(run.CardIds.Select(id => (JsonNode)id).ToArray()),
					["is_select_completed"] = run.CardIds.Count >= DECK_CARD_NUM,
				};
				data["candidate_card_list"] = Candidates(run);
			}
			return data;
		}
	}
}

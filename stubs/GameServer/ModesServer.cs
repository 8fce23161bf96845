// Stand-in for the game's server, modes part: the two-pick draft APIs (arena_two_pick/*, a run per user kept in memory, its battles' results; the rooms' two-pick drafts apart), practice puzzles (the shipped puzzle master, start/finish), the quests open (quest/info), quest stages and the boss rush (quest/*, bossrush/*: a run per user).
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


		public class Run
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
			// No master points (RankingApis), so no grand master periods or master point histories either.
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
			QuestApis.Register(handlers);
			SealedApis.Register(handlers);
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
		/// The home answer's two-pick entry: whether the user is in a run, and the entry's fees.
		/// </summary>
		public static JsonObject TwoPickHome(Server.User u)
		{
			Run run;
			return Server.ArenaFees(new JsonObject { ["is_join"] = runs.TryGetValue(u, out run) });
		}

		/// <summary>The user's arena draft (or its two-pick room's draft) as a deck (class, two-pick sleeve, cards) for the battle it matched into; null without one.</summary>
		public static JsonObject TwoPickDeck(Server.User u, bool room = false)
		{
			Run run;
			if (!(room ? roomRuns : runs).TryGetValue(u, out run) || run.SelectedClassId == 0) return null;
			return new JsonObject { ["class_id"] = run.SelectedClassId, ["sleeve_id"] = u.ChallengeConfig["two_pick_sleeve_id"].DeepClone(), ["card_id_array"] = new JsonArray(run.CardIds.Select(id => (JsonNode)id).ToArray()) };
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
			// The arena's entry takes its fee (a room's draft none).
			JsonArray paid = c.Path.StartsWith("open_room") ? new JsonArray() : Server.PayArenaEntry(c);
			if (paid == null)
			{
				return null;
			}
			Run run = new Run { EntryId = Interlocked.Increment(ref nextEntryId) };
			int first = (run.EntryId - 1) % 8;
			run.CandidateClassIds = new[] { first % 8 + 1, (first + 1) % 8 + 1, (first + 2) % 8 + 1 };
			Table(c).AddOrUpdate(c.User, run);
			JsonObject data = State(run);
			data["reward_list"] = paid;
			return data;
		}

		private static JsonObject ClassChoose(Server.Call c)
		{
			JsonObject data = ChooseClass(Current(c), Int(c.Body, "class_id"));
			if (data == null) c.ResultCode = Server.RESULT_BAD_REQUEST;
			return data;
		}

		/// <summary>A new draft offering the classes given (a competition's entry's decks draft so).</summary>
		public static Run NewDraft(int entryId, int[] classIds)
		{
			return new Run { EntryId = entryId, CandidateClassIds = classIds };
		}

		/// <summary>The draft's class picked, its first candidates (null: refused).</summary>
		public static JsonObject ChooseClass(Run run, int classId)
		{
			if (run == null || run.SelectedClassId != 0 || !run.CandidateClassIds.Contains(classId))
			{
				return null;
			}
			run.SelectedClassId = classId;
			run.Turn = 1;
			return Picks(run);
		}

		private static JsonObject CardChoose(Server.Call c)
		{
			JsonObject data = ChooseCard(Current(c), Int(c.Body, "selected_id"));
			if (data == null) c.ResultCode = Server.RESULT_BAD_REQUEST;
			return data;
		}

		/// <summary>The draft's offered pair picked, the next candidates (null: refused).</summary>
		public static JsonObject ChooseCard(Run run, int selectedId)
		{
			if (run == null || run.SelectedClassId == 0 || run.CardIds.Count >= DECK_CARD_NUM
				|| (selectedId != CandidateId(run.Turn, 0) && selectedId != CandidateId(run.Turn, 1)))
			{
				return null;
			}
			run.CardIds.AddRange(Pair(run, run.Turn, selectedId % 10));
			run.Turn++;
			return Picks(run);
		}

		/// <summary>The draft's state (class_info, deck_info, candidate_card_list) as the arena's top gives it.</summary>
		public static JsonObject DraftState(Run run)
		{
			return State(run);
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
		/// A battle of the run ends {battle_result, is_retire}: the run keeps the result, up to its
		/// battle count; the answer gives it, with no rewards.
		/// </summary>
		private static JsonObject BattleFinish(Server.Call c)
		{
			Run run = Current(c);
			if (run == null || run.CardIds.Count < DECK_CARD_NUM || run.Results.Count >= MAX_BATTLE_COUNT)
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			JsonObject data = Server.ArenaBattleFinish(c, out bool won);
			run.Results.Add(won);
			return data;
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

namespace GameServer
{
	public partial class Server
	{
		public partial class User
		{
			//! The boss rush run (from register_deck on), null before.
			public QuestApis.BossRushRun BossRush;
			//! The quest stage whose battle quest/start (or start_hidden_boss_battle: the hidden boss's stage) began last (0: none).
			public int QuestStageStarted;
			//! A boss rush run was won through once: the hidden boss has appeared.
			public bool HiddenBossAppeared;
			//! The boss rush runs won through (their decks and abilities), in order.
			public List<QuestApis.BossRushRun> BossRushCleared = new List<QuestApis.BossRushRun>();
		}

		//! The default decks a quest also offers: the complete (40-card) ones.
		public static JsonArray QuestDefaultDecks()
		{
			return new JsonArray(DefaultDecks().Where(d => ((JsonArray)d["card_id_array"]).Count == 40).Select(d => d.DeepClone()).ToArray());
		}
	}

	/// <summary>
	/// Quest stages (the deck list for a stage, a stage's start, its missions) and the boss rush: register_deck
	/// begins a run with one of the user's decks, set_ability adds an ability picked from the
	/// offered candidates (the shipped card master's cards with a skill) with the life changes the
	/// client sends, base shows the run, start marks the next boss's battle as begun, retire ends the run, receive_reward
	/// gives a run won through its rewards. The bosses
	/// are the first leaders of the shipped class master (the n-th boss's skill is the n-th skill
	/// card's), the hidden boss the one after them, offered once a run was won (clear_deck_info: the
	/// won runs' decks and abilities). No battle is judged here; a lost one ends the run.
	/// </summary>
	public static class QuestApis
	{
		public const int BOSS_COUNT = 3;
		public const int START_LIFE = 20;
		public const int QUEST_STAGE_ID = 3;
		//! The quest AI setting whose deck is none (-1): the boss plays its class's shipped deck.
		public const int BOSS_AI_ID = 2;
		//! What a run won through gives: goods of the kinds that the lobby's reward preview (PurchaseRewardItem) draws.
		private static readonly (int Type, long Id, int Number)[] Rewards = { (Server.GOODS_ITEM, Server.LEGEND_PACK_ID, 1), (Server.GOODS_SLEEVE, Server.SLEEVE_IDS[0], 1) };
		private static readonly string[] Clans = { "FOREST", "ROYAL", "WITCH", "DRAGON", "NECRO", "VAMPIRE", "BISHOP", "NEMESIS" };
		//! The quest stage's missions (quest/info's quest_num), each worth MISSION_POINT; none is judged cleared, as no finish gives missions (clear_num 0).
		private static readonly string[] Missions = { "Win the battle", "Win by turn 10", "Win with 10 life or more" };
		public const int MISSION_POINT = 100;

		public class BossRushRun
		{
			public JsonObject Deck;
			public List<JsonObject> Abilities = new List<JsonObject>();
			public int CurrentLife = START_LIFE;
			public int MaxLife = START_LIFE;
			public int WinCount;
			public int TotalTurn;
			public bool InBattle;
		}

		private static readonly List<string[]> Bosses = Server.ShippedTable("src/Resources/Master/class_chara_master.txt").Where(cols => cols.Length > 2 && int.TryParse(cols[0], out _)).Take(BOSS_COUNT).ToList();
		public static readonly string[] HiddenBoss = Server.ShippedTable("src/Resources/Master/class_chara_master.txt").Where(cols => cols.Length > 2 && int.TryParse(cols[0], out _)).ElementAt(BOSS_COUNT);
		private static readonly List<string[]> SkillCards = Server.ShippedTable(Server.CARD_MASTER_PATH).Where(cols => cols.Length > 10 && int.TryParse(cols[0], out _) && cols[10] != "").ToList();

		public static void Register(Dictionary<string, Func<Server.Call, JsonNode>> handlers)
		{
			// The quest open now: a stage against the second class master's leader, its AI the quest AI setting 1; the boss rush; the hidden boss once it appeared.
			handlers["quest/info"] = c =>
			{
				JsonObject info = new JsonObject
				{
					["quest_list"] = new JsonArray(new JsonObject
					{
						["battle_data"] = new JsonObject { ["quest_stage_id"] = QUEST_STAGE_ID, ["chara_id"] = int.Parse(Bosses[1][0]), ["class_id"] = Array.IndexOf(Clans, Bosses[1][2]) + 1, ["ai_id"] = 1 },
						["name"] = Bosses[1][1], ["difficulty"] = "1", ["quest_num"] = Missions.Length, ["clear_num"] = 0,
					}),
					["boss_rush_info"] = new JsonObject { ["is_unlocked"] = true, ["is_first_challenge"] = c.User.BossRush == null, ["is_deck_registered"] = c.User.BossRush != null },
				};
				if (c.User.HiddenBossAppeared)
				{
					info["hidden_boss_info"] = new JsonObject { ["chara_id"] = int.Parse(HiddenBoss[0]) };
				}
				return info;
			};
			handlers["quest/get_deck_list"] = c => new JsonObject
			{
				["deck_list"] = new JsonArray(c.User.Decks.OrderBy(d => d.Key).Select(d => d.Value.DeepClone()).ToArray()),
				["default_deck_list"] = Server.QuestDefaultDecks(),
				["maintenance_card_list"] = new JsonArray(), ["bonus_deck_format"] = new JsonArray(), ["bonus_class_id"] = new JsonArray(),
			};
			handlers["quest/start"] = c =>
			{
				c.User.QuestStageStarted = Int(c.Body, "quest_stage_id");
				return new JsonObject { ["mission_parameter"] = new JsonObject { ["class_life"] = 0 } };
			};
			// The missions of the stage begun, as its end judges them (QuestMissionInfoTask).
			handlers["quest/mission"] = c => new JsonArray(Missions.Select((text, i) => (JsonNode)new JsonObject
			{
				["mission_id"] = i + 1, ["mission_text"] = text, ["point"] = MISSION_POINT, ["is_clear"] = false,
			}).ToArray());
			handlers["quest/finish"] = c => Finish(c.User.QuestStageStarted == Int(c.Body, "quest_stage_id") && c.User.QuestStageStarted > 0, c, null);
			handlers["bossrush/finish"] = c => Finish(c.User.BossRush != null && c.User.BossRush.InBattle, c, c.User.BossRush);
			handlers["bossrush/register_deck"] = RegisterDeck;
			handlers["bossrush/set_ability"] = SetAbility;
			handlers["bossrush/base"] = c => Lobby(c.User.BossRush);
			handlers["bossrush/lose_finish_challange"] = c => { c.User.BossRush = null; return new JsonObject(); };
			// A run given up in its lobby ends: the next visit registers a new one.
			handlers["bossrush/retire"] = c =>
			{
				if (c.User.BossRush == null || c.User.BossRush.WinCount >= BOSS_COUNT)
				{
					c.ResultCode = Server.RESULT_BAD_REQUEST;
					return null;
				}
				c.User.BossRush = null;
				return new JsonObject();
			};
			handlers["bossrush/receive_reward"] = ReceiveReward;
			handlers["bossrush/clear_deck_info"] = c => new JsonArray(c.User.BossRushCleared.Select((run, i) =>
			{
				JsonObject deck = (JsonObject)run.Deck.DeepClone();
				deck["challenge_count_num"] = i + 1;
				deck["special_ability_list"] = new JsonArray(run.Abilities.Select(a => a.DeepClone()).ToArray());
				return (JsonNode)deck;
			}).ToArray());
			// The hidden boss: the class master's leader after the run's bosses, with the skill card after theirs.
			handlers["bossrush/start_hidden_boss_battle"] = c =>
			{
				string[] cols = HiddenBoss;
				c.User.QuestStageStarted = BOSS_COUNT + 1;
				return new JsonObject
				{
					["hidden_boss_info"] = new JsonObject
					{
						["chara_id"] = int.Parse(cols[0]), ["name"] = cols[1], ["life"] = START_LIFE, ["skill"] = SkillCards[BOSS_COUNT][10], ["skill_desc_text"] = Desc(SkillCards[BOSS_COUNT]),
						["ai_id"] = BOSS_AI_ID, ["quest_stage_id"] = BOSS_COUNT + 1,
					},
				};
			};
			handlers["bossrush/finish_hidden_boss_battle"] = c => Finish(c.User.QuestStageStarted == BOSS_COUNT + 1, c, null);
			handlers["bossrush/start"] = c =>
			{
				BossRushRun run = c.User.BossRush;
				if (run == null || run.WinCount >= BOSS_COUNT)
				{
					c.ResultCode = Server.RESULT_BAD_REQUEST;
					return null;
				}
				run.InBattle = true;
				return new JsonObject { ["mission_parameter"] = new JsonObject { ["class_life"] = 0 } };
			};
		}

		/// <summary>
		/// quest/finish {quest_stage_id, is_win, ...} of the stage begun (finish_hidden_boss_battle: the hidden boss's), or bossrush/finish {current_life,
		/// max_life, is_win, total_turn, ...} of the run's battle begun (a win counts, the life is kept as sent, the turns added to the run's):
		/// no points, experience, missions or rewards are given here.
		/// </summary>
		private static JsonNode Finish(bool started, Server.Call c, BossRushRun run)
		{
			if (!started)
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			JsonObject data = new JsonObject
			{
				["get_class_experience"] = 0, ["class_experience"] = 0, ["class_level"] = 1, ["current_point"] = 0, ["add_point"] = 0,
				["class_bonus_point"] = 0, ["format_bonus_point"] = 0, ["point_reward_list"] = new JsonArray(),
				["clear_mission_list"] = new JsonObject { ["common_mission"] = new JsonArray(), ["character_mission"] = new JsonArray() },
				["achieved_info"] = new JsonObject(), ["reward_list"] = new JsonArray(),
			};
			if (run == null)
			{
				c.User.QuestStageStarted = 0;
				return data;
			}
			run.InBattle = false;
			// A lost battle (a retire too) ends the run, as the client's run result shows it (QuestSpecialResultAnimationAgent).
			run.CurrentLife = Int(c.Body, "is_win") == 1 ? Math.Min(Int(c.Body, "current_life"), run.MaxLife) : 0;
			run.WinCount += Int(c.Body, "is_win");
			data["current_life"] = run.CurrentLife;
			data["max_life"] = run.MaxLife;
			data["total_turns"] = run.TotalTurn += Int(c.Body, "total_turn");
			return data;
		}

		/// <summary>register_deck {deck_no_list "[n]", deck_format}: a new run with that deck (kept or default).</summary>
		private static JsonNode RegisterDeck(Server.Call c)
		{
			JsonArray numbers = JsonNode.Parse(c.Body["deck_no_list"]?.ToString() ?? "[]") as JsonArray;
			JsonObject deck;
			if (numbers == null || numbers.Count != 1 || (deck = Server.DeckOf(c.User, (int)numbers[0])) == null)
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			deck = (JsonObject)deck.DeepClone();
			deck["deck_format"] = Int(c.Body, "deck_format");
			c.User.BossRush = new BossRushRun { Deck = deck };
			return new JsonObject();
		}

		/// <summary>set_ability {ability_id, is_foil, max_life_change, life_change}: one of the offered abilities.</summary>
		private static JsonNode SetAbility(Server.Call c)
		{
			BossRushRun run = c.User.BossRush;
			string[] card = SkillCards.Find(cols => cols[0] == Int(c.Body, "ability_id").ToString());
			if (run == null || card == null || run.Abilities.Count > run.WinCount)
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			run.Abilities.Add(new JsonObject
			{
				["card_id"] = int.Parse(card[0]), ["name"] = card[1], ["skill_desc_text"] = Desc(card), ["is_foil"] = Int(c.Body, "is_foil") == 1,
				// A skill the card bears itself is borne by the leader with the card's condition and option (its "next damage" shield stays one).
				["skill"] = card[13] == "character=me&target=self" ? "(skill:" + card[10] + ")(condition:" + card[12] + ")(option:" + card[14] + ")" : card[10],
			});
			run.MaxLife += Int(c.Body, "max_life_change");
			run.CurrentLife = Math.Min(run.MaxLife, run.CurrentLife + Int(c.Body, "life_change"));
			return new JsonObject();
		}

		/// <summary>
		/// receive_reward: a run won through (every boss beaten) gives its rewards, added to what the user holds (rewards: what was
		/// given, reward_list: the counts held now), and ends; the hidden boss appears with the user's first run won.
		/// </summary>
		private static JsonNode ReceiveReward(Server.Call c)
		{
			BossRushRun run = c.User.BossRush;
			if (run == null || run.WinCount < BOSS_COUNT)
			{
				c.ResultCode = Server.RESULT_BAD_REQUEST;
				return null;
			}
			c.User.BossRush = null;
			c.User.BossRushCleared.Add(run);
			bool appear = !c.User.HiddenBossAppeared;
			c.User.HiddenBossAppeared = true;
			foreach (var r in Rewards)
			{
				Server.Acquire(c.User, r.Type, r.Id, r.Number, "Boss rush");
			}
			return new JsonObject
			{
				["rewards"] = RewardList(r => r.Number),
				["reward_list"] = RewardList(r => c.User.Goods[(r.Type, r.Id)]),
				["is_play_hidden_boss_appear_animation"] = appear,
			};
		}

		private static JsonArray RewardList(Func<(int Type, long Id, int Number), int> number)
		{
			return new JsonArray(Rewards.Select(r => (JsonNode)new JsonObject { ["reward_type"] = r.Type, ["reward_detail_id"] = r.Id, ["reward_number"] = number(r) }).ToArray());
		}

		private static string Desc(string[] card)
		{
			return card.Length > 15 ? card[15] : "";
		}

		private static JsonObject Lobby(BossRushRun run)
		{
			JsonObject data = new JsonObject { ["status"] = 0 };
			if (run == null)
			{
				return data;
			}
			// The client's BossRushLobbyData.BossRushStatus: FINISH_LOSE once the run's life is gone, FINISH_WIN once every boss is beaten.
			data["status"] = run.CurrentLife <= 0 ? 2 : run.WinCount >= BOSS_COUNT ? 1 : 0;
			data["reward_list"] = RewardList(r => r.Number);
			data["deck"] = run.Deck.DeepClone();
			data["current_life"] = run.CurrentLife;
			data["max_life"] = run.MaxLife;
			data["win_count"] = run.WinCount;
			data["total_turn"] = run.TotalTurn;
			data["ability_list"] = new JsonArray(run.Abilities.Select(a => a.DeepClone()).ToArray());
			// Candidates are offered until an ability is picked for the coming battle.
			data["ability_candidate_list"] = run.Abilities.Count > run.WinCount || run.WinCount >= BOSS_COUNT ? new JsonArray() : new JsonArray(SkillCards.Select(cols => (JsonNode)new JsonObject
			{
				["ability_id"] = int.Parse(cols[0]), ["card_name"] = cols[1], ["ability_detail"] = Desc(cols), ["is_foil"] = false,
			}).ToArray());
			data["boss_list"] = new JsonArray(Bosses.Select((cols, i) => (JsonNode)new JsonObject
			{
				["chara_id"] = int.Parse(cols[0]), ["class_id"] = Array.IndexOf(Clans, cols[2]) + 1, ["name"] = cols[1], ["life"] = START_LIFE,
				["skill"] = SkillCards[i][10], ["skill_desc_text"] = Desc(SkillCards[i]), ["ai_id"] = BOSS_AI_ID, ["quest_stage_id"] = i + 1,
				["status"] = i < run.WinCount ? 2 : i == run.WinCount && run.InBattle ? 1 : 0,
			}).ToArray());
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
	}
}

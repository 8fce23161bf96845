// Stand-in for the game's server, arena events part: a colosseum or a competition held when the server is started so (--colosseum, --competition, --competition-2pick: a two-pick competition whose entry drafts its two decks), in rotation with the shipped decks; each user's entry (its fee paid), registered decks and battles' results kept in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const string ARENA_COLOSSEUM = "colosseum", ARENA_COMPETITION = "competition";
		public const int ARENA_EVENT_ID = 1;
		// The client's ArenaColosseum.eRound.Round1 and eEntryStatus.SetUpComplete; its rounds Round1 to FinalB (the detail's groups).
		public const int COLOSSEUM_ROUND1 = 1, COLOSSEUM_SET_UP_COMPLETE = 3, COLOSSEUM_ROUNDS = 5;
		// The client's ArenaCompetition.EntryStatusType.
		public const int COMPETITION_NOT_ENTRY = 0, COMPETITION_NOT_REGIST_DECK = 1, COMPETITION_IN_BATTLE = 2;
		// The client's ArenaCompetition.EntryCostType.EntryWithCost (an entry paid, no free trial) and FreebieStatusType.Before, PermanentEntryDone.
		public const int COMPETITION_ENTRY_WITH_COST = 1, COMPETITION_FREEBIE_BEFORE = 0, COMPETITION_FREEBIE_PERMANENT_ENTRY_DONE = 4;
		//! The entries a user may make in the competition held (max_entry_count), a retired one counted.
		public const int COMPETITION_MAX_ENTRIES = 3;

		//! The arena event held (ARENA_COLOSSEUM, ARENA_COMPETITION), or null for none.
		public string HeldArenaEvent;
		//! Whether the competition held is of the two-pick rule (--competition-2pick): its entry's decks are drafted.
		public bool CompetitionTwoPick;
		// The client's ArenaColosseum.eRule.TwoPick and the two-pick deck format (Data's API number); a two-pick competition's entry drafts two decks.
		public const int RULE_TWO_PICK = 2, API_FORMAT_TWO_PICK = 10, COMPETITION_TWO_PICK_DECKS = 2;

		private class ArenaEntry
		{
			public int EntryId;
			public List<int> DeckNos = new List<int>();
			public int CurrentDeckNo;
			//! The entry's battles, won or lost, in order.
			public List<bool> Results = new List<bool>();
			//! A two-pick competition's drafts, the last one going on until all are done.
			public List<ModesApis.Run> Drafts = new List<ModesApis.Run>();
		}

		//! An arena entry's fee in each kind the client pays with (its ArenaData.eARENA_PAY, a goods type): rupies, crystals or a ticket.
		public const int ARENA_ENTRY_RUPY = 150, ARENA_ENTRY_CRYSTAL = 150, ARENA_ENTRY_TICKET = 1;

		/// <summary>The fee fields of an arena's entry information, added to data.</summary>
		public static JsonObject ArenaFees(JsonObject data)
		{
			data["crystal_cost"] = ARENA_ENTRY_CRYSTAL;
			data["rupy_cost"] = ARENA_ENTRY_RUPY;
			data["ticket_cost"] = ARENA_ENTRY_TICKET;
			return data;
		}

		/// <summary>
		/// Takes an arena entry's fee in the kind its consume_item_type names; a kind with no fee or
		/// a fee the user can't pay refuses it (null). The holdings after it, as reward_list gives them.
		/// </summary>
		public static JsonArray PayArenaEntry(Call c)
		{
			int type = Int(c.Body, "consume_item_type");
			int fee = type == GOODS_RUPY ? ARENA_ENTRY_RUPY : type == GOODS_CRYSTAL ? ARENA_ENTRY_CRYSTAL : type == GOODS_ITEM ? ARENA_ENTRY_TICKET : -1;
			if (fee < 0 || Have(c.User, type) < fee)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.User.Goods[(type, 0)] = Have(c.User, type) - fee;
			return new JsonArray(Goods(GOODS_RUPY, 0, Have(c.User, GOODS_RUPY)), Goods(GOODS_CRYSTAL, 0, Have(c.User, GOODS_CRYSTAL)));
		}

		/// <summary>
		/// A battle's finish answer {battle_result (1 won, 2 lost)}, no experience and no rewards; a
		/// finish {battle_result (1 the leader stood), is_retire} that the player retired is lost.
		/// </summary>
		public static JsonObject ArenaBattleFinish(Call c, out bool won)
		{
			won = Int(c.Body, "battle_result") == 1 && Int(c.Body, "is_retire") == 0;
			return new JsonObject { ["battle_result"] = won ? 1 : 2, ["get_class_experience"] = 0, ["reward_list"] = new JsonArray() };
		}

		/// <summary>colosseum_battle/finish, competition_battle/finish: the entry keeps the battle's result.</summary>
		private JsonNode ArenaEventFinish(Call c, string arenaEvent)
		{
			ArenaEntry e = EntryOf(c.User, arenaEvent);
			if (e == null || e.DeckNos.Count == 0 || e.Results.Count >= ModesApis.MAX_BATTLE_COUNT)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			JsonObject data = ArenaBattleFinish(c, out bool won);
			e.Results.Add(won);
			data["is_champion"] = false;
			return data;
		}

		private readonly Dictionary<(string, int), ArenaEntry> arenaEntries = new Dictionary<(string, int), ArenaEntry>();
		//! The entries each user has made in each event, kept past a retire.
		private readonly Dictionary<(string, int), int> arenaEntriesMade = new Dictionary<(string, int), int>();
		private int nextArenaEntryId;

		private void RegisterArenaEvents()
		{
			handlers["arena_colosseum/get_fee_info"] = c => Held(c, ARENA_COLOSSEUM, () => new JsonObject { ["colosseum_info"] = ColosseumInfo(c.User) });
			handlers["arena_colosseum/entry"] = c => Held(c, ARENA_COLOSSEUM, () => Enter(c, ARENA_COLOSSEUM, paid => new JsonObject { ["colosseum_info"] = ColosseumInfo(c.User), ["reward_list"] = paid }));
			handlers["arena_colosseum/register_deck"] = c => Held(c, ARENA_COLOSSEUM, () => RegisterArenaDecks(c, ARENA_COLOSSEUM, () => new JsonObject { ["colosseum_info"] = ColosseumInfo(c.User) }));
			handlers["arena_colosseum/top"] = c => Held(c, ARENA_COLOSSEUM, () => ColosseumInfo(c.User));
			handlers["arena_colosseum/event_info"] = c => Held(c, ARENA_COLOSSEUM, () => ColosseumInfo(c.User));
			handlers["arena_colosseum/retire"] = c => Held(c, ARENA_COLOSSEUM, () => { arenaEntries.Remove((ARENA_COLOSSEUM, c.User.ViewerId)); return ColosseumInfo(c.User); });
			handlers["arena_competition/entry"] = c => Held(c, ARENA_COMPETITION, () => Enter(c, ARENA_COMPETITION, paid => new JsonObject { ["reward_list"] = paid, ["rest_challenge_count"] = 1 }));
			handlers["arena_competition/permanent_entry"] = handlers["arena_competition/entry"];
			handlers["arena_competition/top"] = c => Held(c, ARENA_COMPETITION, () => CompetitionLobby(c.User));
			handlers["arena_competition/join"] = c => Held(c, ARENA_COMPETITION, () => { NextDraft(EntryOf(c.User, ARENA_COMPETITION)); return CompetitionLobby(c.User); });
			handlers["arena_competition/class_choose"] = c => Held(c, ARENA_COMPETITION, () => Draft(c, run => ModesApis.ChooseClass(run, Int(c.Body, "class_id"))));
			handlers["arena_competition/card_choose"] = c => Held(c, ARENA_COMPETITION, () => Draft(c, run => ModesApis.ChooseCard(run, Int(c.Body, "selected_id"))));
			handlers["arena_competition/check_schedule"] = c => Held(c, ARENA_COMPETITION, () => CompetitionHome(c.User));
			handlers["arena_competition/register_deck"] = c => Held(c, ARENA_COMPETITION, () => RegisterArenaDecks(c, ARENA_COMPETITION, () => CompetitionLobby(c.User)));
			handlers["arena_competition/set_current_deck_no"] = c => Held(c, ARENA_COMPETITION, () =>
			{
				ArenaEntry e = EntryOf(c.User, ARENA_COMPETITION);
				if (e == null || !e.DeckNos.Contains(Int(c.Body, "current_deck_no")))
				{
					c.ResultCode = RESULT_BAD_REQUEST;
					return null;
				}
				e.CurrentDeckNo = Int(c.Body, "current_deck_no");
				return CompetitionLobby(c.User);
			});
			foreach (string api in new[] { "colosseum_battle/finish", "colosseum_rank_battle/finish", "competition_battle/finish", "competition_rank_battle/finish" })
			{
				string arenaEvent = api.StartsWith(ARENA_COLOSSEUM) ? ARENA_COLOSSEUM : ARENA_COMPETITION;
				handlers[api] = c => Held(c, arenaEvent, () => ArenaEventFinish(c, arenaEvent));
			}
			handlers["arena_competition/retire"] = c => Held(c, ARENA_COMPETITION, () => { arenaEntries.Remove((ARENA_COMPETITION, c.User.ViewerId)); return CompetitionHome(c.User); });
		}

		//! A two-pick competition's entry begins its next draft (four classes offered) while it has fewer than its decks and none going on.
		private void NextDraft(ArenaEntry e)
		{
			if (!CompetitionTwoPick || e == null || e.Drafts.Count >= COMPETITION_TWO_PICK_DECKS || e.Drafts.Any(d => d.CardIds.Count < ModesApis.DECK_CARD_NUM))
			{
				return;
			}
			int first = (e.EntryId - 1 + e.Drafts.Count * 4) % 8;
			e.Drafts.Add(ModesApis.NewDraft(e.EntryId, Enumerable.Range(first, 4).Select(i => i % 8 + 1).ToArray()));
		}

		/// <summary>
		/// class_choose, card_choose of the entry's draft going on; a draft done begins the next, and
		/// once all are, they are the entry's decks (numbered from 1, the first the current one).
		/// </summary>
		private JsonNode Draft(Call c, System.Func<ModesApis.Run, JsonObject> choose)
		{
			ArenaEntry e = EntryOf(c.User, ARENA_COMPETITION);
			JsonObject data = e == null || !CompetitionTwoPick || e.Drafts.Count == 0 ? null : choose(e.Drafts.Last());
			if (data == null)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			NextDraft(e);
			if (e.Drafts.Count == COMPETITION_TWO_PICK_DECKS && e.Drafts.All(d => d.CardIds.Count >= ModesApis.DECK_CARD_NUM) && e.DeckNos.Count == 0)
			{
				e.DeckNos = Enumerable.Range(1, e.Drafts.Count).ToList();
				e.CurrentDeckNo = 1;
			}
			return data;
		}

		//! A draft done as an entry's deck of the number: its class, the two-pick sleeve, its cards, led by the user's leader of the class.
		private static JsonObject DraftDeck(User u, ArenaEntry e, int deckNo)
		{
			ModesApis.Run run = e.Drafts[deckNo - 1];
			return new JsonObject
			{
				["deck_no"] = deckNo, ["entry_id"] = e.EntryId, ["deck_name"] = "", ["deck_format"] = API_FORMAT_TWO_PICK, ["class_id"] = run.SelectedClassId,
				["leader_skin_id"] = u.ClassSkins.TryGetValue(run.SelectedClassId, out int skin) ? skin : run.SelectedClassId,
				["sleeve_id"] = u.ChallengeConfig["two_pick_sleeve_id"]?.DeepClone(),
				["card_id_array"] = new JsonArray(run.CardIds.Select(id => (JsonNode)id).ToArray()),
			};
		}

		//! Answers only while the event is held; else refused as the features not held are.
		private JsonNode Held(Call c, string arenaEvent, System.Func<JsonNode> answer)
		{
			if (HeldArenaEvent != arenaEvent)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			return answer();
		}

		//! The event's round ends a week after the server started.
		private static readonly long ArenaRoundEnd = System.DateTimeOffset.UtcNow.AddDays(7).ToUnixTimeSeconds();

		//! The date text of the given weeks after the first round's end; the colosseum's stages (round 1, round 2 A/B, the finals A/B) follow each other a week each.
		private static string ArenaWeekText(int weeks) => Time(System.DateTimeOffset.FromUnixTimeSeconds(ArenaRoundEnd).AddDays(7 * weeks).UtcDateTime);

		//! A period's text: from the start's date text to the end's.
		private static string ArenaPeriodText(int startWeeks, int endWeeks) => ArenaWeekText(startWeeks) + " ~ " + ArenaWeekText(endWeeks);

		/// <summary>The deck an arena event's battle is played with: the current deck of the user's entry (null: none).</summary>
		public JsonObject ArenaEntryDeck(User u, string arenaEvent)
		{
			ArenaEntry e = EntryOf(u, arenaEvent);
			if (e != null && arenaEvent == ARENA_COMPETITION && CompetitionTwoPick)
			{
				return e.DeckNos.Contains(e.CurrentDeckNo) ? DraftDeck(u, e, e.CurrentDeckNo) : null;
			}
			return e == null ? null : DeckOf(u, e.CurrentDeckNo);
		}

		//! An entry's deck as its lists give it: led by the user's leader of the deck's class.
		private static JsonNode EntryDeck(User u, int deckNo)
		{
			JsonObject deck = (JsonObject)DeckOf(u, deckNo).DeepClone();
			int classId = (int)deck["class_id"];
			deck["leader_skin_id"] = u.ClassSkins.TryGetValue(classId, out int skin) ? skin : classId;
			return deck;
		}

		private ArenaEntry EntryOf(User u, string arenaEvent)
		{
			ArenaEntry e;
			return arenaEntries.TryGetValue((arenaEvent, u.ViewerId), out e) ? e : null;
		}

		//! The competition's entries the user has left (rest_entry_count).
		private int CompetitionEntriesLeft(User u) => COMPETITION_MAX_ENTRIES - arenaEntriesMade.GetValueOrDefault((ARENA_COMPETITION, u.ViewerId));

		//! The entry, its fee paid, begins (refused while one is held, or with no competition entry left); answer gives the reply with the holdings after the fee.
		private JsonNode Enter(Call c, string arenaEvent, System.Func<JsonArray, JsonNode> answer)
		{
			JsonArray paid = EntryOf(c.User, arenaEvent) == null && (arenaEvent != ARENA_COMPETITION || CompetitionEntriesLeft(c.User) > 0) ? PayArenaEntry(c) : null;
			if (paid == null)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			arenaEntries[(arenaEvent, c.User.ViewerId)] = new ArenaEntry { EntryId = ++nextArenaEntryId };
			arenaEntriesMade[(arenaEvent, c.User.ViewerId)] = arenaEntriesMade.GetValueOrDefault((arenaEvent, c.User.ViewerId)) + 1;
			return answer(paid);
		}

		/// <summary>
		/// register_deck {deck_no_list, is_published}: the entry's decks, each one the user holds;
		/// the first becomes the current one.
		/// </summary>
		private JsonNode RegisterArenaDecks(Call c, string arenaEvent, System.Func<JsonNode> answer)
		{
			ArenaEntry e = EntryOf(c.User, arenaEvent);
			List<int> nos = NumberList(c.Body, "deck_no_list");
			if (e == null || nos.Count == 0 || nos.Any(no => DeckOf(c.User, no) == null))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			e.DeckNos = nos;
			e.CurrentDeckNo = nos[0];
			return answer();
		}

		/// <summary>
		/// The home answer's part of the event held: colosseum_info, or competition_info and entry_info.
		/// </summary>
		private void AddArenaEventHome(User u, JsonObject data)
		{
			if (HeldArenaEvent == ARENA_COLOSSEUM)
			{
				data["colosseum_info"] = ColosseumInfo(u);
			}
			else if (HeldArenaEvent == ARENA_COMPETITION)
			{
				foreach (var part in CompetitionHome(u).ToList())
				{
					data[part.Key] = part.Value.DeepClone();
				}
			}
		}

		private JsonObject ColosseumInfo(User u)
		{
			ArenaEntry e = EntryOf(u, ARENA_COLOSSEUM);
			List<int> nos = e == null ? new List<int>() : e.DeckNos;
			return ArenaFees(new JsonObject
			{
				["colosseum_id"] = ARENA_EVENT_ID, ["rule"] = 0, ["deck_format"] = 1,
				["is_join"] = e != null, ["is_deck_entry"] = nos.Count > 0, ["is_round_period"] = true,
				["round_id"] = COLOSSEUM_ROUND1, ["entry_status"] = nos.Count > 0 ? COLOSSEUM_SET_UP_COMPLETE : 0,
				["deck_entry_id"] = e == null ? 0 : e.EntryId, ["round_end_unix_time"] = ArenaRoundEnd,
				// The event from round 1's start to the finals' end; each round's (its stage's) start and end (round / 2 weeks after round 1's end).
				["colosseum_time_text"] = ArenaPeriodText(-1, 2), ["now_round_time_text"] = ArenaPeriodText(-1, 0),
				// Its groups in the detail's rows' order (round 1, then each later stage's group B and group A), named by stage and group; each group's entry plays the run's count of battles.
				["detail_list"] = new JsonArray(Enumerable.Range(COLOSSEUM_ROUND1, COLOSSEUM_ROUNDS).Select(r => (JsonNode)new JsonObject
				{
					["round_start_time_text"] = ArenaWeekText(r / 2 - 1), ["round_end_time_text"] = ArenaWeekText(r / 2),
					["group_name"] = (r / 2 + 1) + (r == COLOSSEUM_ROUND1 ? "" : r % 2 == 0 ? "B" : "A"), ["max_battle_num"] = ModesApis.MAX_BATTLE_COUNT,
				}).ToArray()),
				// The two-pick run's count of battles; no rewards here, so each win count's box is of the first grade.
				["max_battle_count"] = ModesApis.MAX_BATTLE_COUNT, ["battle_result_list"] = new JsonArray((e == null ? new List<bool>() : e.Results).Select(r => (JsonNode)(r ? 1 : 0)).ToArray()),
				["win_count"] = e == null ? 0 : e.Results.Count(r => r),
				["box_grade_list"] = new JsonArray(Enumerable.Repeat(1, ModesApis.MAX_BATTLE_COUNT + 1).Select(g => (JsonNode)g).ToArray()),
				["deck_list"] = new JsonArray(nos.Select(no => EntryDeck(u, no)).ToArray()),
			});
		}

		private JsonObject CompetitionHome(User u)
		{
			ArenaEntry e = EntryOf(u, ARENA_COMPETITION);
			JsonObject info = ArenaFees(new JsonObject
			{
				["competition_id"] = ARENA_EVENT_ID, ["rule"] = CompetitionTwoPick ? RULE_TWO_PICK : 0, ["deck_format"] = CompetitionTwoPick ? API_FORMAT_TWO_PICK : 1,
				["max_deck_no"] = CompetitionTwoPick ? COMPETITION_TWO_PICK_DECKS : 1, ["entry_end_unix_time"] = ArenaRoundEnd,
				// The entry period and the round, both until the round's end.
				["entry_time_text"] = ArenaPeriodText(-1, 0), ["now_round_time_text"] = ArenaPeriodText(-1, 0),
				// Held for a fee: an entry is paid for and is one challenge.
				["cost_type"] = COMPETITION_ENTRY_WITH_COST, ["max_challenge_count"] = 1, ["max_entry_count"] = COMPETITION_MAX_ENTRIES,
			});
			// A two-pick entry's draft going on (or the last one): the classes offered and picked, the deck and the candidates.
			if (e != null && e.Drafts.Count > 0)
			{
				JsonObject draft = ModesApis.DraftState(e.Drafts.Last());
				foreach (string key in new[] { "class_info", "deck_info", "candidate_card_list" }.Where(draft.ContainsKey))
				{
					info[key] = draft[key].DeepClone();
				}
			}
			return new JsonObject
			{
				["competition_info"] = info,
				["entry_info"] = new JsonObject
				{
					["id"] = e == null ? 0 : e.EntryId, ["current_deck_no"] = e == null ? 0 : e.CurrentDeckNo,
					["status"] = e == null ? COMPETITION_NOT_ENTRY : e.DeckNos.Count == 0 ? COMPETITION_NOT_REGIST_DECK : COMPETITION_IN_BATTLE,
					["is_completed_two_pick_deck"] = e != null && CompetitionTwoPick && e.DeckNos.Count > 0 ? 1 : 0,
					// A paid entry is the permanent one.
					["freebie_status"] = e == null ? COMPETITION_FREEBIE_BEFORE : COMPETITION_FREEBIE_PERMANENT_ENTRY_DONE,
					["rest_entry_count"] = CompetitionEntriesLeft(u),
					// An entry over (retired) has had its rewards handed with the retire's answer.
					["is_reward_received"] = e == null && CompetitionEntriesLeft(u) < COMPETITION_MAX_ENTRIES,
					// An entry is one run: its challenge lasts until the run is over.
					["rest_challenge_count"] = e == null || e.Results.Count(r => r) >= ModesApis.MAX_BATTLE_COUNT || e.Results.Count(r => !r) >= ModesApis.MAX_BATTLE_COUNT ? 0 : 1,
				},
			};
		}

		/// <summary>
		/// The competition lobby: the event and entry, the entry's decks (user_deck) and its results.
		/// </summary>
		private JsonObject CompetitionLobby(User u)
		{
			ArenaEntry e = EntryOf(u, ARENA_COMPETITION);
			JsonObject data = CompetitionHome(u);
			// A two-pick entry's decks are its drafts done.
			data["user_deck"] = CompetitionTwoPick && e != null
				? new JsonArray(Enumerable.Range(1, e.Drafts.Count(d => d.CardIds.Count >= ModesApis.DECK_CARD_NUM)).Select(no => (JsonNode)DraftDeck(u, e, no)).ToArray())
				: new JsonArray((e == null ? new List<int>() : e.DeckNos).Select(no => EntryDeck(u, no)).ToArray());
			List<bool> results = e == null ? new List<bool>() : e.Results;
			data["battle_results"] = new JsonObject { ["win_count"] = results.Count(r => r), ["lose_count"] = results.Count(r => !r) };
			data["has_win_reward"] = false;
			data["freebie_finish_dialog_type"] = 0;
			// The run ends as the two-pick run does, after its count of battles won or lost.
			data["max_win_count"] = ModesApis.MAX_BATTLE_COUNT;
			data["max_lose_count"] = ModesApis.MAX_BATTLE_COUNT;
			return data;
		}
	}
}

// Stand-in for the game's server, gatherings' battles: the state a gathering is in by its times, a free battle's members matched
// into a room, a tournament's single-elimination bracket made of its members when the battles begin, its matches' rooms, the
// results the members report (counted once a battle, for the gathering's ranking) and the winner moving on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// GatheringRule.eType, eWatchSetting
		public const int GATHERING_TOURNAMENT = 2;
		public const int GATHERING_WATCH_OWNER_ONLY = 1;
		public const int GATHERING_WATCH_NONE = 3;
		//! A match's status when its winner is known (GatheringTournamentInfoTask reads 5 as finished), else open.
		public const int MATCH_FINISHED = 5;
		public const int MATCH_OPEN = 1;
		//! An enter request's result_reason that asks the client to try again (GatheringAutoJoinTaskInfo).
		public const int ROOM_RETRY = 12;
		// A battle's finish reports battle_result 1 while the reporter's leader lives, 0 when it died, and is_retire 1 when it retired.
		public const int BATTLE_WIN = 1;
		public const int BATTLE_LOSE = 0;
		//! A free battle's member who has not asked again for this long has stopped waiting (the client asks every second).
		private static readonly TimeSpan VacancyGone = TimeSpan.FromSeconds(3);

		/// <summary>
		/// A match of a tournament: its round (1 the first) and place in it, its two seats (0 an empty one), the match
		/// its winner goes on to (Parent, in seat Suffix), its room once both seats are known and the wins so far.
		/// </summary>
		public class GatheringMatch
		{
			public int Id;
			public int Round;
			public int Viewer1;
			public int Viewer2;
			public int Winner;
			public int Parent;
			public int Suffix;
			public string RoomId;
			public int Wins1;
			public int Wins2;
		}

		//! Each tournament's matches, round by round, made when its battles begin.
		private readonly Dictionary<string, List<GatheringMatch>> gatheringBrackets = new Dictionary<string, List<GatheringMatch>>();
		//! The gathering each gathering room belongs to.
		private readonly Dictionary<string, string> gatheringRoomOf = new Dictionary<string, string>();
		//! The battles already counted (both players report a battle's finish).
		private readonly HashSet<string> gatheringCounted = new HashSet<string>();
		//! A free battle's member waiting for another, by gathering, with when it last asked.
		private readonly Dictionary<string, (int ViewerId, DateTime Time)> vacancyWaiting = new Dictionary<string, (int, DateTime)>();
		//! The room a waiting member was matched into, until it asks again.
		private readonly Dictionary<int, string> vacancyMatched = new Dictionary<int, string>();
		//! Each member's entry decks (the deck_no of create's or join's deck_list), by gathering and member: an entry-deck gathering's (a tournament always is one) room decks.
		private readonly Dictionary<(string, int), List<int>> gatheringEntryDecks = new Dictionary<(string, int), List<int>>();

		private void RegisterGatheringBattles()
		{
			handlers["gathering/tournament_info"] = GatheringTournamentInfo;
			handlers["gathering_room/enter_vacancy_room"] = GatheringVacancyRoom;
			handlers["gathering_room/create_room"] = GatheringCreateRoom;
			handlers["gathering_room/enter_room_for_tournament"] = GatheringTournamentRoom;
			handlers["gathering_room_battle/finish"] = GatheringBattleFinish;
			foreach (string path in new[] { "gathering/create", "gathering/join" })
			{
				Func<Call, JsonNode> enter = handlers[path];
				handlers[path] = c =>
				{
					JsonNode data = enter(c);
					Gathering g = GatheringOf(c.User.ViewerId);
					if (c.ResultCode == RESULT_SUCCESS && g != null && c.Body["deck_list"] is JsonObject decks)
					{
						gatheringEntryDecks[(g.Id, c.User.ViewerId)] = decks.Select(d => Int(d.Value as JsonObject ?? new JsonObject(), "deck_no")).ToList();
					}
					return data;
				};
			}
			foreach (string path in new[] { "gathering/deck_list", "gathering/confirm_deck_list" })
			{
				Func<Call, JsonNode> list = handlers[path];
				handlers[path] = c =>
				{
					JsonObject data = list(c) as JsonObject;
					Gathering g = GatheringOf(c.User.ViewerId);
					List<int> entry;
					if (data != null && g != null && (Int(g.Rule, "is_deck_entry") == 1 || Int(g.Rule, "gathering_type") == GATHERING_TOURNAMENT) && gatheringEntryDecks.TryGetValue((g.Id, c.User.ViewerId), out entry))
					{
						List<JsonNode> all = ((JsonArray)data["deck_list"]).Concat((JsonArray)data["default_deck_list"]).ToList();
						data["deck_list"] = new JsonArray(entry.Select(n => all.FirstOrDefault(d => Int((JsonObject)d, "deck_no") == n)).Where(d => d != null).Select(d => d.DeepClone()).ToArray());
					}
					return data;
				};
			}
			Func<Call, JsonNode> messages;
			handlers.TryGetValue("gathering_chat/messages", out messages);
			handlers["gathering_chat/messages"] = c =>
			{
				JsonObject data = (messages != null ? messages(c) : Online(c)) as JsonObject;
				GatheringMatch match = CurrentMatch(GatheringOf(c.User.ViewerId), c.User.ViewerId);
				if (data != null && match != null)
				{
					data["matched_room"] = new JsonObject { ["room_id"] = match.RoomId };
				}
				return data;
			};
			RegisterDoubleElimination();
		}

		//! The answer of the realtime server's HTTP side (rooms, chat), with its result code.
		private JsonNode Online(Call c)
		{
			int code = RESULT_SUCCESS;
			JsonObject data = Realtime != null ? Realtime.Answer(c.Path, c.User.ViewerId, c.Body, out code) : null;
			c.ResultCode = code;
			return data;
		}

		/// <summary>
		/// The gathering's state by its times (Gathering.Status), but a tournament not ended by its master battles
		/// until its final has a winner (the create dialog gives it no hours).
		/// </summary>
		private int GatheringStatus(Gathering g)
		{
			if (g.Status == GATHERING_OPEN || g.Ended != null || Int(g.Rule, "gathering_type") != GATHERING_TOURNAMENT)
			{
				return g.Status;
			}
			List<GatheringMatch> bracket = Bracket(g);
			return bracket.Count > 0 && bracket[bracket.Count - 1].Winner == 0 ? GATHERING_BATTLE : GATHERING_FINISHED;
		}

		/// <summary>
		/// The tournament's matches, made at the first need once its battles have begun: the members in the order they
		/// joined fill the first round's seats (member i against member i + half), a power of two of them; a member
		/// with an empty seat opposite wins at once. Empty before the battles begin or for a free battle.
		/// </summary>
		private List<GatheringMatch> Bracket(Gathering g)
		{
			List<GatheringMatch> bracket;
			if (gatheringBrackets.TryGetValue(g.Id, out bracket))
			{
				return bracket;
			}
			bracket = new List<GatheringMatch>();
			if (Int(g.Rule, "gathering_type") != GATHERING_TOURNAMENT || DateTime.UtcNow < g.BattleBegin || g.Members.Count == 0)
			{
				return bracket;
			}
			int size = 2;
			while (size < g.Members.Count)
			{
				size *= 2;
			}
			if (IsDoubleElimination(g))
			{
				return DoubleBracket(g, size);
			}
			int id = 1;
			for (int round = 1, count = size / 2; count >= 1; round++, count /= 2)
			{
				int first = id;
				for (int i = 0; i < count; i++, id++)
				{
					GatheringMatch m = new GatheringMatch { Id = id, Round = round };
					if (count > 1)
					{
						m.Parent = first + count + i / 2;
						m.Suffix = i % 2 + 1;
					}
					bracket.Add(m);
				}
			}
			gatheringBrackets[g.Id] = bracket;
			for (int i = 0; i < size / 2; i++)
			{
				bracket[i].Viewer1 = g.Members[i];
				bracket[i].Viewer2 = i + size / 2 < g.Members.Count ? g.Members[i + size / 2] : 0;
			}
			for (int i = 0; i < size / 2; i++)
			{
				MatchReady(g, bracket[i]);
			}
			return bracket;
		}

		/// <summary>
		/// A match whose seats are both known: with one of them empty the other wins; else its room is made, the first
		/// seat its owner, in the gathering's battle parameters.
		/// </summary>
		private void MatchReady(Gathering g, GatheringMatch m)
		{
			if (m.Viewer2 == 0 || m.Viewer1 == 0)
			{
				MatchWon(g, m, m.Viewer1 + m.Viewer2);
				return;
			}
			if (Realtime != null)
			{
				m.RoomId = Realtime.GatheringRoom(m.Viewer1, m.Viewer2, GatheringRoomParameters(g));
				gatheringRoomOf[m.RoomId] = g.Id;
			}
		}

		//! The match has its winner, who takes its seat in the next round's match.
		private void MatchWon(Gathering g, GatheringMatch m, int winner)
		{
			if (m is DoubleMatch)
			{
				DoubleMatchWon(g, (DoubleMatch)m, winner);
				return;
			}
			m.Winner = winner;
			GatheringMatch parent = gatheringBrackets[g.Id].FirstOrDefault(p => p.Id == m.Parent);
			if (parent == null)
			{
				return;
			}
			if (m.Suffix == 1)
			{
				parent.Viewer1 = winner;
			}
			else
			{
				parent.Viewer2 = winner;
			}
			if (gatheringBrackets[g.Id].First(o => o.Parent == parent.Id && o != m).Winner != 0)
			{
				MatchReady(g, parent);
			}
		}

		//! The viewer's match being played in its tournament (both seats known, no winner yet), else null.
		private GatheringMatch CurrentMatch(Gathering g, int viewerId)
		{
			if (g == null || GatheringStatus(g) != GATHERING_BATTLE)
			{
				return null;
			}
			return Bracket(g).FirstOrDefault(m => m.Winner == 0 && m.RoomId != null && (m.Viewer1 == viewerId || m.Viewer2 == viewerId));
		}

		//! A gathering room's battle parameters (BattleParameter's keys): the gathering's kind, its deck format (the client's Format) and battle rule.
		private static JsonObject GatheringRoomParameters(Gathering g)
		{
			return new JsonObject
			{
				["battle_type"] = RealtimeServer.SERVER_BATTLE_TYPE_GATHERING,
				["deck_format"] = Int(g.Rule, "deck_format", 1) == API_FORMAT_UNLIMITED ? 1 : 0,
				["two_pick_type"] = 0,
				["room_rule"] = Int(g.Rule, "battle_type", 1),
				["is_open_deck"] = 0,
			};
		}

		/// <summary>
		/// tournament_info: the winners' bracket ("1") as rounds ("1" the first) of matches, each with its seats'
		/// users, its winner, the match its winner goes on to, and its room while it is played where the gathering
		/// lets the viewer watch.
		/// </summary>
		private JsonObject GatheringTournamentInfo(Call c)
		{
			Gathering g = GatheringOf(c.User.ViewerId);
			JsonObject rounds = new JsonObject();
			if (g == null)
			{
				return rounds;
			}
			int watch = Int(g.Rule, "watch_type");
			bool canWatch = watch != GATHERING_WATCH_NONE && (watch != GATHERING_WATCH_OWNER_ONLY || g.Master == c.User.ViewerId);
			Func<int, JsonObject> user = id => id != 0 && users.ContainsKey(id) ? UserInfo(users[id]) : new JsonObject { ["viewer_id"] = 0, ["name"] = "", ["emblem_id"] = 0 };
			foreach (GatheringMatch m in Bracket(g))
			{
				string key = m.Round.ToString();
				if (rounds[key] == null)
				{
					rounds[key] = new JsonArray();
				}
				((JsonArray)rounds[key]).Add(new JsonObject
				{
					["matching_id"] = m.Id,
					["winner_parent_matching_id"] = m.Parent,
					["winner_parent_matching_viewer_id_suffix"] = m.Suffix,
					["status"] = m.Winner != 0 ? MATCH_FINISHED : MATCH_OPEN,
					["viewer_id1"] = m.Viewer1,
					["viewer_id2"] = m.Viewer2,
					["winner_viewer_id"] = m.Winner,
					["display_room_id"] = canWatch && m.Winner == 0 && m.RoomId != null ? m.RoomId : "0",
					["is_force_lose1"] = 0,
					["is_force_lose2"] = 0,
					["side_type"] = 1,
					["user1"] = user(m.Viewer1),
					["user2"] = user(m.Viewer2),
				});
			}
			return rounds.Count == 0 ? rounds : new JsonObject { ["1"] = rounds };
		}

		/// <summary>
		/// enter_vacancy_room {gathering_id}: a free battle's member takes the free seat of a room another member of the
		/// gathering made and waits in; else waits for another (result_reason 12: ask again), and the next member who asks
		/// is matched with it into a new room, the waiting one its owner.
		/// </summary>
		private JsonObject GatheringVacancyRoom(Call c)
		{
			int me = c.User.ViewerId;
			Gathering g = GatheringOf(me);
			if (g == null || g.Id != Str(c.Body, "gathering_id") || !g.Members.Contains(me) || GatheringStatus(g) != GATHERING_BATTLE || Realtime == null)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			string roomId;
			if (vacancyMatched.TryGetValue(me, out roomId))
			{
				vacancyMatched.Remove(me);
				return Realtime.GatheringSeat(me, roomId);
			}
			foreach (string vacant in gatheringRoomOf.Where(r => r.Value == g.Id).Select(r => r.Key).ToList())
			{
				int owner = Realtime.VacantRoomOwner(vacant);
				if (owner != 0 && owner != me && g.Members.Contains(owner))
				{
					Realtime.GatheringRoom(owner, me, GatheringRoomParameters(g), vacant);
					return Realtime.GatheringSeat(me, vacant);
				}
			}
			(int ViewerId, DateTime Time) waiting;
			DateTime now = DateTime.UtcNow;
			if (vacancyWaiting.TryGetValue(g.Id, out waiting) && waiting.ViewerId != me && now - waiting.Time < VacancyGone && g.Members.Contains(waiting.ViewerId))
			{
				vacancyWaiting.Remove(g.Id);
				roomId = Realtime.GatheringRoom(waiting.ViewerId, me, GatheringRoomParameters(g));
				gatheringRoomOf[roomId] = g.Id;
				vacancyMatched[waiting.ViewerId] = roomId;
				return Realtime.GatheringSeat(me, roomId);
			}
			vacancyWaiting[g.Id] = (me, now);
			return new JsonObject { ["result_reason"] = ROOM_RETRY };
		}

		/// <summary>
		/// gathering_room/create_room: a member who stopped asking for a vacant room makes its own, which the gathering's
		/// other members asking take a seat in; one matched meanwhile gets the room it was matched into.
		/// </summary>
		private JsonNode GatheringCreateRoom(Call c)
		{
			Gathering g = GatheringOf(c.User.ViewerId);
			if (g != null && vacancyWaiting.TryGetValue(g.Id, out var waiting) && waiting.ViewerId == c.User.ViewerId)
			{
				vacancyWaiting.Remove(g.Id);
			}
			if (g != null && Realtime != null && vacancyMatched.Remove(c.User.ViewerId, out string matched))
			{
				return Realtime.RoomMade(matched);
			}
			JsonObject made = Online(c) as JsonObject;
			if (made != null && g != null && c.ResultCode == RESULT_SUCCESS)
			{
				gatheringRoomOf[made["room_id"].ToString()] = g.Id;
			}
			return made;
		}

		/// <summary>
		/// enter_room_for_tournament {gathering_id}: the room of the member's match being played, its first seat the
		/// owner (made anew if its owner closed it); result_reason 12 while the member has none.
		/// </summary>
		private JsonObject GatheringTournamentRoom(Call c)
		{
			Gathering g = GatheringOf(c.User.ViewerId);
			if (g == null || g.Id != Str(c.Body, "gathering_id") || Realtime == null)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			GatheringMatch m = CurrentMatch(g, c.User.ViewerId);
			if (m == null)
			{
				return new JsonObject { ["result_reason"] = ROOM_RETRY };
			}
			m.RoomId = Realtime.GatheringRoom(m.Viewer1, m.Viewer2, GatheringRoomParameters(g), m.RoomId);
			gatheringRoomOf[m.RoomId] = g.Id;
			return Realtime.GatheringSeat(c.User.ViewerId, m.RoomId);
		}

		/// <summary>
		/// A gathering room's battle finish, as any room's (its answer, the battle kept for the replay list), and the battle counted once for the room's
		/// gathering: the reporter won (battle_result 1) or lost (0, or retired) against the room's other seat; in a tournament
		/// the match's winner is the first to win the battles its rule asks (Bo3 two) and goes on.
		/// </summary>
		private JsonNode GatheringBattleFinish(Call c)
		{
			JsonNode answer = Online(c);
			int result = Int(c.Body, "is_retire") == 1 ? BATTLE_LOSE : Int(c.Body, "battle_result", -1);
			KeepBattle(c, Int(c.Body, "class_id"), result == BATTLE_WIN);
			var battle = Realtime != null ? Realtime.GatheringBattle(c.User.ViewerId) : null;
			string id;
			Gathering g;
			if (c.ResultCode != RESULT_SUCCESS || battle == null || (result != BATTLE_WIN && result != BATTLE_LOSE) || !gatheringRoomOf.TryGetValue(battle.Value.RoomId, out id)
				|| !gatherings.TryGetValue(id, out g) || !gatheringCounted.Add(battle.Value.BattleId))
			{
				return answer;
			}
			int winner = result == BATTLE_WIN ? c.User.ViewerId : battle.Value.Opponent;
			int loser = result == BATTLE_WIN ? battle.Value.Opponent : c.User.ViewerId;
			RecordGatheringResult(winner, BATTLE_WIN);
			RecordGatheringResult(loser, BATTLE_LOSE);
			GatheringMatch m = Bracket(g).FirstOrDefault(x => x.Winner == 0 && x.RoomId == battle.Value.RoomId);
			if (m != null)
			{
				int wins = m.Viewer1 == winner ? ++m.Wins1 : ++m.Wins2;
				int rule = Int(g.Rule, "battle_type", 1);
				if (wins >= (rule == 2 || rule == 4 ? 2 : rule == 3 || rule == 5 ? 3 : 1))
				{
					MatchWon(g, m, winner);
				}
			}
			return answer;
		}
	}

	public partial class RealtimeServer
	{
		// NetworkDefine.ServerBattleType.Gathering
		public const int SERVER_BATTLE_TYPE_GATHERING = 6;

		/// <summary>
		/// A gathering's room, its owner first: the room of the id while it is there, else a new one; with the battle
		/// parameters, and the guest's seat taken (0: none yet).
		/// </summary>
		public string GatheringRoom(int owner, int guest, JsonObject parameters, string roomId = null)
		{
			lock (gate)
			{
				if (roomId == null || !rooms.ContainsKey(roomId))
				{
					roomId = CreateRoom(owner)["room_id"].ToString();
				}
				roomParameters[roomId] = parameters;
				if (guest != 0)
				{
					roomGuests[roomId] = guest;
				}
				return roomId;
			}
		}

		/// <summary>
		/// The room battle the viewer finished: the room whose battle it last played (the newest room it sits in
		/// while it played none here), that battle's id and the room's other seat; null when it sits in none.
		/// </summary>
		public (string RoomId, string BattleId, int Opponent)? GatheringBattle(int viewerId)
		{
			var pairing = LastPairing(viewerId);
			lock (gate)
			{
				int guest;
				var seated = rooms.Keys.Where(r => rooms[r].Owner == viewerId || (roomGuests.TryGetValue(r, out guest) && guest == viewerId)).OrderBy(r => int.Parse(r)).ToList();
				string id = seated.FirstOrDefault(r => pairing != null && rooms[r].BattleId == pairing.Value.BattleId) ?? seated.LastOrDefault();
				if (id == null)
				{
					return null;
				}
				roomGuests.TryGetValue(id, out guest);
				return (id, pairing != null ? pairing.Value.BattleId : rooms[id].BattleId, rooms[id].Owner == viewerId ? guest : rooms[id].Owner);
			}
		}

		/// <summary>
		/// A member's seat in its gathering room: as entering the room, with is_owner and the other seat as the
		/// opponent (the client enters it as made, RoomEntry).
		/// </summary>
		public JsonObject GatheringSeat(int viewerId, string roomId)
		{
			lock (gate)
			{
				bool owner = rooms[roomId].Owner == viewerId;
				int guest = roomGuests[roomId];
				JsonObject answer = EnterRoom(viewerId, roomId);
				answer["is_owner"] = owner ? 1 : 0;
				if (owner)
				{
					JsonObject info = PlayerInfo(guest) ?? new JsonObject();
					answer["oppo_info"]["oppoId"] = guest;
					answer["oppo_info"]["userName"] = info["userName"] != null ? info["userName"].DeepClone() : "";
				}
				return answer;
			}
		}
	}
}

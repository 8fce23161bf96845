// Stand-in for the game's server: the HTTP side of online play (do_matching, room create/enter/leave/kick and battle set-up answers) that hands out battle ids and this realtime server's address.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Answers to put in "data" of the matching and room APIs. The game server's handlers call
	/// Answer(path, viewerId, body); a path it does not know gives null.
	/// </summary>
	public partial class RealtimeServer
	{
		// Matching.DoMatchingResult
		public const int MATCHING_WAITING = 3003;
		public const int MATCHING_SUCCEEDED = 3004;

		//! The players waiting to be paired, with when each last asked.
		private readonly Dictionary<int, System.DateTime> waiting = new Dictionary<int, System.DateTime>();
		//! A waiting player who has not asked again for this long has left (cancelled, quit).
		private static readonly System.TimeSpan WaitingGone = System.TimeSpan.FromSeconds(3 * MATCHING_RETRY_PERIOD);
		private const int MATCHING_RETRY_PERIOD = 1;
		//! The deck each viewer asked to match with.
		private readonly Dictionary<int, int> matchDecks = new Dictionary<int, int>();
		//! The viewers who matched from the two-pick arena or a two-pick room (true: their deck is their draft, the room's apart; deck_no its entry id).
		private readonly Dictionary<int, bool> twoPickMatches = new Dictionary<int, bool>();
		//! The viewers who matched from the sealed arena (their deck is their run's, deck_no its number).
		private readonly HashSet<int> sealedMatches = new HashSet<int>();
		//! The viewers who matched in an arena event (colosseum, competition): deck_no names their entry, whose current deck they play.
		private readonly Dictionary<int, string> arenaMatches = new Dictionary<int, string>();
		private readonly Dictionary<int, string> paired = new Dictionary<int, string>();
		private readonly Dictionary<string, (string BattleId, int Owner)> rooms = new Dictionary<string, (string, int)>();
		//! The player who entered each room.
		private readonly Dictionary<string, int> roomGuests = new Dictionary<string, int>();
		//! The room each viewer made or entered last: the room its requests that name none are for.
		private readonly Dictionary<int, string> viewerRooms = new Dictionary<int, string>();
		//! Each room battle's result as its player reported it (battle_result 1 won, 0 lost).
		private readonly List<(string Room, int ViewerId, int ClassId, int Result)> roomResults = new List<(string, int, int, int)>();
		//! Each room's battle parameters as its owner made it (battle_type, deck_format, two_pick_type, room_rule, is_open_deck), given to who enters or watches.
		private readonly Dictionary<string, JsonObject> roomParameters = new Dictionary<string, JsonObject>();
		private int nextRoomId = 10001;

		private static JsonObject RoomParameters(JsonObject body)
		{
			JsonObject parameters = new JsonObject();
			foreach (string key in new[] { "battle_type", "deck_format", "two_pick_type", "room_rule", "is_open_deck" })
				if (body != null && body[key] != null) parameters[key] = body[key].DeepClone();
			return parameters;
		}

		//! The answer with the room's battle parameters added.
		private JsonObject WithRoomParameters(string roomId, JsonObject answer)
		{
			JsonObject parameters;
			if (roomParameters.TryGetValue(roomId, out parameters))
				foreach (var kv in parameters) answer[kv.Key] = kv.Value.DeepClone();
			return answer;
		} // room ids have five digits, as the client's room id input takes them

		//! The server's result code for a room that is not there (Matching_Room.RESULT_CODE_ROOM_NOT_FOUND).
		public const int RESULT_ROOM_NOT_FOUND = 1751;

		//! A request the server refuses with a result code (data_headers.result_code) instead of an answer.
		public class Refused : System.Exception
		{
			public readonly int ResultCode;
			public Refused(int resultCode) { ResultCode = resultCode; }
		}

		//! As Answer, with the result code of the answer: 1, or the code of a refusal (its data empty).
		public JsonObject Answer(string path, int viewerId, JsonObject body, out int resultCode)
		{
			resultCode = 1;
			try { return Answer(path, viewerId, body); }
			catch (Refused refused) { resultCode = refused.ResultCode; return new JsonObject(); }
		}

		public JsonObject Answer(string path, int viewerId, JsonObject body)
		{
			path = path.Trim('/');
			if (path.EndsWith("/do_matching"))
			{
				int deckNo;
				if (body != null && int.TryParse(S(body["deck_no"]), out deckNo)) lock (gate) matchDecks[viewerId] = deckNo;
				Matching(viewerId, "/" + path);
				lock (gate) { if (path.StartsWith("arena_two_pick") || path.StartsWith("open_room_two_pick")) twoPickMatches[viewerId] = path.StartsWith("open_room"); else twoPickMatches.Remove(viewerId); }
				lock (gate) { if (path.StartsWith("arena_sealed")) sealedMatches.Add(viewerId); else sealedMatches.Remove(viewerId); }
				lock (gate) { if (path.StartsWith("colosseum")) arenaMatches[viewerId] = Server.ARENA_COLOSSEUM; else if (path.StartsWith("competition")) arenaMatches[viewerId] = Server.ARENA_COMPETITION; else arenaMatches.Remove(viewerId); }
				if (path.StartsWith("open_room") || path.StartsWith("gathering_room")) return RoomMatching(viewerId, body != null ? S(body["room_id"]) : null);
				return DoMatching(viewerId);
			}
			if (path.EndsWith("/create_room"))
			{
				JsonObject made = CreateRoom(viewerId);
				lock (gate) roomParameters[S(made["room_id"])] = RoomParameters(body);
				return made;
			}
			if (path.EndsWith("/enter_room")) return EnterRoom(viewerId, body != null && body["room_id"] != null ? S(body["room_id"]) : "");
			string room = body != null && body["room_id"] != null ? S(body["room_id"]) : null;
			if (path.EndsWith("/leave_room") || path.EndsWith("/leave_room_for_tournament")) return LeaveRoom(viewerId, room, false);
			if (path.EndsWith("/kick_room") || path.Contains("/force_kick_room")) return LeaveRoom(viewerId, room, true);
			if (path.EndsWith("/close_room") || path.EndsWith("/force_release_room")) return CloseRoom(viewerId, room);
			if (path.EndsWith("/deck_entry"))
			{
				int deckNo = 0;
				string list = body != null ? S(body["deck_no_list"]) ?? "" : "";
				if (int.TryParse(list.Trim('[', ']', ' ').Split(',')[0], out deckNo) || (body != null && int.TryParse(S(body["deck_no"]), out deckNo))) lock (gate) matchDecks[viewerId] = deckNo;
				return new JsonObject { ["result_reason"] = 0 };
			}
			if (path.EndsWith("/initialize_room_battle")) return InitializeRoomBattle(viewerId, room);
			if (path.EndsWith("/watch_room")) return WatchRoom(room);
			if (path.EndsWith("/do_watch")) return DoWatch(room);
			if (path.EndsWith("_battle/set_deck"))
			{
				int deckNo = 0;
				if (body != null && int.TryParse(S(body["deck_no"]), out deckNo)) lock (gate) matchDecks[viewerId] = deckNo;
				return new JsonObject { ["deck_no"] = deckNo };
			}
			if (path.EndsWith("/get_score")) return Score(viewerId, room, false);
			if (path.EndsWith("/initialize_room_battle_history")) return Score(viewerId, room, true);
			if ((path.StartsWith("open_room") || path.StartsWith("gathering_room")) && path.EndsWith("_battle/finish"))
			{
				int classId = 0, result = 0;
				if (body != null) { int.TryParse(S(body["class_id"]), out classId); int.TryParse(S(body["battle_result"]), out result); }
				lock (gate)
				{
					string id = RoomOf(viewerId, room);
					if (id != null) roomResults.Add((id, viewerId, classId, result));
				}
				// The result as the client's BATTLE_RESULT_TYPE, as every battle finish answers it; no experience or rewards.
				return new JsonObject { ["battle_result"] = result, ["get_class_experience"] = 0 };
			}
			if (path.EndsWith("_chat/post")) return ChatPost(path.Substring(0, path.IndexOf('/')), viewerId, body ?? new JsonObject());
			if (path.EndsWith("_chat/messages")) return ChatMessages(path.Substring(0, path.IndexOf('/')), viewerId, body ?? new JsonObject());
			return null;
		}

		// Chat: one log per channel (guild_chat; a gathering's gathering_chat/ID, Server.GatheringChat), shared by everyone who posts to it.
		public const int CHAT_PAGE = 30;
		public const int CHAT_WAIT_INTERVAL = 5;
		private const int CHAT_OLD = 1, CHAT_BOTH = 3;
		private readonly Dictionary<string, List<JsonObject>> chats = new Dictionary<string, List<JsonObject>>();

		public JsonObject ChatPost(string channel, int viewerId, JsonObject body, System.DateTime? time = null)
		{
			lock (gate)
			{
				List<JsonObject> log;
				if (!chats.TryGetValue(channel, out log)) chats[channel] = log = new List<JsonObject>();
				int type;
				int.TryParse(S(body["type"]), out type);
				log.Add(new JsonObject
				{
					["message_id"] = log.Count + 1,
					["viewer_id"] = viewerId,
					["message_type"] = type,
					["message"] = S(body["message"]) ?? "",
					["create_time"] = new System.DateTimeOffset(time ?? System.DateTime.UtcNow).ToUnixTimeSeconds(),
				});
				return new JsonObject();
			}
		}

		/// <summary>
		/// A page of the log: from start_message_id 0 the newest; direction 1 (old) the messages
		/// before start_message_id, 2 (new) those after it, 3 (both) a page up to it and one after it. Oldest first, with who wrote them.
		/// </summary>
		public JsonObject ChatMessages(string channel, int viewerId, JsonObject body)
		{
			lock (gate)
			{
				List<JsonObject> log;
				if (!chats.TryGetValue(channel, out log)) log = new List<JsonObject>();
				int start, direction;
				int.TryParse(S(body["start_message_id"]), out start);
				int.TryParse(S(body["direction"]), out direction);
				IEnumerable<JsonObject> page = direction == CHAT_OLD || start == 0
					? log.Where(m => start == 0 || (int)m["message_id"] < start).Reverse().Take(CHAT_PAGE).Reverse()
					: log.Where(m => direction == CHAT_BOTH && (int)m["message_id"] <= start).Reverse().Take(CHAT_PAGE).Reverse().Concat(log.Where(m => (int)m["message_id"] > start).Take(CHAT_PAGE));
				JsonArray messages = new JsonArray();
				JsonArray users = new JsonArray();
				HashSet<int> seen = new HashSet<int>();
				foreach (JsonObject m in page)
				{
					messages.Add(m.DeepClone());
					// The writer, and the winners a gathering's end names.
					IEnumerable<int> named = new[] { (int)m["viewer_id"] }.Concat((int)m["message_type"] == Server.CHAT_GATHERING_BATTLE_END ? S(m["message"]).Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse) : new int[0]);
					foreach (int writer in named.Where(seen.Add))
					{
						JsonObject info = PlayerInfo(writer) ?? new JsonObject();
						users.Add(new JsonObject { ["viewer_id"] = writer, ["name"] = info["userName"] != null ? info["userName"].DeepClone() : "", ["emblem_id"] = 0, ["degree_id"] = 0 });
					}
				}
				return new JsonObject { ["user_list"] = users, ["message_list"] = messages, ["wait_interval"] = CHAT_WAIT_INTERVAL, ["maintenance_card_list"] = new JsonArray() };
			}
		}

		/// <summary>
		/// The first to ask waits (asking again every retry period); the next one is paired with it
		/// and both get the battle id. A player who stopped asking has left the waiting list.
		/// </summary>
		public JsonObject DoMatching(int viewerId)
		{
			lock (gate)
			{
				string battleId;
				if (!paired.TryGetValue(viewerId, out battleId))
				{
					System.DateTime now = System.DateTime.UtcNow;
					foreach (int gone in waiting.Where(w => now - w.Value > WaitingGone).Select(w => w.Key).ToList()) waiting.Remove(gone);
					int other = waiting.Keys.FirstOrDefault(v => v != viewerId);
					if (other == 0)
					{
						waiting[viewerId] = now;
						return new JsonObject { ["matching_state"] = MATCHING_WAITING, ["retry_period"] = MATCHING_RETRY_PERIOD, ["timeout_period"] = 60 };
					}
					waiting.Remove(other);
					waiting.Remove(viewerId);
					battleId = (nextBattleId++).ToString();
					paired[other] = battleId;
					paired[viewerId] = battleId;
				}
				paired.Remove(viewerId);
				return new JsonObject { ["matching_state"] = MATCHING_SUCCEEDED, ["battle_id"] = battleId, ["node_server_url"] = Url, ["retry_period"] = MATCHING_RETRY_PERIOD, ["timeout_period"] = 60 };
			}
		}

		/// <summary>
		/// A player who left the matching (its socket closed, or it asked the server for anything but
		/// do_matching: it left the matching screen) is dropped at once: it waits no longer and its
		/// pairing not yet told goes.
		/// </summary>
		public void LeaveMatching(int viewerId)
		{
			lock (gate) { waiting.Remove(viewerId); paired.Remove(viewerId); }
		}

		/// <summary>A room's battle: both seats are paired at once on the room's battle id (3007 the owner, 3004 the guest).</summary>
		public JsonObject RoomMatching(int viewerId, string roomId)
		{
			lock (gate)
			{
				string id = RoomOf(viewerId, roomId);
				if (id == null) return new JsonObject { ["matching_state"] = 5316 };
				bool owner = rooms[id].Owner == viewerId;
				return new JsonObject { ["matching_state"] = owner ? 3007 : MATCHING_SUCCEEDED, ["battle_id"] = rooms[id].BattleId, ["node_server_url"] = Url, ["retry_period"] = MATCHING_RETRY_PERIOD, ["timeout_period"] = 60 };
			}
		}

		public JsonObject CreateRoom(int viewerId)
		{
			lock (gate)
			{
				string roomId = (nextRoomId++).ToString();
				string battleId = (nextBattleId++).ToString();
				rooms[roomId] = (battleId, viewerId);
				viewerRooms[viewerId] = roomId;
				return new JsonObject { ["room_id"] = roomId, ["display_room_id"] = roomId, ["battle_id"] = battleId, ["node_server_url"] = Url, ["is_invitation_user"] = false };
			}
		}

		//! The creation answer of a room made already (as CreateRoom's).
		public JsonObject RoomMade(string roomId)
		{
			lock (gate) return new JsonObject { ["room_id"] = roomId, ["display_room_id"] = roomId, ["battle_id"] = rooms[roomId].BattleId, ["node_server_url"] = Url, ["is_invitation_user"] = false };
		}

		//! The owner of the room while it is open with its guest's seat free, else 0.
		public int VacantRoomOwner(string roomId)
		{
			lock (gate) return rooms.TryGetValue(roomId, out var room) && !roomGuests.ContainsKey(roomId) ? room.Owner : 0;
		}

		/// <summary>
		/// result_reason 0 with the owner as the opponent, is_friend 1 when the entrant has the owner in its friend list (the
		/// entrant's RoomEntry then carries it, isFriend, to the owner's seat); no such room is refused (RESULT_ROOM_NOT_FOUND).
		/// </summary>
		public JsonObject EnterRoom(int viewerId, string roomId)
		{
			lock (gate)
			{
				(string BattleId, int Owner) room;
				if (!rooms.TryGetValue(roomId ?? "", out room)) throw new Refused(RESULT_ROOM_NOT_FOUND);
				if (viewerId != room.Owner) roomGuests[roomId] = viewerId;
				viewerRooms[viewerId] = roomId;
				JsonObject owner = PlayerInfo(room.Owner) ?? new JsonObject();
				return WithRoomParameters(roomId, new JsonObject
				{
					["result_reason"] = 0,
					["room_id"] = roomId,
					["display_room_id"] = roomId,
					["battle_id"] = room.BattleId,
					["node_server_url"] = Url,
					["is_friend"] = IsFriendOf(viewerId, room.Owner) ? 1 : 0,
					["guild_id"] = 0,
					["oppo_guild_id"] = 0,
					["oppo_info"] = new JsonObject
					{
						["oppoId"] = room.Owner,
						["userName"] = owner["userName"] != null ? owner["userName"].DeepClone() : "",
						["battlePoint"] = 0,
						["degreeId"] = 0,
						["emblemId"] = 0,
						["country_code"] = "",
						["rank"] = 0,
						["max_rank"] = 0,
						["isOfficial"] = 0,
					},
				});
			}
		}

		//! Whether the room the viewer sits in was made with deck_format (the client's Format) Unlimited (1).
		public bool IsUnlimitedRoom(int viewerId)
		{
			lock (gate) { string id = RoomOf(viewerId, null); return id != null && roomParameters.TryGetValue(id, out JsonObject p) && S(p["deck_format"]) == "1"; }
		}

		/// <summary>
		/// The room of the id, else the room the viewer made or entered last while it is open and the
		/// viewer in it, else one the viewer owns or entered; null when none.
		/// </summary>
		private string RoomOf(int viewerId, string roomId)
		{
			if (roomId != null && rooms.ContainsKey(roomId)) return roomId;
			if (viewerRooms.TryGetValue(viewerId, out string last) && rooms.ContainsKey(last) && (rooms[last].Owner == viewerId || (roomGuests.TryGetValue(last, out int seated) && seated == viewerId))) return last;
			return rooms.Keys.FirstOrDefault(id => rooms[id].Owner == viewerId || (roomGuests.TryGetValue(id, out int guest) && guest == viewerId));
		}

		/// <summary>
		/// Leaving: the owner closes the room, a guest frees its seat. Kicking (the owner only)
		/// frees the guest's seat. room_result 1 when done.
		/// </summary>
		public JsonObject LeaveRoom(int viewerId, string roomId, bool kick)
		{
			lock (gate)
			{
				string id = RoomOf(viewerId, roomId);
				if (id == null || (kick && rooms[id].Owner != viewerId)) return new JsonObject { ["room_result"] = 0, ["result_reason"] = 1 };
				if (rooms[id].Owner == viewerId && !kick)
				{
					rooms.Remove(id);
				}
				roomGuests.Remove(id);
				return new JsonObject { ["room_result"] = 1, ["result_reason"] = 0 };
			}
		}

		/// <summary>
		/// The room's results so far, the viewer's and the other seat's, as {viewer id: [{class_id,
		/// battle_result}]}; reset drops them first.
		/// </summary>
		public JsonObject Score(int viewerId, string roomId, bool reset)
		{
			lock (gate)
			{
				string id = RoomOf(viewerId, roomId);
				if (id != null && reset) roomResults.RemoveAll(r => r.Room == id);
				JsonObject mine = new JsonObject(), theirs = new JsonObject();
				foreach (var group in roomResults.Where(r => r.Room == id).GroupBy(r => r.ViewerId))
				{
					JsonArray list = new JsonArray(group.Select(r => (JsonNode)new JsonObject { ["class_id"] = r.ClassId, ["battle_result"] = r.Result }).ToArray());
					(group.Key == viewerId ? mine : theirs)[group.Key.ToString()] = list;
				}
				return new JsonObject { ["my_battle_result"] = mine, ["opponent_battle_result"] = theirs };
			}
		}

		/// <summary>
		/// The owner closes the room: room_result 1, else 0.
		/// </summary>
		public JsonObject CloseRoom(int viewerId, string roomId)
		{
			lock (gate)
			{
				string id = RoomOf(viewerId, roomId);
				if (id == null || rooms[id].Owner != viewerId) return new JsonObject { ["room_result"] = 0 };
				rooms.Remove(id);
				roomGuests.Remove(id);
				return new JsonObject { ["room_result"] = 1 };
			}
		}

		/// <summary>A watcher enters a room: its two seats (owner_info, visitor_info) and this node's address; no such room is refused (RESULT_ROOM_NOT_FOUND).</summary>
		public JsonObject WatchRoom(string roomId)
		{
			lock (gate)
			{
				(string BattleId, int Owner) room;
				if (!rooms.TryGetValue(roomId ?? "", out room)) throw new Refused(RESULT_ROOM_NOT_FOUND);
				int guest;
				roomGuests.TryGetValue(roomId, out guest);
				System.Func<int, JsonObject> seat = id => new JsonObject
				{
					["viewer_id"] = id, ["userName"] = PlayerInfo(id)?["userName"]?.DeepClone() ?? "", ["battlePoint"] = 0, ["degreeId"] = 0,
					["emblemId"] = 0, ["country_code"] = "", ["rank"] = 0, ["isOfficial"] = 0, ["sleeveId"] = 0,
				};
				return WithRoomParameters(roomId, new JsonObject { ["result_reason"] = 0, ["node_server_url"] = Url, ["owner_info"] = seat(room.Owner), ["visitor_info"] = seat(guest) });
			}
		}

		/// <summary>A watcher's battle begins: the card master its cards are read from (the default one), hands hidden; no such room is refused (RESULT_ROOM_NOT_FOUND).</summary>
		public JsonObject DoWatch(string roomId)
		{
			lock (gate)
			{
				if (!rooms.ContainsKey(roomId ?? "")) throw new Refused(RESULT_ROOM_NOT_FOUND);
				return new JsonObject { ["card_master_id"] = 0, ["is_open_hand_owner"] = 0, ["is_open_hand_guest"] = 0 };
			}
		}

		public JsonObject InitializeRoomBattle(int viewerId, string roomId)
		{
			lock (gate)
			{
				string id = RoomOf(viewerId, roomId);
				if (id == null) return new JsonObject { ["result_reason"] = 1 };
				// Back from the room's battle: the room's next battle has a battle id of its own, on which both seats enter the node again.
				if (matches.TryGetValue(rooms[id].BattleId, out Match played) && played.Started) rooms[id] = ((nextBattleId++).ToString(), rooms[id].Owner);
				(string BattleId, int Owner) room = rooms[id];
				JsonObject answer = Score(viewerId, id, false);
				answer["battle_id"] = room.BattleId;
				answer["room_id"] = id;
				return answer;
			}
		}
	}
}

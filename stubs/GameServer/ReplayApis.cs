// Stand-in for the game's server, replays part: a recorded online battle's detail (replay/detail), and replays and decks shared in the guild and gathering chats (add_replay, replay_detail, add_deck, deck_log).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int CHAT_MESSAGE_DECK = 2, CHAT_MESSAGE_REPLAY = 5;

		private void RegisterReplays()
		{
			handlers["replay/detail"] = c => ReplayDetail(c, c.User, Str(c.Body, "battle_id"));
			foreach (string chat in new[] { "guild_chat", "gathering_chat" })
			{
				handlers[chat + "/add_replay"] = c =>
				{
					JsonObject battle = c.User.Battles.FirstOrDefault(b => Str(b, "battle_id") == Str(c.Body, "battle_id"));
					if (battle == null || Realtime == null)
					{
						c.ResultCode = RESULT_BAD_REQUEST;
						return null;
					}
					Realtime.ChatPostReplay(GatheringChat(chat, c.User), c.User.ViewerId, (JsonObject)battle.DeepClone());
					return new JsonObject();
				};
				handlers[chat + "/add_deck"] = c =>
				{
					JsonObject deck;
					if (!c.User.Decks.TryGetValue(Int(c.Body, "deck_no"), out deck) || Realtime == null)
					{
						return Refuse(c);
					}
					Realtime.ChatPostDeck(GatheringChat(chat, c.User), c.User.ViewerId, (JsonObject)deck.DeepClone());
					return new JsonObject();
				};
				handlers[chat + "/deck_log"] = c => Realtime == null ? Refuse(c) : new JsonObject { ["deck_log"] = Realtime.ChatDeckLog(GatheringChat(chat, c.User)), ["maintenance_card_list"] = new JsonArray() };
				handlers[chat + "/replay_detail"] = c =>
				{
					var shared = Realtime != null ? Realtime.ChatReplay(GatheringChat(chat, c.User), Int(c.Body, "message_id")) : null;
					return shared == null ? Refuse(c) : ReplayDetail(c, GetUser(shared.Value.ViewerId), Str(shared.Value.Replay, "battle_id"));
				};
			}
		}

		private static JsonObject Refuse(Call c)
		{
			c.ResultCode = RESULT_BAD_REQUEST;
			return null;
		}

		/// <summary>
		/// One of the user's recorded battles as ReplayDetailInfo reads it: the record kept at its
		/// finish (opponent, classes, result, format), and from the realtime server the battle's
		/// seed, field, first player (a viewer id), both players' decks and its relayed operations
		/// as a watch answer's playlist. The user is the owner side; a battle not recorded is refused.
		/// </summary>
		private JsonObject ReplayDetail(Call c, User user, string battleId)
		{
			JsonObject battle = user == null ? null : user.Battles.FirstOrDefault(b => Str(b, "battle_id") == battleId);
			JsonObject played = battle != null && Realtime != null ? Realtime.Replay(battleId, user.ViewerId) : null;
			if (played == null)
			{
				return Refuse(c);
			}
			int opponentId = played["opponent_viewer_id"] != null ? (int)played["opponent_viewer_id"] : 0;
			User other = GetUser(opponentId);
			JsonObject detail = (JsonObject)played.DeepClone();
			detail["viewer_id"] = user.ViewerId;
			detail["name"] = user.Name;
			detail["emblem_id"] = user.EmblemId;
			detail["degree_id"] = user.DegreeId;
			detail["country_code"] = user.CountryCode;
			detail["opponent_name"] = other != null ? other.Name : battle["opponent_name"].DeepClone();
			detail["opponent_emblem_id"] = other != null ? other.EmblemId : 0;
			detail["opponent_degree_id"] = other != null ? other.DegreeId : 0;
			detail["opponent_country_code"] = other != null ? other.CountryCode : "";
			detail["class_id"] = battle["class_id"].DeepClone();
			detail["opponent_class_id"] = battle["opponent_class_id"].DeepClone();
			detail["is_win"] = Str(battle, "is_win") == "1" ? 1 : 0;
			detail["deck_format"] = battle["deck_format"].DeepClone();
			return detail;
		}
	}

	public partial class RealtimeServer
	{
		/// <summary>
		/// A battle as the viewer played it: battle id, seed, field, who went first (the first to
		/// join), the opponent, each side's deck and sleeve as the battle started with them, and the
		/// relayed messages as a watch answer ({uri: Watch, playlist}); null when the viewer played
		/// no such battle.
		/// </summary>
		public JsonObject Replay(string battleId, int viewerId)
		{
			Match m;
			lock (gate)
			{
				if (!matches.TryGetValue(battleId ?? "", out m) || !m.Players.Any(p => p.ViewerId == viewerId))
				{
					return null;
				}
			}
			Client self = m.Players.First(p => p.ViewerId == viewerId);
			Client oppo = m.Players.FirstOrDefault(p => p != self);
			JsonObject selfInfo = m.Infos.GetValueOrDefault(viewerId) ?? new JsonObject();
			JsonObject oppoInfo = oppo != null ? m.Infos.GetValueOrDefault(oppo.ViewerId) ?? new JsonObject() : new JsonObject();
			JsonArray playlist = new JsonArray();
			foreach (string relayed in Relayed(battleId))
			{
				JsonObject entry = (JsonObject)JsonNode.Parse(relayed);
				entry["seq"] = playlist.Count + 1;
				playlist.Add(entry);
			}
			return new JsonObject
			{
				["battle_id"] = long.TryParse(battleId, out long id) ? id : 0,
				["seed"] = m.Seed,
				["field_id"] = m.FieldId,
				["first_turn"] = m.Players[0].ViewerId,
				["opponent_viewer_id"] = oppo != null ? oppo.ViewerId : 0,
				["sleeve_id"] = selfInfo["sleeveId"] != null ? selfInfo["sleeveId"].DeepClone() : 0,
				["opponent_sleeve_id"] = oppoInfo["sleeveId"] != null ? oppoInfo["sleeveId"].DeepClone() : 0,
				["deck"] = selfInfo["deck"] != null ? selfInfo["deck"].DeepClone() : new JsonArray(),
				["opponent_deck"] = oppoInfo["deck"] != null ? oppoInfo["deck"].DeepClone() : new JsonArray(),
				["play_list"] = new JsonObject { [RECEIVE_URI] = "Watch", ["playlist"] = playlist },
			};
		}

		/// <summary>A replay shared in a chat: a message of the replay kind carrying the battle as the replay list shows it.</summary>
		public void ChatPostReplay(string channel, int viewerId, JsonObject replay)
		{
			lock (gate)
			{
				ChatPost(channel, viewerId, new JsonObject { ["type"] = Server.CHAT_MESSAGE_REPLAY, ["message"] = "" });
				chats[channel].Last()["replay"] = replay;
			}
		}

		/// <summary>A deck shared in a chat: a message of the deck kind carrying the user's deck, with its message's id, also its id in the chat's log (the stand-in deletes none).</summary>
		public void ChatPostDeck(string channel, int viewerId, JsonObject deck)
		{
			lock (gate)
			{
				ChatPost(channel, viewerId, new JsonObject { ["type"] = Server.CHAT_MESSAGE_DECK, ["message"] = "" });
				deck["message_id"] = chats[channel].Count;
				deck["deck_no"] = chats[channel].Count;
				deck["delete_permission_exists"] = false;
				chats[channel].Last()["deck"] = deck;
			}
		}

		/// <summary>The decks shared in a chat, oldest first, under their format's API number (rotation, unlimited and pre-rotation always listed).</summary>
		public JsonObject ChatDeckLog(string channel)
		{
			lock (gate)
			{
				JsonObject log = new JsonObject { ["1"] = new JsonArray(), ["2"] = new JsonArray(), ["3"] = new JsonArray() };
				foreach (JsonObject deck in (chats.TryGetValue(channel, out var messages) ? messages : new List<JsonObject>()).Select(m => m["deck"]).OfType<JsonObject>())
				{
					string format = S(deck["deck_format"]);
					if (log[format] == null) log[format] = new JsonArray();
					((JsonArray)log[format]).Add(deck.DeepClone());
				}
				return log;
			}
		}

		/// <summary>The poster and the battle of a chat's replay message; null when there is none.</summary>
		public (int ViewerId, JsonObject Replay)? ChatReplay(string channel, int messageId)
		{
			lock (gate)
			{
				JsonObject m = chats.TryGetValue(channel, out var log) ? log.FirstOrDefault(x => (int)x["message_id"] == messageId) : null;
				return m != null && m["replay"] is JsonObject r ? ((int)m["viewer_id"], (JsonObject)r.DeepClone()) : null;
			}
		}
	}
}

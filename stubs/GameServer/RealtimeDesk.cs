// Stand-in for the game's server: the HTTP side of online play (do_matching and room create/enter answers) that hands out battle ids and this realtime server's address.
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

		private readonly List<int> waiting = new List<int>();
		private readonly Dictionary<int, string> paired = new Dictionary<int, string>();
		private readonly Dictionary<string, (string BattleId, int Owner)> rooms = new Dictionary<string, (string, int)>();
		private int nextRoomId = 100001;

		public JsonObject Answer(string path, int viewerId, JsonObject body)
		{
			path = path.Trim('/');
			if (path.EndsWith("/do_matching")) return DoMatching(viewerId);
			if (path.EndsWith("/create_room")) return CreateRoom(viewerId);
			if (path.EndsWith("/enter_room")) return EnterRoom(viewerId, body != null && body["room_id"] != null ? S(body["room_id"]) : "");
			return null;
		}

		/// <summary>The first to ask waits; the next one is paired with it and both get the battle id.</summary>
		public JsonObject DoMatching(int viewerId)
		{
			lock (gate)
			{
				string battleId;
				if (!paired.TryGetValue(viewerId, out battleId))
				{
					int other = waiting.FirstOrDefault(v => v != viewerId);
					if (other == 0)
					{
						if (!waiting.Contains(viewerId)) waiting.Add(viewerId);
						return new JsonObject { ["matching_state"] = MATCHING_WAITING, ["retry_period"] = 1, ["timeout_period"] = 60 };
					}
					waiting.Remove(other);
					waiting.Remove(viewerId);
					battleId = (nextBattleId++).ToString();
					paired[other] = battleId;
					paired[viewerId] = battleId;
				}
				paired.Remove(viewerId);
				return new JsonObject { ["matching_state"] = MATCHING_SUCCEEDED, ["battle_id"] = battleId, ["node_server_url"] = Url, ["retry_period"] = 1, ["timeout_period"] = 60 };
			}
		}

		public JsonObject CreateRoom(int viewerId)
		{
			lock (gate)
			{
				string roomId = (nextRoomId++).ToString();
				string battleId = (nextBattleId++).ToString();
				rooms[roomId] = (battleId, viewerId);
				return new JsonObject { ["room_id"] = roomId, ["display_room_id"] = roomId, ["battle_id"] = battleId, ["node_server_url"] = Url, ["is_invitation_user"] = false };
			}
		}

		/// <summary>result_reason 0 with the owner as the opponent, or 1 when there is no such room.</summary>
		public JsonObject EnterRoom(int viewerId, string roomId)
		{
			lock (gate)
			{
				(string BattleId, int Owner) room;
				if (!rooms.TryGetValue(roomId ?? "", out room)) return new JsonObject { ["result_reason"] = 1 };
				JsonObject owner = PlayerInfo(room.Owner) ?? new JsonObject();
				return new JsonObject
				{
					["result_reason"] = 0,
					["room_id"] = roomId,
					["display_room_id"] = roomId,
					["battle_id"] = room.BattleId,
					["node_server_url"] = Url,
					["is_friend"] = 0,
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
				};
			}
		}
	}
}

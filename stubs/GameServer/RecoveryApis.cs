// Stand-in for the game's server, battle recovery part: a player whose online battle is still open on the node (it left it mid-battle) is flagged at load (battle_recovery_status), gets the battle back (battle/get_recovery_params) to rejoin it on the node, or gives it up (battle/abort_recovery: a retire, the opponent wins).
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		//! Data.Load's BattleRecoveryStatus: a network battle to go back to.
		public const int BATTLE_RECOVERY_STATUS_OPEN = 1;

		private void RegisterRecovery()
		{
			var load = handlers["load/index"];
			handlers["load/index"] = c =>
			{
				JsonNode data = load(c);
				if (data is JsonObject o && o.ContainsKey("user_info") && OpenBattle(c.User) != null) o["battle_recovery_status"] = BATTLE_RECOVERY_STATUS_OPEN;
				return data;
			};
			handlers["battle/get_recovery_params"] = c =>
			{
				string battleId = OpenBattle(c.User);
				JsonObject played = battleId != null ? Realtime.Recovery(battleId, c.User.ViewerId) : null;
				if (played == null) return new JsonObject();
				User other = GetUser(played["opponent_viewer_id"] != null ? (int)played["opponent_viewer_id"] : 0);
				played["viewer_id"] = c.User.ViewerId;
				played["name"] = c.User.Name;
				played["emblem_id"] = c.User.EmblemId;
				played["degree_id"] = c.User.DegreeId;
				played["country_code"] = c.User.CountryCode;
				played["opponent_name"] = other != null ? other.Name : "";
				played["opponent_country_code"] = other != null ? other.CountryCode : "";
				return played;
			};
			handlers["battle/abort_recovery"] = c =>
			{
				string battleId = OpenBattle(c.User);
				if (battleId != null) Realtime.Abort(battleId, c.User.ViewerId);
				return new JsonObject();
			};
		}

		/// <summary>The id of the user's node battle that it left while it was on (its finish not reported), else null.</summary>
		private string OpenBattle(User user)
		{
			string battleId = Realtime != null ? Realtime.LeftBattle(user.ViewerId) : null;
			return battleId != null && !user.Battles.Any(b => Str(b, "battle_id") == battleId) ? battleId : null;
		}
	}

	public partial class RealtimeServer
	{
		//! Battles given up by a player who left them (battle id, viewer id).
		private readonly HashSet<(string, int)> aborted = new HashSet<(string, int)>();
		//! The kind of battle (the client's battle type) each player's latest matching asked for, by its API path.
		private readonly Dictionary<int, int> matchedKinds = new Dictionary<int, int>();
		private static readonly (string Path, int Kind)[] MatchingKinds = { ("_free_battle/", 3), ("_rank_battle/", 4), ("/arena_two_pick", 7), ("/arena_sealed", 19) };

		/// <summary>A player asks matching (do_matching at path): the kind of battle it will play is kept for its recovery.</summary>
		public void Matching(int viewerId, string path)
		{
			int kind = MatchingKinds.Where(k => path.Contains(k.Path)).Select(k => k.Kind).FirstOrDefault();
			lock (gate) { if (kind != 0) matchedKinds[viewerId] = kind; else matchedKinds.Remove(viewerId); }
		}

		/// <summary>The latest started battle whose player (the viewer) lost its connection and has not given it up; null when none.</summary>
		public string LeftBattle(int viewerId)
		{
			lock (gate)
			{
				Match m = matches.Values.LastOrDefault(x => x.Started && x.Players.Any(p => p.ViewerId == viewerId && p.Socket.State != WebSocketState.Open)
					&& !aborted.Contains((x.BattleId, viewerId)));
				return m != null ? m.BattleId : null;
			}
		}

		/// <summary>
		/// The battle as the player left it (Replay's answer) with what the node holds of its place in
		/// it: the messages relayed to it (play_seq), the last of its numbered messages taken (pub_seq), whether both mulligans
		/// were made, and this node's address; each side's class and leader.
		/// </summary>
		public JsonObject Recovery(string battleId, int viewerId)
		{
			JsonObject played = Replay(battleId, viewerId);
			if (played == null) return null;
			lock (gate)
			{
				Match m = matches[battleId];
				Client self = m.Players.First(p => p.ViewerId == viewerId);
				List<JsonObject> relayed = m.Relayed.Select(r => (JsonObject)JsonNode.Parse(r)).ToList();
				// The playlist's messages are applied again in their order (seq); the node's numbering of those to come goes on from play_seq.
				foreach (JsonObject entry in ((JsonObject)played["play_list"])["playlist"].AsArray().Cast<JsonObject>()) entry.Remove(PLAY_SEQ);
				played["play_seq"] = self.PlaySeq;
				played["pub_seq"] = self.PubSeq;
				played["is_mulligan_end"] = m.Players.All(p => relayed.Any(r => S(r[RECEIVE_URI]) == "Ready" && S(r["vid"]) == p.ViewerId.ToString()));
				played["node_server_url"] = Url;
				if (matchedKinds.TryGetValue(viewerId, out int kind)) played["recovery_battle_type"] = kind;
				played["room_id"] = rooms.Where(r => r.Value.BattleId == battleId).Select(r => r.Key).FirstOrDefault() ?? "";
				int opponentId = played["opponent_viewer_id"] != null ? (int)played["opponent_viewer_id"] : 0;
				JsonNode classId = (PlayerInfo(viewerId) ?? new JsonObject())["classId"], oppoClassId = (PlayerInfo(opponentId) ?? new JsonObject())["classId"];
				foreach (string key in new[] { "class_id", "chara_id" })
				{
					played[key] = classId != null ? classId.DeepClone() : 0;
					played["opponent_" + key] = oppoClassId != null ? oppoClassId.DeepClone() : 0;
				}
			}
			return played;
		}

		/// <summary>
		/// A player back in the battle it left (RecoveryStart on a new connection to the battle id):
		/// the new connection takes its seat, numbering on from the messages relayed to the old one,
		/// and the opponent's messages reach it again.
		/// </summary>
		private void Rejoin(Client c)
		{
			Match m;
			if (c.Match != null || !matches.TryGetValue(c.QueryBattleId ?? "", out m)) return;
			int seat = m.Players.FindIndex(p => p.ViewerId == c.ViewerId && p != c);
			if (seat < 0) return;
			c.PlaySeq = m.Players[seat].PlaySeq;
			c.PubSeq = System.Math.Max(c.PubSeq, m.Players[seat].PubSeq);
			c.Loaded = c.AskedMatch = true;
			c.Match = m;
			m.Players[seat] = c;
		}

		/// <summary>The player gives up the battle it left: a retire from its seat reaches the opponent, who wins.</summary>
		public void Abort(string battleId, int viewerId)
		{
			List<(Client, JsonObject)> sends = new List<(Client, JsonObject)>();
			lock (gate)
			{
				Match m;
				if (!matches.TryGetValue(battleId ?? "", out m) || !aborted.Add((battleId, viewerId))) return;
				Client self = m.Players.FirstOrDefault(p => p.ViewerId == viewerId);
				if (self != null) Relay(self, new JsonObject { [RECEIVE_URI] = "Retire" }, sends);
			}
			foreach ((Client to, JsonObject msg) in sends) _ = Emit(to, "synchronize", msg);
		}
	}
}

// Stand-in for the game's realtime battle server (the node): Socket.IO 2 over Engine.IO 3 WebSockets at /socket.io/; pairs two clients that ask to match and relays their operations in order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// Wire format, as the client's RealTimeNetworkAgent sends it: events "msg", "hand" and "alive"
	/// with one binary attachment, a MessagePack string. A "msg" or "alive" string is the client's
	/// JSON encrypted as Cute.CryptAES does it (AES-256-CBC, IV in front, Base64); a "hand" string is
	/// a plain JSON list. An emit with an ack id is acked with its pubSeq; a numbered message the node
	/// holds already (sent again after a late ack) is acked only, and the "alive" answer names the last held.
	/// A match is keyed by its battle id (the message's battleId, else the BattleId query value);
	/// a client that names none is paired with the first one waiting. "InitBattle" and
	/// "InitRoomBattle" answer "Matched" once two are in; two "Loaded" answer "BattleStart". Room
	/// messages join the room by its battleId and go to the others. Every other message goes to the
	/// opponent, numbered playSeq per receiver, and is kept for watching and replays: a watcher polls
	/// "Watch" and reads it as a playlist, and is pushed the same answer at each change. Two set-up
	/// room seats are told "RoomReady". "InitNetwork" is answered at once; "Judge" is answered
	/// "JudgeResult" with the result the asking player's battle gives.
	/// </summary>
	public partial class RealtimeServer
	{
		public const string RECEIVE_URI = "uri";
		public const string SEND_SEQ = "pubSeq";
		public const string PLAY_SEQ = "playSeq";
		private static readonly HashSet<string> JoinUris = new HashSet<string> { "InitBattle", "InitRoomBattle", "RoomCreate", "RoomEntry", "GatheringEntry", "Reenter" };
		private static readonly HashSet<string> MatchUris = new HashSet<string> { "InitBattle", "InitRoomBattle" };
		//! A room's seat left: the guest leaves, the owner closes the room (both seats go), the owner sends the guest away.
		private static readonly HashSet<string> LeaveUris = new HashSet<string> { "Leave", "Release", "Kick" };

		public class Client
		{
			public string Sid;
			public string QueryBattleId;
			public int ViewerId;
			public Match Match;
			public bool Loaded;
			public bool AskedMatch;
			public bool Watcher;
			//! The room seat is set up (its SetupComplete, not cancelled since).
			public bool SetUp;
			//! A watcher's last wSeq: the relayed messages it holds.
			public int WatchFrom;
			//! The seats a watcher knows: the users its last room poll named, and each seat told it since.
			public HashSet<int> WatchUsers;
			public int PlaySeq;
			//! The highest pubSeq the player sent: its messages that the node holds.
			public int PubSeq;
			internal WebSocket Socket;
			internal readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
			internal JsonArray PendingPacket;
			internal int PendingAck = -1;
			internal string PendingEvent;
		}

		public class Match
		{
			public string BattleId;
			public readonly List<Client> Players = new List<Client>();
			public readonly List<Client> Watchers = new List<Client>();
			//! What was relayed, oldest first: the JSON of each message as sent.
			public readonly List<string> Relayed = new List<string>();
			public bool Started;
			//! A player's battle was judged over (its result asked for).
			public bool Over;
			internal bool Auto;
			//! Both players' battles draw from the same seed on the same field.
			public int Seed = Environment.TickCount & 0x7fffffff;
			public int FieldId = 1;
			//! Each player's info (name, class, sleeve, deck) as the battle started with it, by viewer id.
			public readonly Dictionary<int, JsonObject> Infos = new Dictionary<int, JsonObject>();
		}

		private readonly object gate = new object();
		private readonly Dictionary<string, Match> matches = new Dictionary<string, Match>();
		//! Each room's first-turn choice (RoomConnectController.FirstTurn) as its owner last sent it.
		private readonly Dictionary<string, int> roomTurns = new Dictionary<string, int>();
		//! Every pairing of two players, oldest first.
		private readonly List<(int A, int B, DateTime Time, string BattleId)> played = new List<(int, int, DateTime, string)>();

		/// <summary>
		/// The viewer's latest pairing: battle id, opponent and time; null when none.
		/// </summary>
		public (string BattleId, int Opponent, DateTime Time)? LastPairing(int viewerId)
		{
			lock (gate)
			{
				for (int i = played.Count - 1; i >= 0; i--)
				{
					if (played[i].A == viewerId || played[i].B == viewerId)
					{
						return (played[i].BattleId, played[i].A == viewerId ? played[i].B : played[i].A, played[i].Time);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The players the viewer was paired with, latest first, each once with the latest time.
		/// </summary>
		public List<(int Opponent, DateTime Time)> PlayedWith(int viewerId)
		{
			lock (gate)
			{
				return played.Where(p => p.A == viewerId || p.B == viewerId).Select(p => (p.A == viewerId ? p.B : p.A, p.Time))
					.GroupBy(p => p.Item1).Select(g => (g.Key, g.Max(p => p.Time))).OrderByDescending(p => p.Item2).ToList();
			}
		}
		private HttpListener listener;
		private long nextBattleId = 100001;

		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>The selfInfo and selfDeck of a viewer, as the game server holds them; the default gives the viewer id only.</summary>
		public Func<int, JsonObject> PlayerInfo = viewerId => new JsonObject { ["viewerId"] = viewerId, ["userName"] = "Player" + viewerId, ["name"] = "Player" + viewerId };
		/// <summary>Whether the first viewer has the second in its friend list; the default knows no friends.</summary>
		public Func<int, int, bool> IsFriendOf = (viewerId, other) => false;

		/// <summary>
		/// Players are the game server's users: their names, and the deck they matched with (as
		/// do_matching named it) as class, sleeve and cards.
		/// </summary>
		public void UseUsersOf(Server server)
		{
			IsFriendOf = (viewerId, other) => server.GetUser(viewerId)?.Friends.Contains(other) == true;
			PlayerInfo = viewerId =>
			{
				Server.User u = server.GetUser(viewerId);
				string name = u != null && u.Name != "" ? u.Name : "Player" + viewerId;
				JsonObject info = new JsonObject { ["viewerId"] = viewerId, ["userName"] = name, ["name"] = name };
				int deckNo;
				bool twoPick, roomDraft, sealedRun;
				string arena;
				JsonObject deck;
				lock (gate)
				{
					if (!matchDecks.TryGetValue(viewerId, out deckNo)) deckNo = 0;
					twoPick = twoPickMatches.TryGetValue(viewerId, out roomDraft);
					sealedRun = sealedMatches.Contains(viewerId);
					if (!arenaMatches.TryGetValue(viewerId, out arena)) arena = null;
				}
				if (u != null && (deck = twoPick ? ModesApis.TwoPickDeck(u, roomDraft) : sealedRun ? SealedApis.SealedDeck(u) : arena != null ? server.ArenaEntryDeck(u, arena) : Server.DeckOf(u, deckNo)) != null)
				{
					info["classId"] = deck["class_id"] != null ? deck["class_id"].DeepClone() : 0;
					info["sleeveId"] = deck["sleeve_id"] != null ? deck["sleeve_id"].DeepClone() : 0;
					JsonArray cards = new JsonArray();
					JsonArray ids = deck["card_id_array"] as JsonArray;
					for (int i = 0; ids != null && i < ids.Count; i++) cards.Add(new JsonObject { ["cardId"] = ids[i].DeepClone(), ["idx"] = i });
					info["deck"] = cards;
				}
				return info;
			};
		}

		public void Start(int port)
		{
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add(Url + "socket.io/");
			listener.Start();
			Task.Run(Accept);
		}

		public void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l != null) l.Close();
		}

		/// <summary>The messages relayed in a battle, oldest first (for watching and replays).</summary>
		public List<string> Relayed(string battleId)
		{
			lock (gate)
			{
				Match m;
				return matches.TryGetValue(battleId ?? "", out m) ? new List<string>(m.Relayed) : new List<string>();
			}
		}

		public List<string> BattleIds()
		{
			lock (gate) return matches.Keys.ToList();
		}

		private async Task Accept()
		{
			HttpListener l = listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = await l.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				if (!ctx.Request.IsWebSocketRequest)
				{
					ctx.Response.StatusCode = 400;
					ctx.Response.Close();
					continue;
				}
				_ = Task.Run(() => Serve(ctx));
			}
		}

		private async Task Serve(HttpListenerContext ctx)
		{
			HttpListenerWebSocketContext wsc;
			try
			{
				wsc = await ctx.AcceptWebSocketAsync(null);
			}
			catch (Exception)
			{
				return;
			}
			Client c = new Client { Socket = wsc.WebSocket, Sid = Guid.NewGuid().ToString("N"), QueryBattleId = ctx.Request.QueryString["BattleId"] ?? "" };
			int viewerId;
			if (int.TryParse(Decrypt(ctx.Request.QueryString["viewerId"]), out viewerId)) c.ViewerId = viewerId;
			await SendText(c, "0{\"sid\":\"" + c.Sid + "\",\"upgrades\":[],\"pingInterval\":25000,\"pingTimeout\":60000}");
			await SendText(c, "40");
			await Emit(c, "connect_socket", null);
			byte[] buffer = new byte[64 * 1024];
			try
			{
				while (c.Socket.State == WebSocketState.Open)
				{
					List<byte> data = new List<byte>();
					WebSocketReceiveResult r;
					do
					{
						r = await c.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
						if (r.MessageType == WebSocketMessageType.Close) throw new WebSocketException("closed");
						data.AddRange(new ArraySegment<byte>(buffer, 0, r.Count));
					}
					while (!r.EndOfMessage);
					if (r.MessageType == WebSocketMessageType.Text) await OnText(c, Encoding.UTF8.GetString(data.ToArray()));
					else if (data.Count > 0) await OnAttachment(c, data.Skip(1).ToArray());
				}
			}
			catch (Exception)
			{
			}
			await Lost(c);
		}

		private async Task OnText(Client c, string text)
		{
			if (text == "2")
			{
				await SendText(c, "3");
				return;
			}
			if (text.Length < 2 || text[0] != '4') return;
			// Socket.IO: type[attachments-][id][json]
			int i = 1;
			char type = text[i++];
			if (type != '2' && type != '5') return;
			if (type == '5') i = text.IndexOf('-', i) + 1;
			int idStart = i;
			while (i < text.Length && char.IsDigit(text[i])) i++;
			c.PendingAck = i > idStart ? int.Parse(text.Substring(idStart, i - idStart)) : -1;
			c.PendingPacket = JsonNode.Parse(text.Substring(i)) as JsonArray;
			c.PendingEvent = c.PendingPacket != null && c.PendingPacket.Count > 0 ? (string)c.PendingPacket[0] : null;
			if (type == '2') await OnEvent(c, c.PendingEvent, null, c.PendingAck);
		}

		private async Task OnAttachment(Client c, byte[] attachment)
		{
			if (c.PendingEvent == null) return;
			string ev = c.PendingEvent;
			c.PendingEvent = null;
			await OnEvent(c, ev, ReadMsgPackString(attachment), c.PendingAck);
		}

		private async Task OnEvent(Client c, string ev, string body, int ackId)
		{
			if (ev == "hand")
			{
				JsonArray hand = body != null ? JsonNode.Parse(body) as JsonArray : null;
				if (ackId >= 0) await Ack(c, ackId, hand != null && hand.Count > 3 ? hand[3].ToJsonString() : "0");
				// A hand's pubSeq (its fourth field) is one of the player's numbered messages too.
				if (hand != null && hand.Count > 3 && int.TryParse(hand[3].ToJsonString(), out int handSeq)) lock (gate) c.PubSeq = Math.Max(c.PubSeq, handSeq);
				return;
			}
			JsonObject msg = body != null ? JsonNode.Parse(Decrypt(body) is string s && s.Length > 0 ? s : "{}") as JsonObject : null;
			if (msg == null) return;
			if (ackId >= 0) await Ack(c, ackId, msg.ContainsKey(SEND_SEQ) ? msg[SEND_SEQ].ToJsonString() : "0");
			int vid;
			if (c.ViewerId == 0 && int.TryParse(S(msg["viewerId"]), out vid)) c.ViewerId = vid;
			string uri = S(msg[RECEIVE_URI]) ?? "";
			if (ev == "alive")
			{
				JsonObject alive = new JsonObject { [RECEIVE_URI] = "Gungnir", ["scs"] = "ONLINE", ["ocs"] = Opponent(c) != null ? "ONLINE" : "WAITING" };
				// The last of the player's numbered messages the node holds: a player whose ack came too late sends again from there.
				lock (gate) if (c.PubSeq > 0) { alive["clientPubSeq"] = c.PubSeq; alive["reqResend"] = 0; }
				await Emit(c, "alive", alive);
				return;
			}
			List<(Client, JsonObject)> sends = new List<(Client, JsonObject)>();
			lock (gate)
			{
				if (int.TryParse(S(msg[SEND_SEQ]), out int pubSeq))
				{
					// A message sent again that the node holds already is acked only.
					if (pubSeq <= c.PubSeq) return;
					c.PubSeq = pubSeq;
				}
				if (uri == "InitNetwork") sends.Add((c, new JsonObject { [RECEIVE_URI] = uri }));
				else if (uri == "RecoveryStart") Rejoin(c);
				else if (JoinUris.Contains(uri)) Join(c, msg, uri, sends);
				else if (uri == "InitWatch" || uri == "Watch") Watch(c, msg, uri, sends);
				else if (uri == "Loaded") Loaded(c, sends);
				else if (uri == "Judge") Judge(c, msg, sends);
				else if (LeaveUris.Contains(uri) && c.Match != null && !c.Watcher) Leave(c, msg, uri, sends);
				else if (c.Match != null) Relay(c, msg, sends);
			}
			foreach ((Client to, JsonObject m) in sends) await Emit(to, "synchronize", m);
		}

		private void Join(Client c, JsonObject msg, string uri, List<(Client, JsonObject)> sends)
		{
			string id = S(msg["battleId"]) ?? S(msg["bid"]) ?? c.QueryBattleId;
			Match m = c.Match;
			if (m == null)
			{
				if (string.IsNullOrEmpty(id))
				{
					m = matches.Values.FirstOrDefault(x => x.Players.Count == 1 && !x.Started && x.Auto);
					id = m != null ? m.BattleId : (nextBattleId++).ToString();
				}
				if (!matches.TryGetValue(id, out m)) matches[id] = m = new Match { BattleId = id, Auto = string.IsNullOrEmpty(S(msg["battleId"]) ?? S(msg["bid"]) ?? c.QueryBattleId) };
				if (m.Players.Count >= 2)
				{
					// Both seats are taken: a room's entrant is told it cannot enter.
					if (!MatchUris.Contains(uri)) sends.Add((c, new JsonObject { [RECEIVE_URI] = uri, ["resultCode"] = RESULT_ROOM_SETUP_LOCK }));
					return;
				}
				m.Players.Add(c);
				c.Match = m;
				if (m.Players.Count == 2 && m.Players[0].ViewerId != c.ViewerId)
				{
					played.Add((m.Players[0].ViewerId, c.ViewerId, DateTime.UtcNow, m.BattleId));
				}
			}
			if (!MatchUris.Contains(uri))
			{
				// Who entered, as the room's other seat reads it.
				foreach (KeyValuePair<string, JsonNode> kv in PlayerInfo(c.ViewerId) ?? new JsonObject())
				{
					if (!msg.ContainsKey(kv.Key) && kv.Key != "deck") msg[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
				}
				// The seat is taken: the sender is told (resultCode 1; a room's owner entering the room the server made for it, as its creation), the others see who came.
				JsonObject answer = new JsonObject { [RECEIVE_URI] = uri == "RoomEntry" && rooms.Values.Any(r => r.BattleId == m.BattleId && r.Owner == c.ViewerId) ? "RoomCreate" : uri, ["resultCode"] = 1 };
				// The owner's first-turn choice made before: the entrant's seat shows it.
				if (RoomOf(m) != null && roomTurns.TryGetValue(RoomOf(m), out int turn)) answer["turnSelect"] = turn;
				sends.Add((c, answer));
				// An owner entering after its guest is told of the guest, as the guest's entry was relayed.
				if (S(answer[RECEIVE_URI]) == "RoomCreate")
				{
					foreach (JsonObject e in m.Relayed.Select(r => JsonNode.Parse(r).AsObject()).Where(e => S(e[RECEIVE_URI]) == "RoomEntry" && (int)e["vid"] != c.ViewerId))
					{
						e[PLAY_SEQ] = ++c.PlaySeq;
						sends.Add((c, e));
					}
				}
				Relay(c, msg, sends);
				return;
			}
			c.Loaded = false;
			c.AskedMatch = true;
			// A room's two seats are in before their battle is asked for: both must ask.
			if (m.Players.Count == 2 && m.Players.All(p => p.Match == m && p.AskedMatch))
			{
				foreach (Client p in m.Players) sends.Add((p, Info(p, "Matched")));
			}
		}

		private void Loaded(Client c, List<(Client, JsonObject)> sends)
		{
			Match m = c.Match;
			if (m == null) return;
			c.Loaded = true;
			if (m.Players.Count < 2 || !m.Players.All(p => p.Loaded) || m.Started) return;
			m.Started = true;
			long micro = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 1000;
			foreach (Client p in m.Players) m.Infos[p.ViewerId] = PlayerInfo(p.ViewerId) ?? new JsonObject();
			foreach (Client p in m.Players)
			{
				JsonObject start = Info(p, "BattleStart");
				start["battleStartDate"] = micro;
				sends.Add((p, start));
			}
			PushWatch(m, sends);
		}

		/// <summary>Matched and BattleStart: both players' info, the own deck, and who goes first (0 first, 1 second: First).</summary>
		private JsonObject Info(Client p, string uri)
		{
			Client o = Opponent(p);
			JsonObject self = (JsonObject)(PlayerInfo(p.ViewerId) ?? new JsonObject()).DeepClone();
			JsonObject oppo = (JsonObject)(PlayerInfo(o.ViewerId) ?? new JsonObject()).DeepClone();
			self["seed"] = p.Match.Seed;
			self["fieldId"] = p.Match.FieldId;
			oppo["seed"] = p.Match.Seed;
			oppo["fieldId"] = p.Match.FieldId;
			JsonObject info = new JsonObject
			{
				[RECEIVE_URI] = uri,
				["bid"] = p.Match.BattleId,
				["turnState"] = First(p.Match) == p ? 0 : 1,
				["selfInfo"] = self.DeepClone(),
				["oppoInfo"] = oppo.DeepClone(),
			};
			if (self["deck"] != null) info["selfDeck"] = self["deck"].DeepClone();
			return info;
		}

		/// <summary>
		/// A watcher asks by polling. "InitWatch" is answered with the leave counts; each "Watch"
		/// with the room's state (WatchAnswer). A watcher's battle sends no more polls (the client
		/// emits nothing queued while it watches a battle), so the node pushes the same answer to
		/// the watchers at each change: the battle's start and each relayed message.
		/// </summary>
		private void Watch(Client c, JsonObject msg, string uri, List<(Client, JsonObject)> sends)
		{
			string id = S(msg["battleId"]) ?? S(msg["bid"]) ?? c.QueryBattleId;
			// A watcher names the room by its room id: the room's battle is watched; back from a
			// battle, the one before (its seats in the room) until a seat has entered the next.
			Match m = c.Match;
			if (id != null && rooms.ContainsKey(id))
			{
				int owner = rooms[id].Owner;
				id = rooms[id].BattleId;
				if (!matches.TryGetValue(id, out Match next) || next.Players.Count == 0) next = m ?? matches.Values.LastOrDefault(x => x.Players.Any(p => p.ViewerId == owner));
				if (m != null && next != m)
				{
					m.Watchers.Remove(c);
					c.Watcher = false;
				}
				if ((m = next) == null) return;
			}
			if (m == null && !matches.TryGetValue(id ?? "", out m)) return;
			if (!c.Watcher)
			{
				c.Watcher = true;
				c.Match = m;
				m.Watchers.Add(c);
				_ = Task.Run(() => PushWatchEvery(c, m));
			}
			if (uri == "InitWatch")
			{
				sends.Add((c, new JsonObject { [RECEIVE_URI] = uri, ["leaveCount"] = new JsonArray(0, 0), ["waitTime"] = 0 }));
				return;
			}
			if (msg["users"] is JsonArray users) c.WatchUsers = new HashSet<int>(users.Select(u => int.TryParse(S(u), out int v) ? v : 0));
			int from;
			int.TryParse(S(msg["wSeq"]), out from);
			c.WatchFrom = Math.Max(0, from);
			sends.Add((c, WatchAnswer(c, m)));
		}

		/// <summary>
		/// Each seat's state (200 in the room, 400 once the battle started), the owner's first-turn
		/// choice, the players' info once the battle is on, and the relayed messages after the watcher's wSeq as the playlist, each
		/// numbered seq with its sender's vid.
		/// </summary>
		private JsonObject WatchAnswer(Client c, Match m)
		{
			JsonObject answer = new JsonObject { [RECEIVE_URI] = "Watch" };
			JsonObject roomInfo = new JsonObject();
			// A battle judged over has its seats back in the room.
			bool on = m.Started && !m.Over;
			foreach (Client p in m.Players) roomInfo[p.ViewerId.ToString()] = on ? 400 : 200;
			answer["roomInfo"] = roomInfo;
			// A seat the watcher does not know (it entered after the watcher came) is told once, as userInfo.
			Client entered = c.WatchUsers == null ? null : m.Players.FirstOrDefault(p => !c.WatchUsers.Contains(p.ViewerId));
			if (entered != null)
			{
				c.WatchUsers.Add(entered.ViewerId);
				answer["userInfo"] = new JsonObject
				{
					["viewerId"] = entered.ViewerId, ["userName"] = PlayerInfo(entered.ViewerId)?["userName"]?.DeepClone() ?? "", ["battlePoint"] = 0, ["degreeId"] = 0, ["emblemId"] = 0,
					["country_code"] = "", ["rank"] = 0, ["isOfficial"] = 0, ["isOwner"] = rooms.Values.Any(r => r.BattleId == m.BattleId && r.Owner == entered.ViewerId) ? 1 : 0,
				};
			}
			answer["battleNum"] = on ? 1 : 0;
			// The owner's first-turn choice, as the room's seats are told it.
			if (RoomOf(m) != null && roomTurns.TryGetValue(RoomOf(m), out int turn)) answer["turnSelect"] = turn;
			if (on)
			{
				JsonArray infos = new JsonArray();
				foreach (Client p in m.Players) infos.Add((PlayerInfo(p.ViewerId) ?? new JsonObject()).DeepClone());
				answer["uinfoList"] = infos;
				answer["fieldId"] = m.FieldId;
				answer["seed"] = m.Seed;
				answer["firstTurn"] = First(m)?.ViewerId ?? 0;
			}
			JsonArray playlist = new JsonArray();
			for (int i = c.WatchFrom; i < m.Relayed.Count; i++)
			{
				JsonObject entry = (JsonObject)JsonNode.Parse(m.Relayed[i]);
				entry["seq"] = i + 1;
				playlist.Add(entry);
			}
			answer["playlist"] = playlist;
			return answer;
		}

		/// <summary>
		/// Besides at each change, a watcher is pushed its Watch answer every watch interval (2 s) once the
		/// battle is on, as a watcher's battle may start to play after the last change.
		/// </summary>
		private async Task PushWatchEvery(Client c, Match m)
		{
			while (c.Socket.State == WebSocketState.Open && c.Match == m)
			{
				await Task.Delay(2000);
				JsonObject answer;
				lock (gate) answer = m.Started && c.Match == m && c.WatchUsers != null ? WatchAnswer(c, m) : null;
				if (answer != null) await Emit(c, "synchronize", answer);
			}
		}

		//! The watched room changed: each watcher that has polled (named the seats it knows) is sent its Watch answer.
		private void PushWatch(Match m, List<(Client, JsonObject)> sends)
		{
			foreach (Client w in m.Watchers.Where(w => w.WatchUsers != null)) sends.Add((w, WatchAnswer(w, m)));
		}

		/// <summary>
		/// A player asks the node to judge its battle. Knowing no rules, the node answers it
		/// "JudgeResult" with the result its battle gives ("result" above 0: the battle is over).
		/// </summary>
		private void Judge(Client c, JsonObject msg, List<(Client, JsonObject)> sends)
		{
			int result;
			if (c.Match == null || c.Watcher || !int.TryParse(S(msg["result"]), out result) || result <= 0) return;
			c.Match.Over = true;
			sends.Add((c, new JsonObject { [RECEIVE_URI] = "JudgeResult", ["result"] = result }));
		}

		private void Relay(Client c, JsonObject msg, List<(Client, JsonObject)> sends)
		{
			Match m = c.Match;
			if (c.Watcher) return;
			msg.Remove(SEND_SEQ);
			msg.Remove("try");
			msg.Remove("uuid");
			// A chat stamp reaches the others as {chatStamp: {stamp}}.
			if (S(msg[RECEIVE_URI]) == "ChatStamp" && msg["stamp"] != null) msg["chatStamp"] = new JsonObject { ["stamp"] = msg["stamp"].DeepClone() };
			JsonObject kept = (JsonObject)msg.DeepClone();
			kept[PLAY_SEQ] = m.Relayed.Count + 1;
			kept["vid"] = c.ViewerId;
			m.Relayed.Add(kept.ToJsonString());
			PushWatch(m, sends);
			foreach (Client to in m.Players)
			{
				if (to == c) continue;
				JsonObject copy = (JsonObject)msg.DeepClone();
				copy[PLAY_SEQ] = ++to.PlaySeq;
				sends.Add((to, copy));
			}
			// A room whose two seats are both set up is ready: both seats are told RoomReady.
			string uri = S(msg[RECEIVE_URI]);
			// The owner's first-turn choice holds for the room's battles; its sender is told it is set.
			if (uri == "TurnSelect" && RoomOf(m) != null && int.TryParse(S(msg["turnSelect"]), out int turn))
			{
				roomTurns[RoomOf(m)] = turn;
				sends.Add((c, new JsonObject { [RECEIVE_URI] = uri, ["turnSelect"] = turn, ["isSelf"] = 1, [PLAY_SEQ] = ++c.PlaySeq }));
			}
			if (uri != "SetupComplete" && uri != "SetupCancel") return;
			c.SetUp = uri == "SetupComplete";
			if (m.Players.Count < 2 || !m.Players.All(p => p.SetUp)) return;
			foreach (Client p in m.Players)
			{
				p.SetUp = false;
				sends.Add((p, new JsonObject { [RECEIVE_URI] = "RoomReady", [PLAY_SEQ] = ++p.PlaySeq }));
			}
		}

		//! The room whose battle the match is, else null.
		private string RoomOf(Match m)
		{
			return rooms.Keys.FirstOrDefault(r => rooms[r].BattleId == m.BattleId);
		}

		//! Who goes first: as the room's owner chose (2 the owner, 3 the guest), else the first to join.
		private Client First(Match m)
		{
			string room = RoomOf(m);
			if (room == null || !roomTurns.TryGetValue(room, out int turn) || turn < 2) return m.Players.FirstOrDefault();
			return m.Players.FirstOrDefault(p => (p.ViewerId == rooms[room].Owner) == (turn == 2));
		}

		//! The node's result code for a room whose seats are both taken (NetworkBattleDefine.ReceiveNodeResultCode.RoomSetupLock).
		public const int RESULT_ROOM_SETUP_LOCK = 30008;

		/// <summary>
		/// A seat leaves its room: the others are told as any room message, the sender gets its
		/// own message back as done (resultCode 1, isSelf 1), and the seat left is free at once
		/// for who enters next (a kick frees the other seat, a release both).
		/// </summary>
		private void Leave(Client c, JsonObject msg, string uri, List<(Client, JsonObject)> sends)
		{
			Match m = c.Match;
			Relay(c, msg, sends);
			sends.Add((c, new JsonObject { [RECEIVE_URI] = uri, ["resultCode"] = 1, ["isSelf"] = 1, [PLAY_SEQ] = ++c.PlaySeq }));
			foreach (Client gone in m.Players.Where(p => uri == "Release" || (p == c) == (uri == "Leave")).ToList())
			{
				m.Players.Remove(gone);
				gone.Match = null;
				gone.SetUp = false;
			}
		}

		private static string S(JsonNode n)
		{
			return n == null ? null : n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString();
		}

		private Client Opponent(Client c)
		{
			lock (gate)
			{
				return c.Match == null ? null : c.Match.Players.FirstOrDefault(p => p != c);
			}
		}

		private async Task Lost(Client c)
		{
			Client o;
			lock (gate)
			{
				o = c.Watcher ? null : Opponent(c);
				if (c.Match != null)
				{
					c.Match.Watchers.Remove(c);
					if (!c.Match.Started) c.Match.Players.Remove(c);
				}
				if (!c.Watcher && (c.Match == null || !c.Match.Started)) LeaveMatching(c.ViewerId);
			}
			if (o != null) await Emit(o, "opponent_lost", null);
		}

		// ---- Socket.IO / Engine.IO 3 ----

		private async Task Ack(Client c, int id, string argJson)
		{
			await SendText(c, "43" + id + "[" + argJson + "]");
		}

		private async Task Emit(Client c, string ev, JsonObject body)
		{
			if (body == null)
			{
				await SendText(c, "42[\"" + ev + "\"]");
				return;
			}
			byte[] attachment = WriteMsgPackString(Encrypt(body.ToJsonString()));
			await c.SendLock.WaitAsync();
			try
			{
				await Send(c, Encoding.UTF8.GetBytes("451-[\"" + ev + "\",{\"_placeholder\":true,\"num\":0}]"), WebSocketMessageType.Text);
				byte[] frame = new byte[attachment.Length + 1];
				frame[0] = 4;
				Buffer.BlockCopy(attachment, 0, frame, 1, attachment.Length);
				await Send(c, frame, WebSocketMessageType.Binary);
			}
			finally
			{
				c.SendLock.Release();
			}
		}

		private async Task SendText(Client c, string text)
		{
			await c.SendLock.WaitAsync();
			try
			{
				await Send(c, Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text);
			}
			finally
			{
				c.SendLock.Release();
			}
		}

		private static async Task Send(Client c, byte[] bytes, WebSocketMessageType type)
		{
			try
			{
				if (c.Socket.State == WebSocketState.Open) await c.Socket.SendAsync(new ArraySegment<byte>(bytes), type, true, CancellationToken.None);
			}
			catch (Exception)
			{
			}
		}

		// ---- MessagePack strings and the node encryption (as Cute.CryptAES) ----

		public static string ReadMsgPackString(byte[] b)
		{
			int len, at;
			if ((b[0] & 0xe0) == 0xa0) { len = b[0] & 0x1f; at = 1; }
			else if (b[0] == 0xd9) { len = b[1]; at = 2; }
			else if (b[0] == 0xda) { len = (b[1] << 8) | b[2]; at = 3; }
			else if (b[0] == 0xdb) { len = (b[1] << 24) | (b[2] << 16) | (b[3] << 8) | b[4]; at = 5; }
			else return null;
			return Encoding.UTF8.GetString(b, at, len);
		}

		public static byte[] WriteMsgPackString(string s)
		{
			byte[] text = Encoding.UTF8.GetBytes(s);
			int n = text.Length;
			byte[] head = n < 32 ? new[] { (byte)(0xa0 | n) }
				: n < 256 ? new[] { (byte)0xd9, (byte)n }
				: n < 65536 ? new[] { (byte)0xda, (byte)(n >> 8), (byte)n }
				: new[] { (byte)0xdb, (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n };
			return head.Concat(text).ToArray();
		}

		public static string NodeKey = "node";

		private static byte[] Key()
		{
			return SHA256.HashData(Encoding.UTF8.GetBytes(NodeKey));
		}

		public static string Encrypt(string plain)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key();
				aes.GenerateIV();
				return Convert.ToBase64String(aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV)).ToArray());
			}
		}

		public static string Decrypt(string text)
		{
			try
			{
				byte[] all = Convert.FromBase64String(text ?? "");
				using (Aes aes = Aes.Create())
				{
					aes.Key = Key();
					return Encoding.UTF8.GetString(aes.DecryptCbc(all.Skip(16).ToArray(), all.Take(16).ToArray()));
				}
			}
			catch (Exception)
			{
				return "";
			}
		}
	}
}

// Stand-in for the game's server: answers the game's HTTP APIs on 127.0.0.1 from a small in-memory state (users, decks, goods, friends) made from the requests it has seen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Wire format, as the client's NetworkManager sends it: POST of a JSON object (the task's
	/// params under their own names) to &lt;base&gt;/&lt;api path&gt;, with the headers UDID, VIEWER-ID
	/// and SID. Answer: {"data_headers": {"result_code": 1, "servertime": ..., ...}, "data": {...}}.
	/// Every API but sign-up needs a known VIEWER-ID, else result_code 201 (session error).
	/// A request the state can't take gets 301, and so do the APIs of the features listed in
	/// NotHeld. Other unknown APIs get a success header with empty data.
	/// The APIs are grouped by family: this file (account, decks, cards, missions), HomeApis
	/// (title and home), ShopApis (packs, goods lists), AccountApis (links, transfer, deletion),
	/// FriendApis, GuildApis, DeckApis, StoryApis, GatheringApis, ModesServer (two-pick, puzzles), RankingApis, SerialCodeApis
	/// and RealtimeDesk (matching, rooms, chat).
	/// </summary>
	public partial class Server
	{
		public const int RESULT_SUCCESS = 1;
		public const int RESULT_SESSION_ERROR = 201;
		public const int RESULT_BAD_REQUEST = 301;
		//! A new user starts the tutorial at the prologue; 100 is the tutorial done.
		public const int TUTORIAL_FIRST_STEP = 1;
		public const int TUTORIAL_DONE_STEP = 100;
		/// <summary>The home lessons after the chapters: the gift, then the first pack.</summary>
		public const int TUTORIAL_GIFT_STEP = 31;
		public const int TUTORIAL_PACK_STEP = 41;
		//! The tutorial step a user made at sign-up starts at (--tutorial-done: the tutorial is behind it).
		public int NewUserTutorialStep = TUTORIAL_FIRST_STEP;

		// Goods kinds, numbered as the client's UserGoods.Type.
		public const int GOODS_CARD = 1;
		public const int GOODS_RUPY = 2;
		public const int GOODS_RED_ETHER = 3;
		public const int GOODS_CRYSTAL = 4;
		public const int GOODS_ITEM = 5;
		public const int GOODS_SLEEVE = 6;
		public const int GOODS_EMBLEM = 7;
		public const int GOODS_DEGREE = 8;
		public const int GOODS_SKIN = 9;

		public partial class User
		{
			public int ViewerId;
			public int ShortUdid;
			public string Udid;
			public string Name;
			public string Sid = "";
			public int TutorialStep;
			public int MissionReceiveType;
			public HashSet<int> MissionsReceived = new HashSet<int>();
			public DateTime SignUpTime = DateTime.UtcNow;
			public Dictionary<int, JsonObject> Decks = new Dictionary<int, JsonObject>();
			public Dictionary<(int, long), int> Goods = new Dictionary<(int, long), int>();
			public HashSet<int> Favorites = new HashSet<int>();
			public HashSet<int> Friends = new HashSet<int>();
		}

		public class Call
		{
			public string Path;
			public JsonObject Body;
			public User User;
			public string Udid;
			public int ResultCode = RESULT_SUCCESS;
			public JsonObject Headers = new JsonObject();
		}

		/// <summary>
		/// API families of features the stand-in holds none of (events, campaigns, the guild APIs
		/// GuildApis does not answer, and the modes not kept here): their APIs without a handler are refused.
		/// </summary>
		public static readonly HashSet<string> NotHeld = new HashSet<string>
		{
			"bingo", "lottery", "vote", "leader_skin_vote", "battle_pass", "quest", "bossrush",
			"arena_colosseum", "arena_competition", "arena_sealed", "guild",
			"treasure", "upgrade_treasure_box_campaign", "crossover",
		};

		private readonly object gate = new object();
		// Concurrent, so the realtime server can look a user up without the request lock.
		private readonly ConcurrentDictionary<int, User> users = new ConcurrentDictionary<int, User>();
		private readonly Dictionary<string, Func<Call, JsonNode>> handlers;

		//! The realtime (node) server whose matching, room and chat APIs this server answers with.
		public RealtimeServer Realtime;
		private HttpListener listener;
		private Thread loop;
		private int nextViewerId = 100000001;

		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>
		/// The paths of every request answered, oldest first.
		/// </summary>
		public List<string> Log { get; } = new List<string>();

		public Server()
		{
			handlers = new Dictionary<string, Func<Call, JsonNode>>
			{
				{ "tool/signup", SignUp },
				{ "tool/game_start_check", GameStartCheck },
				{ "load/index", UserData },
				{ "profile/index", UserData },
				{ "account/update_name", UpdateName },
				{ "tutorial/update", TutorialUpdate },
				{ "deck/update", DeckUpdate },
				{ "deck/info", DeckList },
				{ "deck/my_list", DeckList },
				{ "open_room/deck_list", DeckList },
				{ "offline_event/deck_info", DeckList },
				{ "practice/deck_list", DeckList },
				{ "deck/get_empty_deck_number", EmptyDeck },
				{ "deck/update_name", DeckUpdateName },
				{ "card/create", c => ChangeCards(c, 1) },
				{ "card/destruct", c => ChangeCards(c, -1) },
				{ "card/protect", CardProtect },
				{ "mission/info", MissionInfo },
				{ "mission/change_receive_setting", MissionChangeReceiveSetting },
				{ "mission/retire", MissionInfo },
				{ "achievement/receive_reward", MissionReceive },
				{ "beginner_mission/send_apply", c => FriendSendApply(c) },
			};
			ModesApis.Register(handlers);
			RegisterRankings();
			RegisterSerialCodes();
			RegisterHome();
			RegisterShop();
			RegisterAccount();
			RegisterFriends();
			RegisterDecks();
			RegisterStory();
			RegisterGatherings();
			RegisterGuilds();
			RegisterArenaEvents();
			RegisterReplays();
			RegisterRecovery();
			RegisterCampaigns();
		}

		/// <summary>
		/// The user of a viewer id, or null.
		/// </summary>
		public User GetUser(int viewerId)
		{
			User u;
			return users.TryGetValue(viewerId, out u) ? u : null;
		}

		/// <summary>
		/// A port that is free on loopback now, with the next one (the realtime node's) free too.
		/// </summary>
		public static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			TcpListener next = new TcpListener(IPAddress.Loopback, port + 1);
			try { next.Start(); next.Stop(); }
			catch (SocketException) { port = FreePort(); }
			l.Stop();
			return port;
		}

		public void Start(int port)
		{
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			loop = new Thread(Run) { IsBackground = true, Name = "GameServer" };
			loop.Start();
		}

		public void Stop()
		{
			if (listener == null)
			{
				return;
			}
			listener.Stop();
			listener.Close();
			listener = null;
		}

		private void Run()
		{
			HttpListener l = listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = l.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				// A request cut off by the server's stop or the client's leaving is dropped (it must not end the process).
				ThreadPool.QueueUserWorkItem(_ => { try { Answer(ctx); } catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is IOException) { } });
			}
		}

		private void Answer(HttpListenerContext ctx)
		{
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(Handle(ctx.Request.Url.AbsolutePath, body, ctx.Request.Headers["UDID"], ctx.Request.Headers["VIEWER-ID"]));
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		/// <summary>
		/// Answers one request: the API path, the JSON body and the identity headers.
		/// </summary>
		public string Handle(string path, string body, string udid, string viewerIdHeader)
		{
			path = path.Trim('/');
			Call call = new Call { Path = path, Udid = udid ?? "" };
			try
			{
				call.Body = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject ?? new JsonObject();
			}
			catch (Exception)
			{
				call.Body = new JsonObject();
				call.ResultCode = RESULT_BAD_REQUEST;
			}
			JsonNode data = new JsonObject();
			lock (gate)
			{
				Log.Add(path);
				int viewerId;
				int.TryParse(viewerIdHeader, out viewerId);
				users.TryGetValue(viewerId, out call.User);
				for (int hops = 0; call.User != null && call.User.MovedTo != 0 && hops < 8; hops++)
				{
					users.TryGetValue(call.User.MovedTo, out call.User);
				}
				if (call.User != null)
				{
					call.User.LastPlayTime = DateTime.UtcNow;
					if (Realtime != null && !path.EndsWith("/do_matching")) Realtime.LeaveMatching(call.User.ViewerId);
				}
				if (call.ResultCode == RESULT_SUCCESS && path != "tool/signup" && call.User == null)
				{
					call.ResultCode = RESULT_SESSION_ERROR;
				}
				Func<Call, JsonNode> handler;
				if (call.ResultCode == RESULT_SUCCESS && handlers.TryGetValue(path, out handler))
				{
					try
					{
						data = handler(call) ?? new JsonObject();
					}
					catch (Exception e)
					{
						// A request the handler can't take (a member of an unexpected kind) is
						// refused; the server keeps running.
						Console.Error.WriteLine(path + ": " + e.Message);
						call.ResultCode = RESULT_BAD_REQUEST;
						data = new JsonObject();
					}
				}
				else if (call.ResultCode == RESULT_SUCCESS)
				{
					int onlineCode = RESULT_SUCCESS;
					JsonObject online = Realtime != null ? Realtime.Answer(path, call.User.ViewerId, call.Body, out onlineCode) : null;
					if (online != null)
					{
						data = online;
						call.ResultCode = onlineCode;
					}
					else if (NotHeld.Contains(path.Split('/')[0]))
					{
						// A feature (an event, a mode) that the stand-in holds none of: refused, so
						// the screen only closes its dialog.
						call.ResultCode = RESULT_BAD_REQUEST;
					}
				}
			}
			JsonObject headers = call.Headers;
			headers["result_code"] = call.ResultCode;
			headers["servertime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			if (call.User != null)
			{
				headers["viewer_id"] = call.User.ViewerId;
			}
			JsonObject answer = new JsonObject { ["data_headers"] = headers, ["data"] = data };
			return answer.ToJsonString();
		}

		private static int Int(JsonObject body, string key, int fallback = 0)
		{
			JsonNode node;
			if (!body.TryGetPropertyValue(key, out node) || node == null)
			{
				return fallback;
			}
			if (node is JsonValue v)
			{
				if (v.TryGetValue(out int i)) return i;
				if (v.TryGetValue(out long l)) return (int)l;
				if (v.TryGetValue(out bool b)) return b ? 1 : 0;
				if (v.TryGetValue(out string s) && int.TryParse(s, out i)) return i;
			}
			return fallback;
		}

		private static string Str(JsonObject body, string key, string fallback = "")
		{
			JsonNode node;
			if (!body.TryGetPropertyValue(key, out node) || node == null)
			{
				return fallback;
			}
			return node is JsonValue v && v.TryGetValue(out string s) ? s : node.ToJsonString();
		}

		private static JsonObject Goods(int type, long id, int number)
		{
			return new JsonObject { ["reward_type"] = type, ["reward_detail_id"] = id, ["reward_number"] = number };
		}

		private JsonObject UserInfo(User u)
		{
			return new JsonObject
			{
				["viewer_id"] = u.ViewerId,
				["name"] = u.Name,
				["country_code"] = u.CountryCode,
				["rank"] = 0,
				["emblem_id"] = u.EmblemId,
				["degree_id"] = u.DegreeId,
				["last_play_time"] = Time(u.LastPlayTime),
				["is_friend"] = false,
				["is_guild_member"] = false,
			};
		}

		// ---- account ----

		private JsonObject SignUp(Call c)
		{
			User u = new User { ViewerId = nextViewerId++, Udid = c.Udid };
			u.ShortUdid = u.ViewerId % 1000000000;
			u.Name = "";
			u.TutorialStep = NewUserTutorialStep;
			if (u.TutorialStep >= TUTORIAL_DONE_STEP)
			{
				// The sign-up day is the day its tutorial ended: login days count from the next one.
				u.LastBonusDay = Today;
				GiveStarterCards(u);
			}
			users[u.ViewerId] = u;
			u.Goods[(GOODS_RUPY, 0)] = START_RUPY;
			u.Goods[(GOODS_RED_ETHER, 0)] = START_RED_ETHER;
			GivePresent(u, GOODS_RUPY, 0, START_RUPY, "Welcome");
			c.User = u;
			c.Headers["udid"] = u.Udid;
			c.Headers["short_udid"] = u.ShortUdid;
			return new JsonObject();
		}

		private JsonObject GameStartCheck(Call c)
		{
			c.User.Sid = Guid.NewGuid().ToString("N");
			c.Headers["sid"] = c.User.Sid;
			return new JsonObject
			{
				["is_tutorial_clear"] = c.User.TutorialStep >= TUTORIAL_DONE_STEP,
				["is_set_transition_password"] = c.User.TransitionPassword != null,
				["is_social_account_data_trans_set"] = c.User.SocialAccounts.Count > 0,
				["has_applied_for_account_deletion"] = c.User.DeleteDeadline != null,
			};
		}

		/// <summary>
		/// load/index and profile/index: the user, tutorial step, held cards and items, decks.
		/// </summary>
		private JsonObject UserData(Call c)
		{
			if (c.User.DeleteDeadline != null && c.Path == "load/index")
			{
				return new JsonObject
				{
					["account_delete_reservation_status"] = c.User.DeleteDeadline > DateTime.UtcNow ? 1 : 2,
					["account_delete_reservation_cancelable_deadline"] = Time(c.User.DeleteDeadline.Value),
				};
			}
			JsonArray goods = new JsonArray();
			JsonArray cards = new JsonArray();
			JsonArray items = new JsonArray();
			foreach (var g in c.User.Goods.OrderBy(g => g.Key))
			{
				goods.Add(Goods(g.Key.Item1, g.Key.Item2, g.Value));
				if (g.Key.Item1 == GOODS_CARD)
				{
					cards.Add(new JsonObject { ["card_id"] = g.Key.Item2, ["number"] = g.Value });
				}
				else if (g.Key.Item1 == GOODS_ITEM)
				{
					items.Add(new JsonObject { ["item_id"] = g.Key.Item2, ["number"] = g.Value });
				}
			}
			JsonObject info = UserInfo(c.User);
			info["selected_emblem_id"] = c.User.EmblemId;
			info["selected_degree_id"] = c.User.DegreeId;
			info["birth_day"] = c.User.Birth;
			JsonObject data = new JsonObject
			{
				["user_info"] = info,
				["user_tutorial"] = new JsonObject { ["tutorial_step"] = c.User.TutorialStep, ["tutorial_replay_step"] = 0 },
				["user_card_list"] = cards,
				["user_item_list"] = items,
				["reward_list"] = goods,
				["deck_list"] = Decks(c.User),
				["user_crystal_count"] = CrystalCount(c.User),
				["user_config"] = c.User.Config.DeepClone(),
				["challenge_config"] = c.User.ChallengeConfig.DeepClone(),
				["class_chara_exp_list"] = ClassExpList(),
				["user_class_list"] = ClassList(c.User),
				["user_rank_match_total_win"] = c.User.ClassRecords.Values.Sum(r => r.Win),
				["rank_info"] = RankTable(),
				["battle_pass_level_info"] = BattlePassLevels(),
				// Every card set of the card pool is in rotation.
				["rotation_card_set_id_list"] = new JsonArray(CardPool.Select(p => p.Id / 10000).Distinct().OrderBy(id => id).Select(id => (JsonNode)id).ToArray()),
				["user_rank_list"] = new JsonArray(new[] { 1, 2 }.Select(format => (JsonNode)new JsonObject { ["deck_format"] = format, ["rank"] = 0, ["battle_point"] = 0, ["master_point"] = 0 }).ToArray()),
			};
			JsonObject bonus = c.Path == "load/index" ? LoginBonus(c.User) : null;
			JsonObject box = c.Path == "load/index" ? FreePackBox(c.User) : null;
			if (box != null)
			{
				bonus = bonus ?? new JsonObject();
				bonus["free_card_pack_box"] = box;
			}
			if (bonus != null)
			{
				data["login_bonus"] = bonus;
			}
			return data;
		}

		private JsonObject UpdateName(Call c)
		{
			// An empty name is refused (the sign-up's name dialog checks it itself, the profile's leaves it here).
			if (string.IsNullOrEmpty(Str(c.Body, "name")))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.User.Name = Str(c.Body, "name", c.User.Name);
			return new JsonObject { ["name"] = c.User.Name };
		}

		private JsonObject TutorialUpdate(Call c)
		{
			int before = c.User.TutorialStep;
			c.User.TutorialStep = Int(c.Body, "tutorial_step", c.User.TutorialStep);
			if (before < TUTORIAL_DONE_STEP && c.User.TutorialStep >= TUTORIAL_DONE_STEP)
			{
				// The day its tutorial ended, as a sign-up's: login days count from the next one.
				c.User.LastBonusDay = Today;
				GiveStarterCards(c.User);
			}
			// The chapters done, the home's gift lesson's present waits: the legend pack's ticket its pack lesson opens.
			if (before < TUTORIAL_GIFT_STEP && c.User.TutorialStep == TUTORIAL_GIFT_STEP)
			{
				GivePresent(c.User, GOODS_ITEM, LEGEND_PACK_ID, 1, "Welcome");
			}
			return new JsonObject { ["tutorial_step"] = c.User.TutorialStep };
		}

		/// <summary>A home lesson's own request (the gift, the first pack) moves the tutorial on to the step after it; its answer carries the step.</summary>
		private JsonObject TutorialStepTo(Call c, int step, JsonObject answer)
		{
			if (answer == null || c.User.TutorialStep >= step)
			{
				return answer;
			}
			if (step >= TUTORIAL_DONE_STEP)
			{
				c.User.LastBonusDay = Today;
				GiveStarterCards(c.User);
			}
			c.User.TutorialStep = step;
			answer["tutorial_step"] = step;
			return answer;
		}

		// ---- decks ----

		private static JsonArray Decks(User u)
		{
			return new JsonArray(u.Decks.OrderBy(d => d.Key).Select(d => d.Value.DeepClone()).ToArray());
		}

		private JsonObject DeckList(Call c)
		{
			return new JsonObject { ["deck_list"] = Decks(c.User), ["default_deck_list"] = DefaultDecks(), ["maintenance_card_list"] = new JsonArray() };
		}

		private JsonObject DeckUpdate(Call c)
		{
			int deckNo = Int(c.Body, "deck_no");
			if (deckNo <= 0)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			if (Int(c.Body, "is_delete") == 1)
			{
				c.User.Decks.Remove(deckNo);
			}
			else
			{
				JsonObject deck = (JsonObject)c.Body.DeepClone();
				deck.Remove("is_delete");
				// Fields the client left unset (null) are not kept: a deck answers without them.
				foreach (string key in deck.Where(p => p.Value == null).Select(p => p.Key).ToList())
				{
					deck.Remove(key);
				}
				c.User.Decks[deckNo] = deck;
			}
			return new JsonObject { ["deck_list"] = Decks(c.User), ["achieved_info"] = new JsonObject(), ["reward_list"] = new JsonArray() };
		}

		private JsonObject DeckUpdateName(Call c)
		{
			JsonObject deck;
			if (c.User.Decks.TryGetValue(Int(c.Body, "deck_no"), out deck))
			{
				deck["deck_name"] = Str(c.Body, "deck_name");
			}
			return new JsonObject { ["deck_list"] = Decks(c.User) };
		}

		private JsonObject EmptyDeck(Call c)
		{
			int no = 1;
			while (c.User.Decks.ContainsKey(no))
			{
				no++;
			}
			return new JsonObject { ["empty_deck_num"] = no };
		}

		// ---- cards ----

		/// <summary>
		/// card_id_number_array is a JSON object text {card id: count}; the answer lists the new
		/// counts of the cards named and of the red ether that creating takes and destroying gives.
		/// </summary>
		private JsonObject ChangeCards(Call c, int sign)
		{
			JsonArray list = new JsonArray();
			JsonObject counts;
			try
			{
				counts = JsonNode.Parse(Str(c.Body, "card_id_number_array", "{}")) as JsonObject ?? new JsonObject();
			}
			catch (Exception)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return new JsonObject();
			}
			foreach (var pair in counts)
			{
				long cardId = long.Parse(pair.Key);
				int number = Int(counts, pair.Key);
				int have;
				c.User.Goods.TryGetValue((GOODS_CARD, cardId), out have);
				have = Math.Max(0, have + sign * number);
				c.User.Goods[(GOODS_CARD, cardId)] = have;
				list.Add(Goods(GOODS_CARD, cardId, have));
				c.User.Goods[(GOODS_RED_ETHER, 0)] = Math.Max(0, Have(c.User, GOODS_RED_ETHER) + number * (sign > 0 ? -CREATE_RED_ETHER : DESTROY_RED_ETHER));
			}
			list.Add(Goods(GOODS_RED_ETHER, 0, Have(c.User, GOODS_RED_ETHER)));
			return new JsonObject { ["reward_list"] = list };
		}

		private JsonObject CardProtect(Call c)
		{
			int cardId = Int(c.Body, "card_id");
			if (Int(c.Body, "is_protected") == 1)
			{
				c.User.Favorites.Add(cardId);
			}
			else
			{
				c.User.Favorites.Remove(cardId);
			}
			return new JsonObject { ["card_id"] = cardId, ["is_protected"] = c.User.Favorites.Contains(cardId) };
		}

		// ---- missions ----

		//! Every player has the same missions (achievement type = mission id, level 1): the first, logging in, is achieved at once; each gives MISSION_REWARD_RUPY.
		public static readonly string[] MISSIONS = { "Log in", "Win 1 battle", "Play 10 followers" };
		public const int MISSION_REWARD_RUPY = 100;

		private JsonObject MissionInfo(Call c)
		{
			JsonArray missions = new JsonArray(MISSIONS.Select((text, i) => (JsonNode)new JsonObject
			{
				["mission_id"] = i + 1, ["achieved_message"] = text, ["achievement_type"] = i + 1, ["level"] = 1, ["is_achieved"] = i == 0,
				["is_received"] = c.User.MissionsReceived.Contains(i + 1), ["reward_type"] = GOODS_RUPY, ["reward_detail_id"] = 0, ["reward_number"] = MISSION_REWARD_RUPY,
			}).ToArray());
			return new JsonObject { ["mission_receive_type"] = c.User.MissionReceiveType, ["user_mission_list"] = missions };
		}

		/// <summary>
		/// achievement/receive_reward {achievement_type, level}: an achieved mission's reward goes to
		/// the present box (the goods held don't change until it is received there).
		/// </summary>
		private JsonObject MissionReceive(Call c)
		{
			int id = Int(c.Body, "achievement_type");
			// A beginner mission's (CampaignApis), else the login mission's.
			if (!BeginnerMissionReceive(c))
			{
				if (id != 1 || Int(c.Body, "level") != 1 || !c.User.MissionsReceived.Add(id))
				{
					c.ResultCode = RESULT_BAD_REQUEST;
					return null;
				}
				GivePresent(c.User, GOODS_RUPY, 0, MISSION_REWARD_RUPY, "Mission: " + MISSIONS[id - 1]);
			}
			JsonObject data = MissionInfo(c);
			data["reward_list"] = new JsonArray();
			return data;
		}

		private JsonObject MissionChangeReceiveSetting(Call c)
		{
			c.User.MissionReceiveType = Int(c.Body, "mission_receive_type");
			return MissionInfo(c);
		}
	}
}

// Stand-in for the game's server, title and home part: the start checks, downloads, agreements, settings, the present box, the daily login bonus and the home (mypage) answer, from the user's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int START_RUPY = 1000;
		//! Red ether a card costs to create and gives when destroyed: the bronze values, as the client reads every shipped card (the master ships no rarity); a new user can create two.
		public const int CREATE_RED_ETHER = 50, DESTROY_RED_ETHER = 10, START_RED_ETHER = 2 * CREATE_RED_ETHER;
		public const int CLASS_LEVEL_MAX = 50;
		public const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

		public partial class User
		{
			//! user_config as the client last set it.
			public JsonObject Config = new JsonObject
			{
				["is_received_invite"] = true,
				["is_received_invite_in_battle"] = true,
				["is_received_invite_in_offline"] = true,
				["is_received_friend_apply"] = true,
				["is_foil_preferred"] = false,
				["is_prize_preferred"] = false,
				["is_arrow_adjust_send"] = false,
			};
			public JsonObject ChallengeConfig = new JsonObject { ["use_two_pick_premium_card"] = false, ["two_pick_sleeve_id"] = 0 };
			public JsonObject MyPageSetting = new JsonObject { ["bg_type"] = 0, ["bg_id"] = null, ["random_bg_id_list"] = new JsonArray() };
			public HashSet<int> Agreements = new HashSet<int>();
			public int Downloads;
			public int ReadAnnounceId;
			public string CountryCode = "";
			public List<Present> Presents = new List<Present>();
			//! Goods got, oldest first, as item_acquire_history/info lists them.
			public List<JsonObject> Acquired = new List<JsonObject>();
			public DateTime LastBonusDay;
			public int BonusCount;
		}

		private void RegisterHome()
		{
			handlers["mypage/index"] = MyPage;
			handlers["mypage/refresh"] = c => new JsonObject { ["friend_battle_invite_count"] = InviteCount(c.User), ["gathering_notification"] = new JsonObject { ["matching_established_message"] = "" } };
			handlers["mypage/finish_battle"] = c => new JsonObject { ["check_unfinished_battle"] = 0, ["reward_list"] = new JsonArray() };
			handlers["rank_battle/get_latest_master_point"] = c => new JsonObject { ["master_point_ranking_period"] = MasterPeriod(), ["master_point"] = 0 };
			handlers["mypage/get_special_crystal_info"] = c => new JsonObject { ["special_crystal_info"] = new JsonArray() };
			handlers["check/special_title"] = c => new JsonObject { ["title_image_id"] = "" };
			// An action report (as the name registration) keeps the step; tutorial/update moves it.
			handlers["tutorial/update_action"] = c => new JsonObject { ["tutorial_step"] = c.User.TutorialStep };
			handlers["tutorial/debug_update"] = TutorialUpdate;
			handlers["user_mypage/update"] = c => { c.User.MyPageSetting["bg_type"] = Int(c.Body, "select_type"); c.User.MyPageSetting["bg_id"] = Str(c.Body, "mypage_id"); return new JsonObject { ["user_mypage_setting"] = c.User.MyPageSetting.DeepClone() }; };
			// The loading screen shows cards once the user holds some, else story stills.
			handlers["download_time/start"] = c => { c.User.Downloads++; return new JsonObject { ["image_type"] = OwnedIds(c.User, GOODS_CARD).Any() ? "card" : "still" }; };
			handlers["download_time/end"] = c => new JsonObject();
			handlers["item_acquire_history/info"] = c => new JsonObject { ["histories"] = new JsonArray(c.User.Acquired.AsEnumerable().Reverse().Select(h => h.DeepClone()).ToArray()) };
			handlers["gift/top"] = GiftTop;
			handlers["tutorial/gift_top"] = GiftTop;
			handlers["gift/receive_gift"] = GiftReceive;
			handlers["tutorial/gift_receive"] = c => TutorialStepTo(c, TUTORIAL_PACK_STEP, GiftReceive(c));
			handlers["check/accept_agreement"] = AcceptAgreement;
			// The stand-in holds no tournaments; replays are the online battles finished.
			handlers["offline_event/info"] = c => new JsonObject { ["tournament_list"] = new JsonArray() };
			handlers["replay/info"] = c => new JsonObject { ["replay_list"] = new JsonArray(c.User.Battles.AsEnumerable().Reverse().Select(b => b.DeepClone()).ToArray()) };
			handlers["check/check_time_slip_card_master_hash"] = c => new JsonObject { ["card_master_hash"] = Str(c.Body, "card_master_hash") };
			handlers["config/update"] = c => UpdateConfig(c, c.User.Config);
			handlers["config/update_foil_preferred"] = c => SetConfig(c, "is_foil_preferred", "is_foil_preferred");
			handlers["config/update_prize_preferred"] = c => SetConfig(c, "is_prize_preferred", "is_prize_preferred");
			handlers["config/update_config"] = c =>
			{
				SetConfig(c, "is_received_invite", "receive_invitation");
				SetConfig(c, "is_received_invite_in_battle", "receive_invitation_in_battle");
				SetConfig(c, "is_received_invite_in_offline", "receive_invitation_in_offline");
				return SetConfig(c, "is_received_friend_apply", "receive_friend_apply");
			};
			handlers["config/update_country_code"] = c => { c.User.CountryCode = Str(c.Body, "country_code"); return new JsonObject { ["country_code"] = c.User.CountryCode }; };
			handlers["config/update_challenge_config"] = c =>
			{
				c.User.ChallengeConfig["use_two_pick_premium_card"] = Int(c.Body, "use_challenge_two_pick_premium_card") != 0;
				c.User.ChallengeConfig["two_pick_sleeve_id"] = Int(c.Body, "challenge_two_pick_sleeve_id");
				return new JsonObject { ["challenge_config"] = c.User.ChallengeConfig.DeepClone() };
			};
			handlers["adjust/update_adjust_config"] = c => SetConfig(c, "is_arrow_adjust_send", "is_allow_send_adjust");
		}

		/// <summary>
		/// One on/off setting of user_config, from the request's member of that name.
		/// </summary>
		private static JsonObject SetConfig(Call c, string key, string param)
		{
			if (c.Body.ContainsKey(param))
			{
				c.User.Config[key] = Int(c.Body, param) != 0;
			}
			return new JsonObject { ["user_config"] = c.User.Config.DeepClone() };
		}

		public const int RANK_COUNT = 10;
		public const int RANK_POINT_STEP = 200;

		/// <summary>
		/// The rank table: ranks 0 to RANK_COUNT - 1, each RANK_POINT_STEP points above the one
		/// before, no promotion matches. Battles give no points here, so users stay at rank 0.
		/// </summary>
		private static JsonArray RankTable()
		{
			JsonArray list = new JsonArray();
			for (int rank = 0; rank < RANK_COUNT; rank++)
			{
				list.Add(new JsonObject
				{
					["rank_id"] = rank,
					["rank_name"] = "Rank " + rank,
					["necessary_point"] = rank == 0 ? 0 : RANK_POINT_STEP,
					["accumulate_point"] = rank * RANK_POINT_STEP,
					["match_count"] = 0,
					["necessary_win"] = 0,
					["reset_lose"] = 0,
				});
			}
			return list;
		}

		/// <summary>
		/// Master points count by calendar month (UTC).
		/// </summary>
		private static JsonObject MasterPeriod()
		{
			DateTime now = DateTime.UtcNow;
			DateTime begin = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc);
			return new JsonObject { ["begin_time"] = Time(begin), ["end_time"] = Time(begin.AddMonths(1)) };
		}

		//! The zone the server writes its date texts in (the program reads them as UTC+9).
		public static readonly TimeSpan SERVER_UTC_OFFSET = TimeSpan.FromHours(9);

		/// <summary>A time (UTC, or local) as the server's date text, in the server's zone.</summary>
		private static string Time(DateTime t)
		{
			return (t.Kind == DateTimeKind.Local ? t.ToUniversalTime() : t).Add(SERVER_UTC_OFFSET).ToString(TIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
		}

		private static int Have(User u, int type, long id = 0)
		{
			int n;
			u.Goods.TryGetValue((type, id), out n);
			return n;
		}

		private static JsonObject CrystalCount(User u)
		{
			int crystal = Have(u, GOODS_CRYSTAL);
			return new JsonObject
			{
				["total_crystal"] = crystal,
				["free_crystal"] = crystal,
				["crystal"] = 0,
				["red_ether"] = Have(u, GOODS_RED_ETHER),
				["rupy"] = Have(u, GOODS_RUPY),
			};
		}

		// The announcements were last updated when the server started: the home shows them once.
		private readonly DateTime announceUpdateTime = DateTime.UtcNow;

		/// <summary>
		/// The class level table: the experience each level needs, and the sum up to it.
		/// </summary>
		private static JsonArray ClassExpList()
		{
			JsonArray list = new JsonArray();
			int sum = 0;
			for (int level = 1; level <= CLASS_LEVEL_MAX; level++)
			{
				int need = level * 100;
				list.Add(new JsonObject { ["level"] = level, ["necessary_exp"] = need, ["accumulate_exp"] = sum });
				sum += need;
			}
			return list;
		}

		/// <summary>
		/// A present waiting in the user's present box, or received (ReceiveTime set).
		/// </summary>
		public class Present
		{
			public long Id;
			public int Type;
			public long DetailId;
			public int Number;
			public string Message = "";
			public DateTime CreateTime = DateTime.UtcNow;
			public DateTime? ReceiveTime;

			public JsonObject ToJson()
			{
				return new JsonObject
				{
					["present_id"] = Id,
					["reward_type"] = Type,
					["reward_id"] = DetailId,
					["reward_count"] = Number,
					["message"] = Message,
					["limit_type"] = 0,
					["reward_limit_time"] = "",
					["create_time"] = Time(CreateTime),
					["receive_time"] = ReceiveTime == null ? "" : Time(ReceiveTime.Value),
				};
			}
		}

		private long nextPresentId = 1;
		public const int ACQUIRE_HISTORY_MAX = 100;

		/// <summary>
		/// Adds goods to the user's holdings and writes them in the acquisition history.
		/// </summary>
		public static void Acquire(User u, int type, long detailId, int number, string message)
		{
			u.Goods[(type, detailId)] = Have(u, type, detailId) + number;
			u.Acquired.Add(new JsonObject { ["reward_type"] = type, ["reward_detail_id"] = detailId, ["number"] = number, ["message"] = message, ["create_time"] = Time(DateTime.UtcNow) });
			if (u.Acquired.Count > ACQUIRE_HISTORY_MAX)
			{
				u.Acquired.RemoveAt(0);
			}
		}

		/// <summary>
		/// Puts goods in the user's present box (what other APIs give as presents).
		/// </summary>
		public void GivePresent(User u, int type, long detailId, int number, string message)
		{
			u.Presents.Add(new Present { Id = nextPresentId++, Type = type, DetailId = detailId, Number = number, Message = message });
		}

		private JsonObject GiftTop(Call c)
		{
			return new JsonObject
			{
				["present_list"] = new JsonArray(c.User.Presents.Where(p => p.ReceiveTime == null).Select(p => (JsonNode)p.ToJson()).ToArray()),
				["present_history_list"] = new JsonArray(c.User.Presents.Where(p => p.ReceiveTime != null).Select(p => (JsonNode)p.ToJson()).ToArray()),
				["limit_over_present_list"] = new JsonArray(),
			};
		}

		/// <summary>
		/// Receives the presents named by present_id_list (all waiting ones when none is named)
		/// into the user's goods.
		/// </summary>
		private JsonObject GiftReceive(Call c)
		{
			HashSet<int> named = new HashSet<int>(NumberList(c.Body, "present_id_list"));
			JsonArray results = new JsonArray();
			JsonArray rewards = new JsonArray();
			JsonArray totals = new JsonArray();
			foreach (Present p in c.User.Presents.Where(p => p.ReceiveTime == null && (named.Count == 0 || named.Contains((int)p.Id))))
			{
				p.ReceiveTime = DateTime.UtcNow;
				int have = Have(c.User, p.Type, p.DetailId) + p.Number;
				Acquire(c.User, p.Type, p.DetailId, p.Number, p.Message);
				results.Add(new JsonObject { ["present_id"] = p.Id, ["reward_type"] = p.Type, ["reward_detail_id"] = p.DetailId, ["reward_number"] = p.Number, ["result"] = 0 });
				rewards.Add(Goods(p.Type, p.DetailId, have));
				totals.Add(Goods(p.Type, p.DetailId, p.Number));
			}
			return new JsonObject
			{
				["mail_result_list"] = results,
				["reward_list"] = rewards,
				["total_recieve_count_list"] = totals,
				["is_unreceived_present"] = c.User.Presents.Any(p => p.ReceiveTime == null),
			};
		}

		public const int LOGIN_BONUS_DAYS = 7;
		public const int LOGIN_BONUS_RUPY = 100;

		//! Days the login bonus's day is ahead of the UTC date (the console's "day": a program left running past midnight).
		public int DaysAhead;

		//! The day (UTC) whose login bonus a load counts.
		public DateTime Today { get { return DateTime.UtcNow.Date.AddDays(DaysAhead); } }

		//! The day's login bonus is not counted yet: the next load (the title's) gives it.
		private bool LoginBonusDue(User u)
		{
			return u.TutorialStep >= TUTORIAL_DONE_STEP && u.LastBonusDay != Today;
		}

		/// <summary>
		/// The first load of a day (UTC) after the tutorial counts a login day (1 to 7, then again)
		/// and puts its rupies in the present box; null when the day was counted already.
		/// </summary>
		private JsonObject LoginBonus(User u)
		{
			if (!LoginBonusDue(u))
			{
				return null;
			}
			u.LastBonusDay = Today;
			u.BonusCount = u.BonusCount % LOGIN_BONUS_DAYS + 1;
			GivePresent(u, GOODS_RUPY, 0, LOGIN_BONUS_RUPY, "Login bonus day " + u.BonusCount);
			JsonArray rewards = new JsonArray();
			for (int day = 1; day <= LOGIN_BONUS_DAYS; day++)
			{
				rewards.Add(Goods(GOODS_RUPY, 0, LOGIN_BONUS_RUPY));
			}
			JsonObject bonus = new JsonObject
			{
				["normal"] = new JsonObject { ["name"] = "Login bonus", ["now_count"] = u.BonusCount, ["is_next_reward"] = true, ["reward"] = rewards },
			};
			if (SpecialLoginBonusHeld)
			{
				bonus["special"] = new JsonArray(SpecialLoginBonus(u, false), SpecialLoginBonus(u, true));
			}
			return bonus;
		}

		//! Whether special login bonuses are held (the start option --special-login-bonus).
		public bool SpecialLoginBonusHeld;

		/// <summary>
		/// A special login bonus of the week, after the day's: three rewards of rupies, the login day's one each day, or all three at
		/// once (is_one_day_multi_rewards); what it gives goes to the present box.
		/// </summary>
		private JsonObject SpecialLoginBonus(User u, bool allAtOnce)
		{
			const int REWARDS = 3;
			JsonArray rewards = new JsonArray();
			for (int day = 1; day <= REWARDS; day++)
			{
				rewards.Add(Goods(GOODS_RUPY, 0, LOGIN_BONUS_RUPY));
			}
			GivePresent(u, GOODS_RUPY, 0, LOGIN_BONUS_RUPY * (allAtOnce ? REWARDS : 1), "Special login bonus");
			return new JsonObject
			{
				["name"] = allAtOnce ? "Special login bonus (all at once)" : "Special login bonus",
				["now_count"] = allAtOnce ? 1 : (u.BonusCount - 1) % REWARDS + 1,
				["start_date"] = Time(Today.AddDays(-1)),
				["end_date"] = Time(Today.AddDays(6)),
				["img"] = "login_bonus_special",
				["reward"] = rewards,
				["is_one_day_multi_rewards"] = allAtOnce,
			};
		}

		private JsonObject AcceptAgreement(Call c)
		{
			c.User.Agreements.Add(Int(c.Body, "agreement_type"));
			return new JsonObject { ["agreement_type"] = Int(c.Body, "agreement_type"), ["agreement_id"] = Int(c.Body, "agreement_id") };
		}

		/// <summary>
		/// Takes every member the request names (but the common ones) into the kept settings.
		/// </summary>
		private static JsonObject UpdateConfig(Call c, JsonObject config)
		{
			foreach (var pair in c.Body)
			{
				if (pair.Key != "viewer_id" && pair.Key != "steam_id" && pair.Key != "steam_session_ticket")
				{
					config[pair.Key] = pair.Value?.DeepClone();
				}
			}
			return (JsonObject)config.DeepClone();
		}

		/// <summary>
		/// mypage/index: the home screen's notices and badges, made from the user's friends,
		/// missions, items and settings, with banners to the decks and to the events.
		/// </summary>
		private JsonObject MyPage(Call c)
		{
			User u = c.User;
			DateTime now = DateTime.UtcNow;
			JsonArray items = new JsonArray();
			foreach (var g in u.Goods.Where(g => g.Key.Item1 == GOODS_ITEM).OrderBy(g => g.Key))
			{
				items.Add(new JsonObject { ["item_id"] = g.Key.Item2, ["number"] = g.Value });
			}
			JsonObject data = new JsonObject
			{
				["user_info"] = new JsonObject { ["name"] = u.Name, ["viewer_id"] = u.ViewerId },
				["unreceived_mission_reward_count"] = 0,
				["receive_friend_apply_count"] = applies.Count(a => a.To == u.ViewerId),
				["guild_notification"] = new JsonObject { ["guild_id"] = null, ["guild_room_message_id"] = null, ["is_join_request"] = false, ["is_invited"] = false },
				["unread_present_count"] = u.Presents.Count(p => p.ReceiveTime == null),
				["last_announce_id"] = u.ReadAnnounceId,
				["last_announce_update_time"] = Time(announceUpdateTime),
				["feature_maintenance_list"] = new JsonArray(),
				["arena_info"] = new JsonObject { ["two_pick"] = ModesApis.TwoPickHome(u) },
				["sealed_info"] = SealedApis.SealedHome(u),
				["is_arena_challenge_period"] = false,
				["convention"] = new JsonObject { ["is_join_tournament"] = false, ["recent_start_date"] = null, ["is_admin_watch_user"] = false },
				["unfinished_battle_exists"] = false,
				["is_joined_room"] = false,
				["can_give_daily_login_bonus"] = LoginBonusDue(u),
				["user_config"] = u.Config.DeepClone(),
				["friend_battle_invite_count"] = InviteCount(u),
				// The quest period open, as quest/info answers (ModesServer's QuestApis): the Solo page shows the quest card.
				["quest"] = new JsonObject { ["is_open"] = true, ["name"] = "Quest", ["is_display_badge"] = false, ["end_time"] = Time(Today.AddDays(6)) },
				["is_hidden_boss_appeared"] = u.HiddenBossAppeared,
				// The banners: the decks of the Card page, then the bingo, the lottery campaign and the neutral card vote of the events (EventApis), the red ether campaign and the beginner missions (CampaignApis), then the leader vote (EventApis).
				["banner"] = new JsonArray { new JsonObject { ["image_name"] = "banner_deck", ["click"] = "mypage_deck", ["status"] = "" }, new JsonObject { ["image_name"] = "banner_bingo", ["click"] = "bingo", ["status"] = "" }, new JsonObject { ["image_name"] = "banner_lottery", ["click"] = "lottery", ["status"] = LOTTERY_CAMPAIGN_ID.ToString() }, new JsonObject { ["image_name"] = "banner_card_vote", ["click"] = "card_vote", ["status"] = "" }, new JsonObject { ["image_name"] = "banner_red_ether", ["click"] = "red_ether", ["status"] = "" }, new JsonObject { ["image_name"] = "banner_beginner_mission", ["click"] = "beginner_mission", ["status"] = "" }, new JsonObject { ["image_name"] = "banner_leader_skin_vote", ["click"] = "leader_skin_vote", ["status"] = "" } },
				["sub_banner_list"] = new JsonArray(),
				["is_available_colosseum_free_entry"] = false,
				["master_point_ranking_period"] = MasterPeriod(),
				["pre_release_status"] = 0,
				// A two-pick room is offered the plain draft (TwoPickFormat.Normal, 1), the one the stand-in drafts.
				["room_type_in_session"] = new JsonObject { ["format_list"] = new JsonArray(), ["two_pick_format_list"] = new JsonArray { new JsonObject { ["two_pick_format"] = 1 } } },
				["user_item_list"] = items,
				["is_battle_pass_period"] = true, // the events hold one battle pass season (EventApis)
				["user_mypage_info"] = new JsonObject { ["user_mypage_setting"] = u.MyPageSetting.DeepClone() },
				["basic_puzzle"] = new JsonObject { ["is_display_badge"] = false },
			};
			JsonObject gathering = GatheringHome(u);
			if (gathering != null)
			{
				data["gathering_info"] = gathering;
			}
			AddArenaEventHome(u, data);
			return data;
		}
	}
}

// Stand-in for the game's server, campaigns part: the free card pack campaign (--free-pack-campaign: a box a login day, its free packs drawn at the shop), the red ether campaign (its missions give red ether for the battles of the day) and the beginner missions (the user's first month), kept per user from the requests seen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int FREE_PACK_CAMPAIGN_ID = 1;
		public const int FREE_PACK_BOXES = 3;
		//! GachaUI.CardPackType.FREE_PACKS: the free packs' way to buy the card set's pack.
		public const int TYPE_DETAIL_FREE_PACKS = 10;
		public const int PAY_FREE_PACKS = -1;
		//! The prizes (FreeCardPackItem.PrizeTypeValue): their free packs and the goods beside them (none for the gold one).
		public static readonly (int Prize, int Packs, int Type, long Id, int Number)[] FREE_PACK_PRIZES =
		{
			(1, 20, 0, 0, 0), (3, 10, GOODS_ITEM, LEGEND_PACK_ID, 1), (4, 10, GOODS_RUPY, 0, 1000),
		};
		//! Free packs opened at once (the button's count).
		public const int FREE_PACKS_PER_OPEN = 10;
		public const int RED_ETHER_CAMPAIGN_ID = 1;
		//! The red ether campaign's missions of a day: the battles played and won they need, the red ether they give.
		public static readonly (string Name, int Battles, int Wins, int Ether)[] RED_ETHER_MISSIONS = { ("Play 1 battle", 1, 0, 100), ("Win 1 battle", 0, 1, 200) };
		//! The beginner missions (achievement type, level 1): the battles played and won they need, the rupies they give.
		public static readonly (int Type, string Name, int Battles, int Wins, int Rupy)[] BEGINNER_MISSIONS = { (101, "Play 1 battle", 1, 0, 200), (102, "Win 1 battle", 0, 1, 300) };

		//! Whether the free card pack campaign is held (the start option --free-pack-campaign).
		public bool FreePackCampaignHeld;

		public partial class User
		{
			public int FreePacks;
			public DateTime FreePackBoxDay;
			public int FreePackOpenedBox;
			public int BattlesPlayed, BattlesWon, DayBattles, DayWins;
			public DateTime BattleDay;
			public int CampaignRedEther, DayRedEther;
		}

		private void RegisterCampaigns()
		{
			handlers["free_card_pack_box_campaign/finish"] = FreePackFinish;
			handlers["red_ether_campaign/info"] = RedEtherInfo;
			handlers["beginner_mission/info"] = BeginnerMissionInfo;
			handlers["practice/finish"] = c => { CountBattle(c.User, Int(c.Body, "is_win") == 1); return new JsonObject(); };
		}

		private static (int Prize, int Packs, int Type, long Id, int Number) FreePackPrize(User u)
		{
			return FREE_PACK_PRIZES[new Random(u.ViewerId * 13 + u.FreePackBoxDay.DayOfYear).Next(FREE_PACK_PRIZES.Length)];
		}

		/// <summary>The day's box (the login bonus's), while the campaign is held and the box is not opened: its prize.</summary>
		private JsonObject FreePackBox(User u)
		{
			if (!FreePackCampaignHeld)
			{
				return null;
			}
			if (u.FreePackBoxDay != DateTime.UtcNow.Date)
			{
				u.FreePackBoxDay = DateTime.UtcNow.Date;
				u.FreePackOpenedBox = 0;
			}
			if (u.FreePackOpenedBox != 0 || u.TutorialStep < TUTORIAL_DONE_STEP)
			{
				return null;
			}
			var prize = FreePackPrize(u);
			return new JsonObject
			{
				["campaign_id"] = FREE_PACK_CAMPAIGN_ID, ["prize"] = prize.Prize, ["number_of_box"] = FREE_PACK_BOXES,
				["reward_list"] = prize.Type == 0 ? new JsonArray() : new JsonArray(new JsonObject { ["reward_type"] = prize.Type, ["reward_detail_id"] = prize.Id, ["reward_number"] = prize.Number }),
				["opened_box_list"] = new JsonArray(),
			};
		}

		/// <summary>free_card_pack_box_campaign/finish {campaign_id, prize, opened_box}: the day's box opened once gives its free packs and goods (whichever box the screen shows was picked: the prize is the day's).</summary>
		private JsonObject FreePackFinish(Call c)
		{
			User u = c.User;
			int box = Int(c.Body, "opened_box");
			var prize = FreePackPrize(u);
			if (!FreePackCampaignHeld || u.FreePackBoxDay != DateTime.UtcNow.Date || u.FreePackOpenedBox != 0 || Int(c.Body, "campaign_id") != FREE_PACK_CAMPAIGN_ID
				|| Int(c.Body, "prize") != prize.Prize || box < 1)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			u.FreePackOpenedBox = box;
			u.FreePacks += prize.Packs;
			JsonArray reward = new JsonArray();
			if (prize.Type != 0)
			{
				Acquire(u, prize.Type, prize.Id, prize.Number, "Free card pack campaign");
				reward.Add(Goods(prize.Type, prize.Id, Have(u, prize.Type, prize.Id)));
			}
			return new JsonObject { ["reward_list"] = reward };
		}

		/// <summary>A battle of the user ended (its rank, free or solo battle's finish): the counts of the missions, the bingo missions' tickets, and the red ether of the day's missions it achieves.</summary>
		private static void CountBattle(User u, bool won)
		{
			if (u.BattleDay != DateTime.UtcNow.Date)
			{
				u.BattleDay = DateTime.UtcNow.Date;
				u.DayBattles = u.DayWins = u.DayRedEther = 0;
			}
			var before = RED_ETHER_MISSIONS.Where(m => RedEtherAchieved(u, m)).ToList();
			u.BattlesPlayed++;
			u.DayBattles++;
			u.BattlesWon += won ? 1 : 0;
			u.DayWins += won ? 1 : 0;
			GiveBingoMissionTickets(u);
			foreach (var m in RED_ETHER_MISSIONS.Where(m => RedEtherAchieved(u, m) && !before.Contains(m)))
			{
				Acquire(u, GOODS_RED_ETHER, 0, m.Ether, "Red ether campaign: " + m.Name);
				u.CampaignRedEther += m.Ether;
				u.DayRedEther += m.Ether;
			}
		}

		private static bool RedEtherAchieved(User u, (string Name, int Battles, int Wins, int Ether) m)
		{
			return u.BattleDay == DateTime.UtcNow.Date && u.DayBattles >= m.Battles && u.DayWins >= m.Wins;
		}

		private JsonObject RedEtherInfo(Call c)
		{
			User u = c.User;
			DateTime now = DateTime.UtcNow;
			int day = u.BattleDay == now.Date ? u.DayRedEther : 0;
			Func<(string Name, int Battles, int Wins, int Ether), JsonNode> mission = m => new JsonObject
			{
				["mission_name"] = m.Name, ["reward_list"] = new JsonArray(new JsonObject { ["reward_type"] = GOODS_RED_ETHER, ["reward_detail_id"] = 0, ["reward_number"] = m.Ether }),
			};
			int max = RED_ETHER_MISSIONS.Sum(m => m.Ether);
			return new JsonObject
			{
				["campaign_id"] = RED_ETHER_CAMPAIGN_ID, ["start_time"] = Time(now.AddDays(-1)), ["end_time"] = Time(now.AddDays(7)),
				["total_gain_red_ether"] = u.CampaignRedEther, ["max_gain_red_ether"] = max, ["over_dateline_gain_red_ether"] = day,
				["over_dateline_gain_red_ether_by_mission"] = day, ["max_gain_red_ether_by_mission"] = max,
				["over_dateline_gain_red_ether_by_battle"] = 0, ["max_gain_red_ether_by_battle"] = 0,
				["mission_list"] = new JsonArray(RED_ETHER_MISSIONS.Where(m => !RedEtherAchieved(u, m)).Select(mission).ToArray()),
				["achieved_mission_list_over_dateline"] = new JsonArray(RED_ETHER_MISSIONS.Where(m => RedEtherAchieved(u, m)).Select(mission).ToArray()),
			};
		}

		private static bool BeginnerAchieved(User u, (int Type, string Name, int Battles, int Wins, int Rupy) m)
		{
			return u.BattlesPlayed >= m.Battles && u.BattlesWon >= m.Wins;
		}

		/// <summary>The beginner missions of the user's first month, achieved by the battles the user has played; no friend missions.</summary>
		private JsonObject BeginnerMissionInfo(Call c)
		{
			User u = c.User;
			DateTime begin = u.SignUpTime;
			return new JsonObject
			{
				["schedule"] = new JsonObject { ["id"] = 1, ["begin_time"] = Time(begin), ["end_time"] = Time(begin.AddMonths(1)) },
				["beginner_mission_info"] = new JsonObject
				{
					["description"] = "Missions for your first month",
					["mission_list"] = new JsonArray(BEGINNER_MISSIONS.Select(m => (JsonNode)new JsonObject
					{
						["user_mission"] = new JsonObject
						{
							["mission_id"] = m.Type, ["achieved_message"] = m.Name, ["achievement_type"] = m.Type, ["level"] = 1, ["is_achieved"] = BeginnerAchieved(u, m),
							["is_received"] = u.MissionsReceived.Contains(m.Type), ["reward_type"] = GOODS_RUPY, ["reward_detail_id"] = 0, ["reward_number"] = m.Rupy,
						},
						["is_clear"] = BeginnerAchieved(u, m),
					}).ToArray()),
				},
				["friend_mission_info"] = new JsonObject { ["description"] = "", ["mission_list"] = new JsonArray() },
			};
		}

		/// <summary>An achieved beginner mission's reward (achievement/receive_reward {achievement_type, level 1}) goes to the present box once; false when the type names none achieved.</summary>
		private bool BeginnerMissionReceive(Call c)
		{
			var found = BEGINNER_MISSIONS.Where(m => m.Type == Int(c.Body, "achievement_type") && BeginnerAchieved(c.User, m)).ToList();
			if (found.Count == 0 || Int(c.Body, "level") != 1 || !c.User.MissionsReceived.Add(found[0].Type))
			{
				return false;
			}
			GivePresent(c.User, GOODS_RUPY, 0, found[0].Rupy, "Beginner mission: " + found[0].Name);
			return true;
		}
	}
}

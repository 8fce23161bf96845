// Stand-in for the game's server, events part: one bingo campaign of five sheets, one lottery campaign, one battle pass season (its premium pass sold for crystals), one leader and one neutral card popularity vote, each kept per user from the requests seen (bingo tickets, given too by the sheet's missions as battles are counted, and opened squares, lottery rewards received, battle pass points, the cards voted for).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int BINGO_CAMPAIGN_ID = 1;
		public const int BINGO_SIDE = 5;
		public const int BINGO_DRAW_COST = 1;
		public const int BINGO_LINE_RUPY = 100;
		//! The square of each sheet that holds a treasure box (the centre); its grade is the sheet's number (1..5, the box sprites box_2pick_00..04), and drawing it gives the grade's rupies.
		public const int BINGO_BOX_SQUARE = 13;
		public const int BINGO_BOX_RUPY = 100;
		//! The sheets of the campaign (the rewards list has a tab for each of the first five): a completed sheet gives way to the next.
		public const int BINGO_SHEETS = 5;
		//! The tickets a new user holds; the sheet's missions give more.
		public const int BINGO_START_TICKETS = 3;
		//! The bingo ticket as goods (an item; the ticket count's row takes 2001 to the bingo).
		public const int BINGO_TICKET_ITEM_ID = 2001;
		//! The sheet's missions: the battles played or won they need (ever, as the beginner missions count them), the tickets they give when achieved; three battles give the 21 draws that complete a line at the latest.
		public static readonly (string Name, bool Wins, int Number, int Tickets)[] BINGO_MISSIONS = { ("Play 1 battle", false, 1, 5), ("Play 3 battles", false, 3, 15), ("Win 1 battle", true, 1, 5) };
		public const int LOTTERY_CAMPAIGN_ID = 1;
		//! Lottery missions (eight: the screen lays out 8, 10, 12 or 14 boxes): the login days that enter a draw, the rupies of each grade (1 the best).
		public static readonly int[] LOTTERY_MISSION_DAYS = { 1, 2, 3, 4, 5, 6, 7, 8 };
		public static readonly int[] LOTTERY_GRADE_RUPY = { 0, 1000, 300, 100 };
		//! The lottery's missions (the page places four at most; their ids follow the login days'): the battles played and won they need (the home missions' counts), the rupies of their box.
		public static readonly (string Name, int Battles, int Wins, int Rupy)[] LOTTERY_BATTLE_MISSIONS = { ("Play 2 battles", 2, 0, 300), ("Win 1 battle", 0, 1, 500) };
		public const int BATTLE_PASS_SEASON_ID = 1;
		public const int BATTLE_PASS_MAX_LEVEL = 10;
		public const int BATTLE_PASS_LEVEL_POINT = 100;
		public const int LEADER_VOTE_CAMPAIGN_ID = 1;
		public const int LEADER_VOTE_CANDIDATES = 3;

		public partial class User
		{
			public int BingoTickets = BINGO_START_TICKETS;
			public int BingoSheet = 1;
			public SortedSet<int> BingoOpened = new SortedSet<int>();
			public HashSet<string> BingoMissionsGiven = new HashSet<string>();
			public HashSet<int> LotteryReceived = new HashSet<int>();
			public int BattlePassPoint;
			public bool BattlePassPremium;
			public List<int> LeaderVotes = new List<int>();
		}

		private void RegisterEvents()
		{
			handlers["bingo/info"] = BingoInfo;
			handlers["bingo/draw"] = BingoDraw;
			handlers["lottery/info"] = LotteryInfo;
			handlers["lottery/Receive"] = LotteryReceive;
			handlers["battle_pass/info"] = BattlePassInfo;
			handlers["leader_skin_vote/info"] = LeaderVoteInfo;
			handlers["leader_skin_vote/vote"] = LeaderVote;
			handlers["battle_pass/item_list"] = BattlePassItems;
			handlers["battle_pass/buy"] = BattlePassBuy;
			handlers["card_vote/info"] = CardVoteInfo;
			handlers["card_vote/vote"] = CardVote;
		}

		/// <summary>The squares of every line of the sheet (rows, columns, the two diagonals), squares numbered from 1.</summary>
		private static readonly List<int[]> BingoLines = Enumerable.Range(0, BINGO_SIDE).Select(r => Enumerable.Range(0, BINGO_SIDE).Select(i => r * BINGO_SIDE + i + 1).ToArray())
			.Concat(Enumerable.Range(0, BINGO_SIDE).Select(col => Enumerable.Range(0, BINGO_SIDE).Select(i => i * BINGO_SIDE + col + 1).ToArray()))
			.Concat(new[] { Enumerable.Range(0, BINGO_SIDE).Select(i => i * BINGO_SIDE + i + 1).ToArray(), Enumerable.Range(0, BINGO_SIDE).Select(i => i * BINGO_SIDE + BINGO_SIDE - i).ToArray() }).ToList();

		private JsonObject BingoInfo(Call c)
		{
			DateTime now = DateTime.UtcNow;
			// square_list's first entry is not a square (the client starts at 1).
			JsonArray squares = new JsonArray { new JsonObject() };
			for (int id = 1; id <= BINGO_SIDE * BINGO_SIDE; id++)
			{
				squares.Add(new JsonObject { ["square_id"] = id, ["display_id"] = id, ["is_open"] = c.User.BingoOpened.Contains(id) ? 1 : 0, ["treasure_box_grade_id"] = id == BINGO_BOX_SQUARE ? c.User.BingoSheet : 0 });
			}
			// Each sheet's line rewards, achieved (given) once the line is complete: every line of an earlier sheet, none of a later one.
			JsonArray lineRewards = new JsonArray(Enumerable.Range(1, BINGO_SHEETS).Select(s => (JsonNode)new JsonArray(BingoLines.Select(l =>
			{
				JsonObject r = Goods(GOODS_RUPY, 0, BINGO_LINE_RUPY);
				r["is_achieved"] = s < c.User.BingoSheet || s == c.User.BingoSheet && l.All(c.User.BingoOpened.Contains) ? 1 : 0;
				return (JsonNode)r;
			}).ToArray())).ToArray());
			JsonArray missions = new JsonArray(BINGO_MISSIONS.Select(m => (JsonNode)new JsonObject
			{
				["mission_name"] = m.Name, ["total_count"] = BingoMissionCount(c.User, m), ["require_number"] = m.Number, ["is_achieved"] = c.User.BingoMissionsGiven.Contains(m.Name) ? 1 : 0,
				["reward_list"] = new JsonArray(Goods(GOODS_ITEM, BINGO_TICKET_ITEM_ID, m.Tickets)),
			}).ToArray());
			JsonArray current = new JsonArray(BingoLines.Select((l, i) => (JsonNode)new JsonObject { ["line_num"] = (i + 1).ToString(), ["is_achieved"] = l.All(c.User.BingoOpened.Contains) ? 1 : 0, ["reward_type"] = GOODS_RUPY, ["reward_detail_id"] = 0, ["reward_number"] = BINGO_LINE_RUPY }).ToArray());
			return new JsonObject
			{
				["campaign_id"] = BINGO_CAMPAIGN_ID, ["sheet_num"] = c.User.BingoSheet, ["bingo_ticket_num"] = c.User.BingoTickets, ["max_square_num"] = BINGO_SIDE * BINGO_SIDE,
				["max_sheet_num"] = BINGO_SHEETS, ["bingo_draw_cost"] = BINGO_DRAW_COST, ["notice_text_id"] = "", ["start_time"] = Time(now.AddDays(-1)), ["end_time"] = Time(now.AddDays(7)),
				["mission_end_time"] = Time(now.AddDays(7)), ["is_mission_active_period"] = true, ["square_list"] = squares, ["all_line_reward_list"] = lineRewards,
				["mission_list"] = missions, ["current_line_reward_list"] = current,
				// The page's refresh (is_display_update) after the day changed sends it to the title for the day's login bonus.
				["can_give_login_bonus"] = Int(c.Body, "is_display_update") == 1 && LoginBonusDue(c.User),
			};
		}

		private static int BingoMissionCount(User u, (string Name, bool Wins, int Number, int Tickets) m)
		{
			return m.Wins ? u.BattlesWon : u.BattlesPlayed;
		}

		/// <summary>A battle of the user was counted (CountBattle): each bingo mission it achieves gives its tickets, once.</summary>
		private static void GiveBingoMissionTickets(User u)
		{
			foreach (var m in BINGO_MISSIONS.Where(m => BingoMissionCount(u, m) >= m.Number && u.BingoMissionsGiven.Add(m.Name)))
			{
				u.BingoTickets += m.Tickets;
			}
		}

		/// <summary>
		/// bingo/draw {draw_num}: spends the tickets of draw_num draws and opens that many closed
		/// squares; each line completed by them gives its rupies, the treasure box square drawn its
		/// box's (grade_id the sheet's box grade); a sheet all open gives way to the next, but the last.
		/// </summary>
		private JsonObject BingoDraw(Call c)
		{
			User u = c.User;
			int drawNum = Int(c.Body, "draw_num");
			List<int> closed = Enumerable.Range(1, BINGO_SIDE * BINGO_SIDE).Where(id => !u.BingoOpened.Contains(id)).ToList();
			if (drawNum < 1 || drawNum > closed.Count || u.BingoTickets < drawNum * BINGO_DRAW_COST)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			u.BingoTickets -= drawNum * BINGO_DRAW_COST;
			Random random = new Random(u.ViewerId * 31 + u.BingoOpened.Count);
			JsonArray hits = new JsonArray();
			for (int i = 0; i < drawNum; i++)
			{
				int id = closed[random.Next(closed.Count)];
				closed.Remove(id);
				u.BingoOpened.Add(id);
				hits.Add(id);
			}
			JsonArray lines = new JsonArray();
			JsonArray lineRewards = new JsonArray();
			foreach (int[] line in BingoLines.Where(l => l.All(u.BingoOpened.Contains) && l.Any(id => hits.Any(h => (int)h == id))))
			{
				lines.Add(new JsonArray(line.Select(id => (JsonNode)id).ToArray()));
				Acquire(u, GOODS_RUPY, 0, BINGO_LINE_RUPY, "Bingo line");
				lineRewards.Add(Goods(GOODS_RUPY, 0, BINGO_LINE_RUPY));
			}
			JsonArray boxRewards = new JsonArray();
			if (hits.Any(h => (int)h == BINGO_BOX_SQUARE))
			{
				Acquire(u, GOODS_RUPY, 0, BINGO_BOX_RUPY * u.BingoSheet, "Bingo treasure box");
				JsonObject box = Goods(GOODS_RUPY, 0, BINGO_BOX_RUPY * u.BingoSheet);
				box["grade_id"] = u.BingoSheet;
				boxRewards.Add(box);
			}
			JsonArray reward = new JsonArray();
			if (lines.Count > 0 || boxRewards.Count > 0)
			{
				reward.Add(Goods(GOODS_RUPY, 0, Have(u, GOODS_RUPY)));
			}
			if (u.BingoOpened.Count == BINGO_SIDE * BINGO_SIDE && u.BingoSheet < BINGO_SHEETS)
			{
				u.BingoSheet++;
				u.BingoOpened.Clear();
			}
			return new JsonObject { ["hit_square_id_list"] = hits, ["completed_line_condition_list"] = lines, ["line_reward_list"] = lineRewards, ["treasure_box_reward_list"] = boxRewards, ["reward_list"] = reward };
		}

		/// <summary>
		/// A lottery entry of the user: a login day's is reached when the user has logged in on the mission's days
		/// (the login bonus count), its grade drawn from the viewer and mission; a battle mission's when its battles are played and won.
		/// </summary>
		private static JsonObject LotteryEntry(User u, int missionId)
		{
			int days = LOTTERY_MISSION_DAYS.Length;
			var battles = missionId > days ? LOTTERY_BATTLE_MISSIONS[missionId - days - 1] : default;
			bool reached = missionId > days ? u.BattlesPlayed >= battles.Battles && u.BattlesWon >= battles.Wins : Math.Max(1, u.BonusCount) >= LOTTERY_MISSION_DAYS[missionId - 1];
			int grade = new Random(u.ViewerId * 17 + missionId).Next(1, LOTTERY_GRADE_RUPY.Length);
			int status = u.LotteryReceived.Contains(missionId) ? 5 : reached ? 4 : 6;
			JsonArray got = new JsonArray();
			if (status != 6)
			{
				got.Add(new JsonObject { ["reward_type"] = GOODS_RUPY, ["reward_id"] = 0, ["reward_got_num"] = missionId > days ? battles.Rupy : LOTTERY_GRADE_RUPY[grade] });
			}
			return new JsonObject
			{
				["mission_id"] = missionId, ["status"] = status, ["grade_id"] = status == 6 ? 0 : grade, ["is_current"] = 0, ["lottery_id"] = 0, ["lottery_url"] = "",
				["dialog_message"] = "", ["got_reward_list"] = got, ["description_message"] = missionId > days ? battles.Name : "Login on " + LOTTERY_MISSION_DAYS[missionId - 1] + " days",
			};
		}

		/// <summary>A battle mission of the lottery with the user's counts (append_mission_info_list's entry).</summary>
		private static JsonNode LotteryMission(User u, int i)
		{
			var m = LOTTERY_BATTLE_MISSIONS[i];
			int require = Math.Max(m.Battles, m.Wins), count = Math.Min(require, m.Wins > 0 ? u.BattlesWon : u.BattlesPlayed);
			return new JsonObject
			{
				["mission_id"] = LOTTERY_MISSION_DAYS.Length + 1 + i, ["reward_type"] = GOODS_RUPY, ["reward_detail_id"] = 0, ["reward_number"] = m.Rupy, ["mission_name"] = m.Name,
				["total_count"] = count, ["require_number"] = require, ["is_achieved"] = count >= require ? 1 : 0, ["is_failed"] = 0,
				["start_time"] = DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeSeconds(), ["end_time"] = DateTimeOffset.UtcNow.AddDays(7).ToUnixTimeSeconds(),
			};
		}

		private JsonObject LotteryInfo(Call c)
		{
			if (Int(c.Body, "campaign_id") != LOTTERY_CAMPAIGN_ID)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			DateTime now = DateTime.UtcNow;
			return new JsonObject
			{
				["campaign_id"] = LOTTERY_CAMPAIGN_ID, ["info_url"] = "", ["start_time"] = Time(now.AddDays(-1)), ["open_time"] = Time(now.AddDays(-1)),
				["end_time"] = Time(now.AddDays(7)), ["close_time"] = Time(now.AddDays(14)), ["campaign_banner"] = "", ["campaign_bg_image"] = "",
				["lottery_reward_list"] = new JsonArray(Enumerable.Range(1, LOTTERY_MISSION_DAYS.Length).Select(id => (JsonNode)LotteryEntry(c.User, id)).ToArray()),
				["append_mission_info_list"] = new JsonArray(Enumerable.Range(0, LOTTERY_BATTLE_MISSIONS.Length).Select(i => LotteryMission(c.User, i)).ToArray()),
				["append_lottery_reward_list"] = new JsonArray(Enumerable.Range(LOTTERY_MISSION_DAYS.Length + 1, LOTTERY_BATTLE_MISSIONS.Length).Select(id => (JsonNode)LotteryEntry(c.User, id)).ToArray()),
			};
		}

		/// <summary>
		/// lottery/Receive {mission_id}: hands over a reached and not yet received reward.
		/// </summary>
		private JsonObject LotteryReceive(Call c)
		{
			int missionId = Int(c.Body, "mission_id");
			if (missionId < 1 || missionId > LOTTERY_MISSION_DAYS.Length + LOTTERY_BATTLE_MISSIONS.Length || Int(LotteryEntry(c.User, missionId), "status") != 4)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			int rupy = (int)LotteryEntry(c.User, missionId)["got_reward_list"][0]["reward_got_num"];
			c.User.LotteryReceived.Add(missionId);
			Acquire(c.User, GOODS_RUPY, 0, rupy, "Lottery");
			JsonObject entry = LotteryEntry(c.User, missionId);
			entry["reward_list"] = new JsonArray(Goods(GOODS_RUPY, 0, Have(c.User, GOODS_RUPY)));
			return new JsonObject { ["lottery_reward"] = entry };
		}

		/// <summary>The battle pass level table: level 0 up, the total points each needs.</summary>
		public static JsonArray BattlePassLevels()
		{
			return new JsonArray(Enumerable.Range(0, BATTLE_PASS_MAX_LEVEL + 1).Select(l => (JsonNode)new JsonObject { ["level"] = l, ["required_point"] = l * BATTLE_PASS_LEVEL_POINT }).ToArray());
		}

		private JsonObject BattlePassInfo(Call c)
		{
			User u = c.User;
			int level = Math.Min(BATTLE_PASS_MAX_LEVEL, u.BattlePassPoint / BATTLE_PASS_LEVEL_POINT);
			Func<bool, JsonArray> rewards = premium => new JsonArray(Enumerable.Range(1, BATTLE_PASS_MAX_LEVEL).Select(l => (JsonNode)new JsonObject
			{
				["reward_level"] = l, ["reward_type"] = premium ? GOODS_CRYSTAL : GOODS_RUPY, ["reward_detail_id"] = 0, ["reward_number"] = premium ? 10 : 100,
				["is_received"] = l <= level && (!premium || u.BattlePassPremium),
			}).ToArray());
			DateTime now = DateTime.UtcNow;
			return new JsonObject
			{
				["season_info"] = new JsonObject { ["id"] = BATTLE_PASS_SEASON_ID, ["season_name"] = "Season " + BATTLE_PASS_SEASON_ID, ["max_level"] = BATTLE_PASS_MAX_LEVEL, ["start_date"] = Time(now.AddDays(-1)), ["end_date"] = Time(now.AddDays(30)), ["can_purchase"] = !u.BattlePassPremium },
				["reward_info"] = new JsonObject { ["normal"] = new JsonObject { ["reward"] = rewards(false) }, ["premium"] = new JsonObject { ["reward"] = rewards(true) } },
				["gauge_info"] = new JsonObject { ["current_point"] = Math.Min(u.BattlePassPoint, BATTLE_PASS_MAX_LEVEL * BATTLE_PASS_LEVEL_POINT), ["current_level"] = level },
				["premium_appeal_level"] = new JsonArray(),
			};
		}

		public const int BATTLE_PASS_PRODUCT_ID = 1;
		public const int BATTLE_PASS_PRICE_CRYSTAL = 980;

		/// <summary>The premium pass on sale this season, for crystals, until the season ends.</summary>
		private JsonObject BattlePassItems(Call c)
		{
			return new JsonObject
			{
				["premium_pass_description"] = "The premium pass adds a reward to every level.",
				["products"] = new JsonArray(new JsonObject
				{
					["id"] = BATTLE_PASS_PRODUCT_ID, ["season_id"] = BATTLE_PASS_SEASON_ID, ["name"] = "Premium pass", ["price_crystal"] = BATTLE_PASS_PRICE_CRYSTAL,
					["description"] = "", ["sales_period_info"] = new JsonObject { ["end_time"] = Time(DateTime.UtcNow.AddDays(30)) },
				}),
			};
		}

		/// <summary>battle_pass/buy {season_id, id}: the premium pass, paid in crystals the user holds.</summary>
		private JsonObject BattlePassBuy(Call c)
		{
			if (Int(c.Body, "season_id") != BATTLE_PASS_SEASON_ID || Int(c.Body, "id") != BATTLE_PASS_PRODUCT_ID || c.User.BattlePassPremium)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.Body["sales_type"] = SALES_CRYSTAL;
			if (!Pay(c, null, BATTLE_PASS_PRICE_CRYSTAL))
			{
				return null;
			}
			c.User.BattlePassPremium = true;
			return new JsonObject { ["achieved_info"] = new JsonObject(), ["reward_list"] = Holdings(c.User, new (int, long)[0]) };
		}

		public const int CARD_VOTE_CAMPAIGN_ID = 1;
		//! More candidates than the vote screen's page holds (eight), so its cards are paged.
		public const int CARD_VOTE_CANDIDATES = 10;
		//! The points of each place of a vote: as many places as cards voted for.
		public static readonly int[] CARD_VOTE_POINTS = { 3, 2, 1 };

		public partial class User
		{
			public List<int> CardVotes = new List<int>();
		}

		private static IEnumerable<int> CardVoteCandidates()
		{
			return CardPool.Where(p => p.Clan == 0).Take(CARD_VOTE_CANDIDATES).Select(p => p.Id);
		}

		private JsonObject CardVoteInfo(Call c)
		{
			DateTime now = DateTime.UtcNow;
			return new JsonObject
			{
				["campaign_id"] = CARD_VOTE_CAMPAIGN_ID, ["begin_time"] = Time(now.AddDays(-1)), ["end_time"] = Time(now.AddDays(7)), ["announce_id"] = -1,
				["vote_pt_list"] = new JsonArray(CARD_VOTE_POINTS.Select(p => (JsonNode)p).ToArray()),
				["candidate_card_list"] = new JsonArray(CardVoteCandidates().Select(id => (JsonNode)new JsonObject { ["card_id"] = id, ["name"] = ShippedTable(CARD_MASTER_PATH).First(cols => cols[0] == id.ToString())[1], ["voice_id"] = "" }).ToArray()),
				["voted_card_list"] = new JsonArray(c.User.CardVotes.Select(id => (JsonNode)new JsonObject { ["card_id"] = id }).ToArray()),
			};
		}

		/// <summary>card_vote/vote {card_vote_list: [{rank, card_id}]}: one different candidate for each place, once.</summary>
		private JsonObject CardVote(Call c)
		{
			int[] votes = (c.Body["card_vote_list"] as JsonArray ?? new JsonArray()).OrderBy(v => Int((JsonObject)v, "rank")).Select(v => Int((JsonObject)v, "card_id")).ToArray();
			if (c.User.CardVotes.Count > 0 || votes.Length != CARD_VOTE_POINTS.Length || votes.Distinct().Count() != votes.Length || !votes.All(CardVoteCandidates().Contains))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.User.CardVotes.AddRange(votes);
			return new JsonObject { ["mission_result"] = new JsonObject(), ["reward_list"] = new JsonArray() };
		}

		/// <summary>The vote's candidates: the first cards of each class in the card pool.</summary>
		private static Dictionary<int, int[]> LeaderVoteCandidates()
		{
			return CardPool.Where(p => p.Clan > 0).GroupBy(p => p.Clan).OrderBy(g => g.Key).ToDictionary(g => g.Key, g => g.Take(LEADER_VOTE_CANDIDATES).Select(p => p.Id).ToArray());
		}

		private JsonObject LeaderVoteInfo(Call c)
		{
			DateTime now = DateTime.UtcNow;
			JsonObject candidates = new JsonObject();
			foreach (var entry in LeaderVoteCandidates())
			{
				candidates[entry.Key.ToString()] = new JsonArray(entry.Value.Select(id => (JsonNode)new JsonObject { ["card_id"] = id }).ToArray());
			}
			return new JsonObject
			{
				["campaign_id"] = LEADER_VOTE_CAMPAIGN_ID, ["begin_time"] = Time(now.AddDays(-1)), ["end_time"] = Time(now.AddDays(7)), ["announce_id"] = -1,
				["is_premium_card_vote"] = 0, ["is_premium_card_tweet"] = 0, ["candidate_leader_skin_list"] = candidates,
				["voted_leader_skin_list"] = new JsonArray(c.User.LeaderVotes.Select(id => (JsonNode)new JsonObject { ["card_id"] = id }).ToArray()),
			};
		}

		/// <summary>
		/// leader_skin_vote/vote {leader_skin_vote_list}: one candidate of every class, once.
		/// </summary>
		private JsonObject LeaderVote(Call c)
		{
			int[] votes = (c.Body["leader_skin_vote_list"] as JsonArray ?? new JsonArray()).Select(n => (int)n).ToArray();
			Dictionary<int, int[]> candidates = LeaderVoteCandidates();
			if (c.User.LeaderVotes.Count > 0 || votes.Length != candidates.Count || candidates.Any(e => votes.Count(e.Value.Contains) != 1))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			c.User.LeaderVotes.AddRange(votes);
			return new JsonObject { ["mission_result"] = new JsonObject(), ["reward_list"] = new JsonArray() };
		}
	}
}

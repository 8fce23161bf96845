// Stand-in for the game's server, gatherings part: gatherings that users create, search, join and leave, their members, invitations, descriptions and chat, kept in memory; the ranking of the results recorded in them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// GatheringInfo.eState: before the battles, during them, after them.
		public const int GATHERING_OPEN = 1;
		public const int GATHERING_BATTLE = 2;
		public const int GATHERING_FINISHED = 3;
		// ChatMessageInfo.eMessageType: the gathering's notices in its chat.
		public const int CHAT_GATHERING_CREATE = 12, CHAT_GATHERING_JOIN = 13, CHAT_GATHERING_LEAVE = 14, CHAT_GATHERING_REMOVE = 15, CHAT_GATHERING_BATTLE_START = 16, CHAT_GATHERING_BATTLE_END = 17;

		/// <summary>
		/// A gathering: its rule as the master sent it, the master and the members (master first
		/// when joined).
		/// </summary>
		public class Gathering
		{
			public string Id;
			public int Master;
			public JsonObject Rule;
			public string Description = "";
			public DateTime BattleBegin;
			public List<int> Members = new List<int>();
			public HashSet<int> Banned = new HashSet<int>();
			//! Each member's wins in the gathering's battles (RecordGatheringResult).
			public Dictionary<int, int> Wins = new Dictionary<int, int>();
			//! When the master ended it (gathering/interrupt); null while it runs its time.
			public DateTime? Ended;
			//! Whether the master who ended it has gone (the program goes back to My Page "for drop"); members go by gathering/leave.
			public bool MasterGone;
			//! Whether its chat was told of the battles' begin and end.
			public bool StartTold, EndTold;

			public DateTime BattleEnd { get { return Ended ?? BattleBegin.AddHours(Math.Max(1, Int(Rule, "battle_hours", 1))); } }

			public int Status { get { return DateTime.UtcNow >= BattleEnd ? GATHERING_FINISHED : DateTime.UtcNow >= BattleBegin ? GATHERING_BATTLE : GATHERING_OPEN; } }
		}

		/// <summary>
		/// An invitation to a gathering.
		/// </summary>
		public class GatheringInvite
		{
			public string Id;
			public string GatheringId;
			public int From;
			public int To;
			public DateTime Time = DateTime.UtcNow;
		}

		private readonly Dictionary<string, Gathering> gatherings = new Dictionary<string, Gathering>();
		private readonly List<GatheringInvite> gatheringInvites = new List<GatheringInvite>();
		//! Gathering ids have six digits, as the client's id input takes them.
		private int nextGatheringId = 100001;
		private int nextGatheringInviteId = 1;

		private void RegisterGatherings()
		{
			handlers["gathering/create"] = GatheringCreate;
			handlers["gathering/search"] = c => FindGathering(Str(c.Body, "gathering_id")) is Gathering found ? GatheringAnswer(c, found) : Refuse(c);
			handlers["gathering/info_without_gathering"] = c => GatheringAnswer(c, GatheringOf(c.User.ViewerId));
			handlers["gathering/refresh"] = handlers["gathering/info_without_gathering"];
			// The joined pages' request (GatheringGetSelfInfoTask(true)): one in no gathering (a kicked member) is refused.
			handlers["gathering/info"] = c => GatheringOf(c.User.ViewerId) != null ? GatheringAnswer(c, GatheringOf(c.User.ViewerId)) : Refuse(c);
			handlers["gathering_chat/post"] = c => GatheringOf(c.User.ViewerId) != null && Realtime != null && GatheringProgress(GatheringOf(c.User.ViewerId)) ? Realtime.ChatPost(GatheringChat("gathering_chat", c.User), c.User.ViewerId, c.Body) : Refuse(c);
			handlers["gathering_chat/messages"] = c => GatheringOf(c.User.ViewerId) != null && Realtime != null && GatheringProgress(GatheringOf(c.User.ViewerId)) ? Realtime.ChatMessages(GatheringChat("gathering_chat", c.User), c.User.ViewerId, c.Body) : Refuse(c);
			handlers["gathering/update_deck_name"] = c => PatchDeck(c, "deck_name");
			handlers["gathering/update_deck_sleeve"] = c => PatchDeck(c, "sleeve_id");
			handlers["gathering/update_deck_leader_skin"] = c => PatchDeck(c, "leader_skin_id");
			handlers["gathering/update_deck_random_leader_skin"] = c => PatchDeck(c, "is_random_leader_skin", "leader_skin_id_list");
			handlers["gathering/join"] = GatheringJoin;
			handlers["gathering/leave"] = GatheringLeave;
			handlers["gathering/interrupt"] = c => GatheringByMaster(c, g => { g.Ended ??= DateTime.UtcNow; g.MasterGone = true; });
			handlers["gathering/kick_member"] = GatheringKick;
			handlers["gathering/update_description"] = c => GatheringByMaster(c, g => g.Description = Str(c.Body, "description"));
			handlers["gathering/send_invite"] = GatheringSendInvite;
			handlers["gathering/cancel_invite"] = c => new JsonObject { ["count"] = gatheringInvites.RemoveAll(i => i.Id == Str(c.Body, "invite_id") && i.From == c.User.ViewerId) };
			handlers["gathering/reject_invite"] = c => new JsonObject { ["count"] = gatheringInvites.RemoveAll(i => i.Id == Str(c.Body, "invite_id") && i.To == c.User.ViewerId) };
			handlers["gathering/receive_invite_list"] = c => new JsonObject { ["invite_list"] = InviteList(i => i.To == c.User.ViewerId, i => new JsonObject { ["id"] = i.Id, ["gathering"] = new JsonObject { ["id"] = i.GatheringId, ["master_user"] = UserInfo(users[gatherings[i.GatheringId].Master]) } }) };
			handlers["gathering/send_invite_list"] = c => new JsonObject { ["invite_list"] = InviteList(i => i.From == c.User.ViewerId, i => new JsonObject { ["id"] = i.Id, ["user_info"] = UserInfo(users[i.To]) }) };
			handlers["gathering/friend_list"] = GatheringFriends;
			handlers["gathering/ranking"] = GatheringRanking;
			handlers["gathering/deck_list"] = GatheringDecks;
			handlers["gathering/confirm_deck_list"] = GatheringDecks;
			RegisterGatheringBattles();
		}

		/// <summary>
		/// The decks for the gathering's format (the user's, the default ones, no trial decks).
		/// </summary>
		private JsonObject GatheringDecks(Call c)
		{
			Gathering g = GatheringOf(c.User.ViewerId);
			JsonObject data = DeckList(c);
			data["trial_deck_list"] = new JsonArray();
			data["deck_format"] = g == null ? 1 : Int(g.Rule, "deck_format", 1);
			return data;
		}

		/// <summary>
		/// The home answer's gathering_info for a user in a gathering, else null.
		/// </summary>
		private JsonObject GatheringHome(User u)
		{
			Gathering g = GatheringOf(u.ViewerId);
			if (g == null)
			{
				return null;
			}
			DateTime end = g.BattleEnd;
			return new JsonObject
			{
				["is_entry"] = g.Members.Contains(u.ViewerId) ? 1 : 0,
				["battle_begin_time"] = Time(g.BattleBegin),
				["battle_end_time"] = Time(end),
				["deck_entry_end_time"] = Time(g.BattleBegin),
				["is_battle_finished"] = DateTime.UtcNow > end ? 1 : 0,
				["has_invite"] = gatheringInvites.Any(i => i.To == u.ViewerId) ? 1 : 0,
			};
		}

		/// <summary>
		/// A result of a member's battle in their gathering (battle_result 1 a win): the ranking
		/// counts the wins.
		/// </summary>
		public void RecordGatheringResult(int viewerId, int battleResult)
		{
			Gathering g = GatheringOf(viewerId);
			if (g != null && g.Members.Contains(viewerId))
			{
				int wins;
				g.Wins.TryGetValue(viewerId, out wins);
				g.Wins[viewerId] = wins + (battleResult == BATTLE_WIN ? 1 : 0);
			}
		}

		/// <summary>
		/// gathering/ranking: the members by their wins, most first; equal wins share a rank.
		/// </summary>
		private JsonObject GatheringRanking(Call c)
		{
			Gathering g = GatheringOf(c.User.ViewerId);
			JsonArray ranking = new JsonArray();
			if (g != null)
			{
				List<(int Id, int Wins)> order = g.Members.Where(users.ContainsKey).Select(id => (id, g.Wins.TryGetValue(id, out int w) ? w : 0)).OrderByDescending(m => m.Item2).ToList();
				foreach (var m in order)
				{
					ranking.Add(new JsonObject { ["user"] = UserInfo(users[m.Id]), ["rank"] = 1 + order.Count(o => o.Wins > m.Wins), ["score"] = m.Wins });
				}
			}
			return new JsonObject { ["ranking"] = ranking };
		}

		//! A notice in the gathering's chat: its kind, the member it tells of, the winners' ids for the end, when it happened.
		private void GatheringNotice(Gathering g, int type, int viewerId, string message = "", DateTime? time = null)
		{
			Realtime?.ChatPost("gathering_chat/" + g.Id, viewerId, new JsonObject { ["type"] = type, ["message"] = message }, time);
		}

		/// <summary>
		/// Tells the gathering's chat once of the battles' begin (unless it was ended before) and once of their end (the winners: a tournament's
		/// final's, else the members with the most wins), as their times pass; true.
		/// </summary>
		private bool GatheringProgress(Gathering g)
		{
			int status = GatheringStatus(g);
			if (status != GATHERING_OPEN && !g.StartTold && g.BattleBegin < g.BattleEnd)
			{
				g.StartTold = true;
				GatheringNotice(g, CHAT_GATHERING_BATTLE_START, g.Master, "", g.BattleBegin);
			}
			if (status == GATHERING_FINISHED && !g.EndTold)
			{
				g.EndTold = true;
				int most = g.Wins.Values.DefaultIfEmpty(0).Max();
				IEnumerable<int> winners = Int(g.Rule, "gathering_type") == GATHERING_TOURNAMENT ? Bracket(g).Select(m => m.Winner).Reverse().Take(1).Where(w => w != 0)
					: g.Members.Where(m => most > 0 && g.Wins.TryGetValue(m, out int w) && w == most);
				GatheringNotice(g, CHAT_GATHERING_BATTLE_END, g.Master, string.Join(",", winners), g.BattleEnd < DateTime.UtcNow ? g.BattleEnd : DateTime.UtcNow);
			}
			return true;
		}

		//! A chat kind's log of the user's gathering: each gathering has its own.
		public string GatheringChat(string chat, User u)
		{
			Gathering g = chat == "gathering_chat" ? GatheringOf(u.ViewerId) : null;
			return g == null ? chat : chat + "/" + g.Id;
		}

		private Gathering FindGathering(string id)
		{
			Gathering g;
			return id != null && gatherings.TryGetValue(id, out g) ? g : null;
		}

		//! The gathering the viewer is master or member of.
		private Gathering GatheringOf(int viewerId)
		{
			return gatherings.Values.FirstOrDefault(g => (g.Master == viewerId || g.Members.Contains(viewerId)) && !(g.MasterGone && g.Master == viewerId));
		}

		private JsonArray InviteList(Func<GatheringInvite, bool> match, Func<GatheringInvite, JsonObject> entry)
		{
			return new JsonArray(gatheringInvites.Where(i => match(i) && gatherings.ContainsKey(i.GatheringId) && users.ContainsKey(i.From) && users.ContainsKey(i.To))
				.OrderByDescending(i => i.Time).Select(i => (JsonNode)entry(i)).ToArray());
		}

		/// <summary>
		/// gathering/create: the request's rule members make the rule; the battles begin at
		/// battle_begin_timestamp (unix seconds). One gathering a user.
		/// </summary>
		private JsonObject GatheringCreate(Call c)
		{
			if (GatheringOf(c.User.ViewerId) != null || Int(c.Body, "join_member_limit") < 2)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			Gathering g = new Gathering { Id = (nextGatheringId++).ToString(), Master = c.User.ViewerId, Rule = (JsonObject)c.Body.DeepClone() };
			long begin;
			JsonNode node = c.Body["battle_begin_timestamp"];
			g.BattleBegin = node is JsonValue v && v.TryGetValue(out begin) ? DateTimeOffset.FromUnixTimeSeconds(begin).UtcDateTime : DateTime.UtcNow;
			if (Int(c.Body, "is_master_joined") == 1)
			{
				g.Members.Add(c.User.ViewerId);
			}
			gatherings[g.Id] = g;
			GatheringNotice(g, CHAT_GATHERING_CREATE, g.Master);
			return GatheringAnswer(c, g);
		}

		private JsonObject GatheringJoin(Call c)
		{
			Gathering g = FindGathering(Str(c.Body, "gathering_id"));
			if (g == null || g.Banned.Contains(c.User.ViewerId) || GatheringOf(c.User.ViewerId) != null || g.Members.Count >= Int(g.Rule, "join_member_limit"))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			g.Members.Add(c.User.ViewerId);
			GatheringNotice(g, CHAT_GATHERING_JOIN, c.User.ViewerId);
			gatheringInvites.RemoveAll(i => i.To == c.User.ViewerId && i.GatheringId == g.Id);
			return GatheringAnswer(c, g);
		}

		/// <summary>
		/// A member leaves; the master leaving closes the gathering.
		/// </summary>
		private JsonObject GatheringLeave(Call c)
		{
			Gathering g = GatheringOf(c.User.ViewerId);
			if (g == null)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			if (g.Master == c.User.ViewerId)
			{
				gatherings.Remove(g.Id);
				gatheringInvites.RemoveAll(i => i.GatheringId == g.Id);
			}
			else
			{
				g.Members.Remove(c.User.ViewerId);
				GatheringNotice(g, CHAT_GATHERING_LEAVE, c.User.ViewerId);
			}
			return new JsonObject();
		}

		/// <summary>
		/// kick_member {target_viewer_id, is_restrict}: the master removes a member, and with
		/// is_restrict keeps them out.
		/// </summary>
		private JsonObject GatheringKick(Call c)
		{
			int target = Int(c.Body, "target_viewer_id");
			return GatheringByMaster(c, g =>
			{
				if (g.Members.Remove(target))
				{
					GatheringNotice(g, CHAT_GATHERING_REMOVE, target);
				}
				if (Int(c.Body, "is_restrict") == 1)
				{
					g.Banned.Add(target);
				}
			});
		}

		private JsonObject GatheringByMaster(Call c, Action<Gathering> change)
		{
			Gathering g = GatheringOf(c.User.ViewerId);
			if (g == null || g.Master != c.User.ViewerId)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			change(g);
			return GatheringAnswer(c, g);
		}

		/// <summary>
		/// send_invite {target_viewer_id}: the master or a member invites a user who is in no
		/// gathering (a friend from the list, or anyone by the viewer id search).
		/// </summary>
		private JsonObject GatheringSendInvite(Call c)
		{
			Gathering g = GatheringOf(c.User.ViewerId);
			int target = Int(c.Body, "target_viewer_id");
			if (g == null || !users.ContainsKey(target) || GatheringOf(target) != null)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			gatheringInvites.RemoveAll(i => i.To == target && i.GatheringId == g.Id);
			gatheringInvites.Add(new GatheringInvite { Id = (nextGatheringInviteId++).ToString(), GatheringId = g.Id, From = c.User.ViewerId, To = target });
			return new JsonObject();
		}

		private JsonArray GatheringFriends(Call c)
		{
			Gathering g = GatheringOf(c.User.ViewerId);
			JsonArray list = new JsonArray();
			foreach (int id in c.User.Friends.Where(users.ContainsKey).OrderBy(i => i))
			{
				JsonObject info = UserInfo(users[id]);
				info["is_friend"] = true;
				info["is_join_gathering"] = GatheringOf(id) != null;
				info["is_invited"] = g != null && gatheringInvites.Any(i => i.To == id && i.GatheringId == g.Id);
				list.Add(info);
			}
			return list;
		}

		//! A member as the user sees them: a friend, or one the user asked to be a friend.
		private JsonObject MemberInfo(User u, User member)
		{
			JsonObject info = UserInfo(member);
			info["is_friend"] = u.Friends.Contains(member.ViewerId);
			info["is_friend_apply"] = applies.Any(a => a.From == u.ViewerId && a.To == member.ViewerId);
			return info;
		}

		/// <summary>
		/// The gathering as its readers take it: the gathering (rule members, master, members
		/// count, times, status), its config and members; none gives empty data but has_invite.
		/// </summary>
		private JsonObject GatheringAnswer(Call c, Gathering g)
		{
			JsonObject data = new JsonObject { ["has_invite"] = gatheringInvites.Any(i => i.To == c.User.ViewerId) ? 1 : 0 };
			if (g == null)
			{
				return data;
			}
			JsonObject gathering = (JsonObject)g.Rule.DeepClone();
			gathering["id"] = g.Id;
			gathering["master_viewer_id"] = g.Master;
			gathering["master_user"] = UserInfo(users[g.Master]);
			gathering["join_member_count"] = g.Members.Count;
			gathering["battle_begin_time"] = Time(g.BattleBegin);
			gathering["battle_end_time"] = Time(g.BattleEnd);
			gathering["is_battle_finished"] = GatheringStatus(g) == GATHERING_FINISHED ? 1 : 0;
			gathering["description"] = g.Description;
			gathering["status"] = GatheringStatus(g);
			// The battle parameter as the program reads it (BattleParameter's words, as a room gives it): the rule the create named battle_type is room_rule.
			foreach (var parameter in GatheringRoomParameters(g))
			{
				gathering[parameter.Key] = parameter.Value.DeepClone();
			}
			data["gathering"] = gathering;
			data["gathering_config"] = new JsonObject { ["is_deck_entry"] = Int(g.Rule, "is_deck_entry"), ["format"] = Int(g.Rule, "tournament_format"), ["is_reset"] = Int(g.Rule, "is_reset") };
			data["members"] = new JsonArray(g.Members.Where(users.ContainsKey).Select(id => (JsonNode)MemberInfo(c.User, users[id])).ToArray());
			data["usable_stamp_list"] = new JsonArray(GuildStampIds.Select(id => (JsonNode)id).ToArray());
			data["hash_tag"] = "";
			return data;
		}
	}
}

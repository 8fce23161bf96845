// Stand-in for the game's server, friends and profile part: friend applies between the server's users, friend lists, user search, friend battle invitations, the emblems and degrees held and shown, favourites.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int FRIEND_MAX = 100;
		public const int SEND_APPLY_MAX = 30;
		//! The emblems and degrees every user holds from the start: the masters' default rows (the first of the shipped emblem and degree masters), else emblem 0 and degree 1.
		private static readonly long[] DefaultEmblemIds = { ShippedTable("src/Resources/Master/emblem.txt").Select(cols => long.TryParse(cols[0], out long id) ? id : 0).FirstOrDefault() };
		private static readonly long[] DefaultDegreeIds = { ShippedTable("src/Resources/Master/degree.txt").Select(cols => long.TryParse(cols[0], out long id) ? id : 1).DefaultIfEmpty(1).First() };

		public partial class User
		{
			public long EmblemId;
			public int DegreeId;
			public DateTime LastPlayTime = DateTime.UtcNow;
			//! Favourite emblems, sleeves and degrees, by API family.
			public Dictionary<string, HashSet<long>> FavoriteGoods = new Dictionary<string, HashSet<long>>();
		}

		/// <summary>
		/// A friend apply from one user to another, waiting for an answer. At most one stands for
		/// a pair, so each side names it by the other user's viewer id (its apply_id).
		/// </summary>
		public class Apply
		{
			public int From;
			public int To;
			public DateTime Time = DateTime.UtcNow;
		}

		private readonly List<Apply> applies = new List<Apply>();

		/// <summary>
		/// An invitation to a friend battle in a room: who asked whom, to which room.
		/// </summary>
		public class Invite
		{
			public int From;
			public int To;
			public int RoomType;
			public string RoomId;
			public DateTime Time = DateTime.UtcNow;
		}

		private readonly List<Invite> invites = new List<Invite>();

		//! Invitations waiting for the user.
		private int InviteCount(User u)
		{
			return invites.Count(i => i.To == u.ViewerId);
		}

		/// <summary>
		/// friend_battle/accept {friend_viewer_id}: takes that friend's invitation and answers
		/// its room.
		/// </summary>
		private JsonObject InviteAccept(Call c)
		{
			Invite invite = invites.FirstOrDefault(i => i.To == c.User.ViewerId && i.From == Int(c.Body, "friend_viewer_id"));
			if (invite == null)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			invites.Remove(invite);
			return new JsonObject { ["room_id"] = invite.RoomId ?? "", ["room_type"] = invite.RoomType };
		}

		/// <summary>
		/// friend_battle/invite {friend_viewer_id, room_type, room_id}: only friends can be asked.
		/// </summary>
		private JsonObject InviteFriend(Call c)
		{
			int to = Int(c.Body, "friend_viewer_id");
			if (!c.User.Friends.Contains(to) || !users.ContainsKey(to))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			invites.RemoveAll(i => i.From == c.User.ViewerId && i.To == to);
			invites.Add(new Invite { From = c.User.ViewerId, To = to, RoomType = Int(c.Body, "room_type"), RoomId = Str(c.Body, "room_id") });
			return new JsonObject();
		}

		private void RegisterFriends()
		{
			handlers["friend/info"] = FriendInfo;
			handlers["friend/send_apply"] = FriendSendApply;
			handlers["friend/approve_apply"] = FriendApprove;
			handlers["friend/receive_apply_info"] = c => ApplyInfo(c, false);
			handlers["friend/send_apply_info"] = c => ApplyInfo(c, true);
			handlers["friend/reject_apply"] = c => DropApplies(c, a => a.To == c.User.ViewerId && a.From == Int(c.Body, "apply_id"));
			handlers["friend/reject_apply_all"] = c => DropApplies(c, a => a.To == c.User.ViewerId);
			handlers["friend/cancel_apply"] = c => DropApplies(c, a => a.From == c.User.ViewerId && a.To == Int(c.Body, "apply_id"));
			handlers["friend/cancel_apply_all"] = c => DropApplies(c, a => a.From == c.User.ViewerId);
			handlers["friend/reject_friend"] = FriendReject;
			handlers["friend/search_user"] = FriendSearch;
			handlers["friend/played_together_info"] = PlayedTogether;
			handlers["friend_battle/invite"] = InviteFriend;
			handlers["friend_battle/cancel"] = c => new JsonObject { ["count"] = invites.RemoveAll(i => i.From == Int(c.Body, "invite_viewer_id") && i.To == Int(c.Body, "receive_viewer_id") && (i.From == c.User.ViewerId || i.To == c.User.ViewerId)) };
			handlers["friend_battle/friend_list"] = FriendInfo;
			handlers["friend_battle/accept"] = InviteAccept;
			handlers["friend_battle/invitation_list"] = c => new JsonArray(invites.Where(i => i.To == c.User.ViewerId).OrderByDescending(i => i.Time).Select(i => i.From).Distinct()
				.Where(users.ContainsKey).Select(id => (JsonNode)UserInfo(users[id])).ToArray());
			handlers["emblem/update_emblem"] = c => { c.User.EmblemId = Int(c.Body, "emblem_id"); return new JsonObject { ["emblem_id"] = c.User.EmblemId }; };
			handlers["degree/update_degree"] = c => { c.User.DegreeId = Int(c.Body, "degree_id"); return new JsonObject { ["degree_id"] = c.User.DegreeId }; };
			handlers["emblem/emblem_list"] = c => new JsonObject { ["user_emblem_list"] = new JsonArray(DefaultEmblemIds.Union(OwnedIds(c.User, GOODS_EMBLEM)).Select(id => (JsonNode)new JsonObject { ["emblem_id"] = id }).ToArray()) };
			handlers["degree/degree_list"] = c => new JsonObject { ["user_degree_list"] = new JsonArray(DefaultDegreeIds.Union(OwnedIds(c.User, GOODS_DEGREE)).Select(id => (JsonNode)new JsonObject { ["degree_id"] = (int)id }).ToArray()) };
			handlers["emblem/favorite"] = Favorite;
			handlers["sleeve/favorite"] = Favorite;
			handlers["degree/favorite"] = Favorite;
		}

		private JsonObject FriendInfo(Call c)
		{
			JsonArray friends = new JsonArray();
			foreach (int id in c.User.Friends.Where(users.ContainsKey).OrderBy(i => i))
			{
				JsonObject info = UserInfo(users[id]);
				info["is_friend"] = true;
				friends.Add(info);
			}
			return new JsonObject { ["friends"] = friends, ["friend_count"] = friends.Count, ["friend_max_count"] = FRIEND_MAX };
		}

		private JsonObject FriendSendApply(Call c)
		{
			User target;
			int to = Int(c.Body, "friend_id");
			if (!users.TryGetValue(to, out target) || target == c.User || c.User.Friends.Contains(to)
				|| applies.Any(a => a.From == c.User.ViewerId && a.To == to) || applies.Count(a => a.From == c.User.ViewerId) >= SEND_APPLY_MAX)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			applies.Add(new Apply { From = c.User.ViewerId, To = to });
			return new JsonObject();
		}

		private JsonObject FriendApprove(Call c)
		{
			int applyId = Int(c.Body, "apply_id");
			Apply apply = applies.FirstOrDefault(a => a.From == applyId && a.To == c.User.ViewerId);
			User other;
			if (apply == null || !users.TryGetValue(apply.From, out other))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			applies.RemoveAll(a => (a.From == apply.From && a.To == apply.To) || (a.From == apply.To && a.To == apply.From));
			c.User.Friends.Add(other.ViewerId);
			other.Friends.Add(c.User.ViewerId);
			// No rewards are given: the answer names none (rewards), and no goods change (reward_list).
			return new JsonObject { ["reward_list"] = new JsonArray() };
		}

		/// <summary>
		/// The applies sent by (sent) or sent to the user, each with the other user's card.
		/// </summary>
		private JsonObject ApplyInfo(Call c, bool sent)
		{
			JsonArray list = new JsonArray();
			foreach (Apply a in applies.Where(a => (sent ? a.From : a.To) == c.User.ViewerId).OrderBy(a => a.Time))
			{
				User other;
				if (!users.TryGetValue(sent ? a.To : a.From, out other))
				{
					continue;
				}
				JsonObject info = UserInfo(other);
				info["id"] = other.ViewerId;
				info["create_time"] = Time(a.Time);
				list.Add(info);
			}
			if (sent)
			{
				return new JsonObject { ["send_applies"] = list, ["remaining_apply_count"] = SEND_APPLY_MAX - list.Count, ["send_apply_max_count"] = SEND_APPLY_MAX };
			}
			return new JsonObject { ["receive_applies"] = list, ["approve_apply_count"] = FRIEND_MAX - c.User.Friends.Count };
		}

		private JsonObject DropApplies(Call c, Predicate<Apply> match)
		{
			return new JsonObject { ["count"] = applies.RemoveAll(match) };
		}

		private JsonObject FriendReject(Call c)
		{
			int id = Int(c.Body, "friend_id");
			User other;
			if (!c.User.Friends.Remove(id))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			if (users.TryGetValue(id, out other))
			{
				other.Friends.Remove(c.User.ViewerId);
			}
			return FriendInfo(c);
		}

		/// <summary>
		/// The players the realtime server paired the user with, with where a friendship stands
		/// (friends, apply sent, apply received) and the apply's id.
		/// </summary>
		private JsonObject PlayedTogether(Call c)
		{
			JsonArray list = new JsonArray();
			foreach (var p in Realtime == null ? new List<(int Opponent, DateTime Time)>() : Realtime.PlayedWith(c.User.ViewerId))
			{
				User other;
				if (!users.TryGetValue(p.Opponent, out other))
				{
					continue;
				}
				bool sent = applies.Any(a => a.From == c.User.ViewerId && a.To == other.ViewerId);
				bool received = applies.Any(a => a.To == c.User.ViewerId && a.From == other.ViewerId);
				JsonObject info = UserInfo(other);
				info["friend_status"] = c.User.Friends.Contains(other.ViewerId) ? 1 : sent ? 2 : received ? 3 : 0;
				info["played_time"] = Time(p.Time);
				info["friend_apply_id"] = sent || received ? other.ViewerId : 0;
				list.Add(info);
			}
			return new JsonObject { ["histories"] = list };
		}

		/// <summary>
		/// friend/search_user {search_viewer_id}: the user's card; an unknown viewer id is refused.
		/// </summary>
		private JsonObject FriendSearch(Call c)
		{
			User found;
			// An id that no user has is refused, as the callers that read the user found expect (GuildInvite, GatheringInvite).
			if (!users.TryGetValue(Int(c.Body, "search_viewer_id"), out found))
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			JsonObject info = UserInfo(found);
			info["is_friend"] = c.User.Friends.Contains(found.ViewerId);
			return new JsonObject { ["user_info"] = info };
		}

		/// <summary>
		/// emblem/, sleeve/ and degree/favorite: add_favorite_list and remove_favorite_list change
		/// the user's favourites of that kind.
		/// </summary>
		private JsonObject Favorite(Call c)
		{
			string kind = c.Path.Substring(0, c.Path.IndexOf('/'));
			HashSet<long> set;
			if (!c.User.FavoriteGoods.TryGetValue(kind, out set))
			{
				set = c.User.FavoriteGoods[kind] = new HashSet<long>();
			}
			foreach (JsonNode n in c.Body["add_favorite_list"] as JsonArray ?? new JsonArray())
			{
				set.Add(n is JsonValue v && v.TryGetValue(out long id) ? id : 0);
			}
			foreach (JsonNode n in c.Body["remove_favorite_list"] as JsonArray ?? new JsonArray())
			{
				set.Remove(n is JsonValue v && v.TryGetValue(out long id) ? id : 0);
			}
			return new JsonObject { ["favorite_list"] = new JsonArray(set.OrderBy(i => i).Select(i => (JsonNode)i).ToArray()) };
		}
	}
}

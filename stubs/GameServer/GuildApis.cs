// Stand-in for the game's server, guild part: guilds made, joined and set up by the server's users (members and their roles, join requests, invitations), kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		public const int GUILD_MAX_MEMBER = 30;
		// The client's GuildInfo.eGUILD_STATUS, GuildMemberInfo.RoleType and GuildDetailInfo.JoinConditionType.
		public const int GUILD_NOT_JOINED = 0, GUILD_JOINING = 1, GUILD_JOIN_REQUESTING = 2;
		public const int ROLE_MEMBER = 1, ROLE_LEADER = 3;
		public const int JOIN_FREE = 1;
		//! The chat stamps every member may send (no stamp master ships: the ids of the first stamps, as many as the stamp panel wraps, ChatSendStampUI's 8, and more).
		private static readonly int[] GuildStampIds = Enumerable.Range(1, 10).ToArray();

		public class Guild
		{
			public long Id;
			public string Name = "";
			public string Description = "";
			public int Activity = 1;
			public int JoinCondition = JOIN_FREE;
			public long EmblemId;
			//! Members by viewer id, with their role.
			public Dictionary<int, int> Members = new Dictionary<int, int>();
			public HashSet<int> Requests = new HashSet<int>();
			//! Invitations: invite id -> invited viewer id and when.
			public Dictionary<int, (int To, DateTime Time)> Invites = new Dictionary<int, (int, DateTime)>();

			public JsonObject ToJson()
			{
				return new JsonObject
				{
					["guild_id"] = Id, ["guild_name"] = Name, ["emblem_id"] = EmblemId, ["member_num"] = Members.Count,
					["description"] = Description, ["activity_type"] = Activity, ["join_condition"] = JoinCondition,
				};
			}
		}

		private readonly Dictionary<long, Guild> guilds = new Dictionary<long, Guild>();
		private long nextGuildId = 1001;
		private int nextInviteId = 1;

		//! The guild the user is a member of, or null.
		public Guild GuildOf(int viewerId)
		{
			return guilds.Values.FirstOrDefault(g => g.Members.ContainsKey(viewerId));
		}

		private void RegisterGuilds()
		{
			handlers["guild/info"] = GuildInfo;
			handlers["guild/create"] = GuildCreate;
			handlers["guild/update"] = c => GuildLed(c, g =>
			{
				g.Name = Str(c.Body, "guild_name", g.Name);
				g.Activity = Int(c.Body, "activity_type", g.Activity);
				g.JoinCondition = Int(c.Body, "join_condition", g.JoinCondition);
			});
			handlers["guild/update_description"] = c => GuildLed(c, g => g.Description = Str(c.Body, "description"));
			handlers["guild/update_emblem"] = c => GuildLed(c, g => g.EmblemId = Int(c.Body, "emblem_id"));
			handlers["guild/emblem_list"] = c => new JsonObject { ["emblem_id_list"] = new JsonArray(OwnedIds(c.User, GOODS_EMBLEM).Select(id => (JsonNode)id).ToArray()) };
			handlers["guild/breakup"] = c => GuildLed(c, g => guilds.Remove(g.Id));
			handlers["guild/join"] = GuildJoin;
			handlers["guild/invite"] = c => GuildLed(c, g =>
			{
				int to = Int(c.Body, "target_viewer_id");
				if (!users.ContainsKey(to) || GuildOf(to) != null)
				{
					throw new InvalidOperationException("not invitable");
				}
				g.Invites[nextInviteId++] = (to, DateTime.UtcNow);
			});
			// The guilds that invited the user, newest first.
			handlers["guild/invited_guild_list"] = c => new JsonObject
			{
				["guild_list"] = new JsonArray(guilds.Values.Where(g => g.Invites.Values.Any(i => i.To == c.User.ViewerId))
					.OrderByDescending(g => g.Invites.Values.Where(i => i.To == c.User.ViewerId).Max(i => i.Time)).Select(g => (JsonNode)g.ToJson()).ToArray()),
			};
			handlers["guild/cancel_invite"] = c => GuildLed(c, g => g.Invites.Remove(Int(c.Body, "invite_id")));
			handlers["guild/invite_user_list"] = c => new JsonObject
			{
				["invite_user_list"] = new JsonArray((GuildOf(c.User.ViewerId)?.Invites ?? new Dictionary<int, (int, DateTime)>()).OrderByDescending(i => i.Value.Time)
					.Select(i => (JsonNode)new JsonObject { ["invite_id"] = i.Key, ["user"] = UserInfo(users[i.Value.To]), ["create_time"] = Time(i.Value.Time) }).ToArray()),
			};
			handlers["guild/friend_list"] = c => new JsonObject
			{
				["friend_list"] = new JsonArray(c.User.Friends.Where(users.ContainsKey).OrderBy(i => i).Select(id =>
				{
					JsonObject info = UserInfo(users[id]);
					info["is_friend"] = true;
					info["is_joined_guild"] = GuildOf(id) != null;
					return (JsonNode)info;
				}).ToArray()),
			};
		}

		private JsonObject GuildInfo(Call c)
		{
			Guild g = GuildOf(c.User.ViewerId);
			Guild asked = g ?? guilds.Values.FirstOrDefault(x => x.Requests.Contains(c.User.ViewerId));
			JsonObject data = new JsonObject
			{
				["guild_status"] = g != null ? GUILD_JOINING : asked != null ? GUILD_JOIN_REQUESTING : GUILD_NOT_JOINED,
				["role"] = g != null ? g.Members[c.User.ViewerId] : ROLE_MEMBER,
				["common"] = new JsonObject { ["max_member_num"] = GUILD_MAX_MEMBER },
				["stamp_list"] = new JsonArray(GuildStampIds.Select(id => (JsonNode)id).ToArray()),
			};
			if (asked != null)
			{
				data["guild"] = asked.ToJson();
			}
			return data;
		}

		//! guild/create {guild_name, activity_type, join_condition}: the user leads a new guild.
		private JsonObject GuildCreate(Call c)
		{
			string name = Str(c.Body, "guild_name");
			if (GuildOf(c.User.ViewerId) != null || name.Length == 0)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			Guild g = new Guild { Id = nextGuildId++, Name = name, Activity = Int(c.Body, "activity_type", 1), JoinCondition = Int(c.Body, "join_condition", JOIN_FREE) };
			g.Members[c.User.ViewerId] = ROLE_LEADER;
			guilds[g.Id] = g;
			foreach (Guild other in guilds.Values)
			{
				other.Requests.Remove(c.User.ViewerId);
			}
			return new JsonObject { ["guild"] = g.ToJson() };
		}

		/// <summary>
		/// guild/join {guild_id, is_invite}: a guild open to all, or one that invited the user,
		/// takes the user at once; one that approves its members gets a request.
		/// </summary>
		private JsonObject GuildJoin(Call c)
		{
			Guild g;
			int me = c.User.ViewerId;
			if (!guilds.TryGetValue(Int(c.Body, "guild_id"), out g) || GuildOf(me) != null || g.Members.Count >= GUILD_MAX_MEMBER)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			int invite = g.Invites.FirstOrDefault(i => i.Value.To == me).Key;
			if (Int(c.Body, "is_invite") != 0 && invite == 0)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			if (invite != 0 || g.JoinCondition == JOIN_FREE)
			{
				g.Invites.Remove(invite);
				g.Requests.Remove(me);
				g.Members[me] = ROLE_MEMBER;
				return new JsonObject { ["guild_status"] = GUILD_JOINING };
			}
			g.Requests.Add(me);
			return new JsonObject { ["guild_status"] = GUILD_JOIN_REQUESTING };
		}

		//! What only the guild's leader may do; the guild comes back as it is now.
		private JsonObject GuildLed(Call c, Action<Guild> change)
		{
			Guild g = GuildOf(c.User.ViewerId);
			if (g == null || g.Members[c.User.ViewerId] != ROLE_LEADER)
			{
				c.ResultCode = RESULT_BAD_REQUEST;
				return null;
			}
			change(g);
			return new JsonObject { ["guild"] = g.ToJson() };
		}
	}
}

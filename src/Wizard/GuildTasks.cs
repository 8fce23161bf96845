using LitJson;

namespace Wizard
{
	/// <summary>A new guild with its name, activity and join condition; the player leads it.</summary>
	public class GuildCreateTask : BaseTask
	{
		public class GuildSettingParam : BaseParam
		{
			public string guild_name;
			public int activity_type;
			public int join_condition;
		}

		public GuildCreateTask()
		{
			type = ApiType.Type.GuildCreate;
		}

		public void SetParameter(string guildName, int activityType, int joinCondition)
		{
			Params = new GuildSettingParam { guild_name = guildName, activity_type = activityType, join_condition = joinCondition };
		}
	}

	/// <summary>The leader changes the guild's name, activity and join condition; the guild comes back as it is now.</summary>
	public class GuildUpdateTask : BaseTask
	{
		public GuildDetailInfo DetailInfo { get; private set; }

		public GuildUpdateTask()
		{
			type = ApiType.Type.GuildUpdate;
		}

		public void SetParameter(string guildName, int activityType, int joinCondition)
		{
			Params = new GuildCreateTask.GuildSettingParam { guild_name = guildName, activity_type = activityType, join_condition = joinCondition };
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != eERRCODE_SUCCESS)
			{
				return ret;
			}
			DetailInfo = new GuildDetailInfo(ResponseData[data_str]["guild"]);
			return ret;
		}
	}

	/// <summary>The leader breaks the guild up.</summary>
	public class GuildBreakupTask : BaseTask
	{
		public GuildBreakupTask()
		{
			type = ApiType.Type.GuildBreakup;
			Params = new BaseParam();
		}
	}

	/// <summary>
	/// Joins a guild, or asks to (a guild that approves its members); an invitation's guild is
	/// joined at once. The player's status with the guild comes back.
	/// </summary>
	public class GuildJoinTask : BaseTask
	{
		public class GuildJoinParam : BaseParam
		{
			public long guild_id;
			public int is_invite;
		}

		public GuildInfo.eGUILD_STATUS GuildStatus { get; private set; }

		public GuildJoinTask()
		{
			type = ApiType.Type.GuildJoin;
		}

		public void SetParameter(long guildId, bool isInvite)
		{
			Params = new GuildJoinParam { guild_id = guildId, is_invite = isInvite ? 1 : 0 };
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != eERRCODE_SUCCESS)
			{
				return ret;
			}
			GuildStatus = (GuildInfo.eGUILD_STATUS)ResponseData[data_str].GetValueOrDefault("guild_status", 0);
			return ret;
		}
	}

	/// <summary>The guilds that invited the player (guild/invited_guild_list).</summary>
	public class GuildInvitedListTask : BaseTask
	{
		public System.Collections.Generic.List<GuildDetailInfo> GuildList { get; private set; } = new System.Collections.Generic.List<GuildDetailInfo>();

		public GuildInvitedListTask()
		{
			type = ApiType.Type.GuildInvitedList;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != eERRCODE_SUCCESS || !IsResponseDataExist(ResponseData))
			{
				return ret;
			}
			LitJson.JsonData list = ResponseData[data_str]["guild_list"];
			for (int i = 0; i < list.Count; i++)
			{
				GuildList.Add(new GuildDetailInfo(list[i]));
			}
			return ret;
		}
	}
}

namespace Wizard
{
	/// <summary>The emblems a guild may take.</summary>
	public class GuildEmblemListTask : BaseTask
	{
		public System.Collections.Generic.List<long> GuildEmblemIdList { get; private set; } = new System.Collections.Generic.List<long>();

		public GuildEmblemListTask()
		{
			type = ApiType.Type.GuildEmblemList;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != eERRCODE_SUCCESS)
			{
				return ret;
			}
			JsonData list = ResponseData[data_str]["emblem_id_list"];
			for (int i = 0; list != null && list.IsArray && i < list.Count; i++)
			{
				GuildEmblemIdList.Add(list[i].ToLong());
			}
			return ret;
		}
	}

	/// <summary>The leader gives the guild another emblem; the guild comes back as it is now.</summary>
	public class GuildEmblemUpdateTask : BaseTask
	{
		public class GuildEmblemParam : BaseParam
		{
			public long emblem_id;
		}

		public GuildDetailInfo DetailInfo { get; private set; }

		public GuildEmblemUpdateTask()
		{
			type = ApiType.Type.GuildEmblemUpdate;
		}

		public void SetParameter(long emblemId)
		{
			Params = new GuildEmblemParam { emblem_id = emblemId };
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != eERRCODE_SUCCESS)
			{
				return ret;
			}
			DetailInfo = new GuildDetailInfo(ResponseData[data_str]["guild"]);
			return ret;
		}
	}

	/// <summary>The leader rewrites the guild's description.</summary>
	public class GuildUpdateDescriptionTask : BaseTask
	{
		public class GuildDescriptionParam : BaseParam
		{
			public string description;
		}

		public GuildUpdateDescriptionTask()
		{
			type = ApiType.Type.GuildUpdateDescription;
		}

		public void SetParameter(string description)
		{
			Params = new GuildDescriptionParam { description = description };
		}
	}
}

using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	public partial class GuildInfo
	{
		public eGUILD_STATUS GuildStatus { get; private set; }
		public GuildMemberInfo.RoleType OwnRole { get; private set; }
		public GuildDetailInfo DetailInfo { get; private set; }
		public GuildCommon Common { get; private set; }
		//! The chat stamps the guild's members may use.
		public List<int> StampList { get; private set; } = new List<int>();

		//! guild/info's data; null: no guild known yet.
		public GuildInfo(JsonData data)
		{
			if (data == null)
			{
				return;
			}
			GuildStatus = (eGUILD_STATUS)data.GetValueOrDefault("guild_status", 0);
			OwnRole = (GuildMemberInfo.RoleType)data.GetValueOrDefault("role", (int)GuildMemberInfo.RoleType.MEMBER);
			if (data.ContainsKey("guild"))
			{
				DetailInfo = new GuildDetailInfo(data["guild"]);
			}
			if (data.ContainsKey("common"))
			{
				Common = new GuildCommon(data["common"]);
			}
			if (data.ContainsKey("stamp_list") && data["stamp_list"].IsArray)
			{
				for (int i = 0; i < data["stamp_list"].Count; i++)
				{
					StampList.Add(data["stamp_list"][i].ToInt());
				}
			}
		}

		public void SetGuildDetailInfo(GuildDetailInfo detailInfo)
		{
			DetailInfo = detailInfo;
		}
	}

	/// <summary>A member's place in a guild.</summary>
	public class GuildMemberInfo
	{
		public enum RoleType
		{
			MEMBER = 1,
			SUB_LEADER,
			LEADER,
		}
	}

	/// <summary>The player's guild: status, role, the guild itself and the common rules.</summary>
	public class GuildInfoTask : BaseTask
	{
		public GuildInfo GuildInfo { get; private set; }

		public GuildInfoTask()
		{
			type = ApiType.Type.GuildInfo;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != eERRCODE_SUCCESS)
			{
				return ret;
			}
			GuildInfo = new GuildInfo(ResponseData[data_str]);
			return ret;
		}
	}

	/// <summary>Takes back an invitation the guild sent (by its invite id).</summary>
	public class GuildCancelInviteTask : BaseTask
	{
		public class GuildCancelInviteParam : BaseParam
		{
			public int invite_id;
		}

		public GuildCancelInviteTask()
		{
			type = ApiType.Type.GuildCancelInvite;
		}

		public void SetParameter(int inviteId)
		{
			Params = new GuildCancelInviteParam { invite_id = inviteId };
		}
	}
}

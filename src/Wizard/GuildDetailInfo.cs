using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// One guild as the server describes it (guild/info, the search list, an invitation): its id,
	/// name, emblem, member count, description, what it plays and how one joins it.
	/// </summary>
	public class GuildDetailInfo
	{
		//! What the guild mainly plays (the setting dialog's drum roll counts from 1).
		public enum ActivityType
		{
			ALL = 1,
			RANK_MATCH,
			FREE_MATCH,
			ROOM_MATCH,
		}

		//! How a player joins the guild.
		public enum JoinConditionType
		{
			FREE = 1,
			APPROVAL,
		}

		public long GuildId { get; private set; }
		public string GuildName { get; private set; }
		public int GuildEmblemId { get; private set; }
		public int MemberNum { get; private set; }
		public string Description { get; private set; }
		public ActivityType Activity { get; private set; }
		public JoinConditionType JoinCondition { get; private set; }

		public GuildDetailInfo(JsonData data)
		{
			GuildId = data.GetValueOrDefault("guild_id", 0L);
			GuildName = data.GetValueOrDefault("guild_name", "");
			GuildEmblemId = data.GetValueOrDefault("emblem_id", 0);
			MemberNum = data.GetValueOrDefault("member_num", 0);
			Description = data.GetValueOrDefault("description", "");
			Activity = (ActivityType)data.GetValueOrDefault("activity_type", (int)ActivityType.ALL);
			JoinCondition = (JoinConditionType)data.GetValueOrDefault("join_condition", (int)JoinConditionType.FREE);
		}

		public string GetActivityText()
		{
			return GetActivityText(Activity);
		}

		public string GetJoinConditionText()
		{
			return GetJoinConditionText(JoinCondition);
		}

		public static string GetActivityText(ActivityType type)
		{
			return Data.SystemText.Get("Guild_Activity_" + type);
		}

		public static string GetJoinConditionText(JoinConditionType type)
		{
			return Data.SystemText.Get("Guild_JoinCondition_" + type);
		}

		//! Every activity's text, in the order of the values.
		public static List<string> GetActivityTextList()
		{
			return Enum.GetValues(typeof(ActivityType)).Cast<ActivityType>().Select(GetActivityText).ToList();
		}

		public static List<string> GetJoinConditionTextList()
		{
			return Enum.GetValues(typeof(JoinConditionType)).Cast<JoinConditionType>().Select(GetJoinConditionText).ToList();
		}
	}
}

using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// The player's missions as mission/info and the mission APIs answer them, and how their
	/// rewards are received.
	/// </summary>
	public class MissionInfoDetail
	{
		/// <summary>
		/// Sent as its number (mission_receive_type).
		/// </summary>
		public enum eMissionReceiveType
		{
			Manual = 0,
			Auto = 1,
		}

		public eMissionReceiveType mission_receive_type;
		public List<UserMission> user_mission_list = new List<UserMission>();
		public List<UserAchievement> user_achievement_list = new List<UserAchievement>();

		public MissionInfoDetail()
		{
		}

		public MissionInfoDetail(JsonData data)
		{
			mission_receive_type = (eMissionReceiveType)data.GetValueOrDefault("mission_receive_type", 0);
			JsonData list;
			if (data.TryGetValue("user_mission_list", out list) && list.IsArray)
			{
				for (int i = 0; i < list.Count; i++)
				{
					user_mission_list.Add(new UserMission(list[i]));
				}
			}
			if (data.TryGetValue("user_achievement_list", out list) && list.IsArray)
			{
				for (int i = 0; i < list.Count; i++)
				{
					user_achievement_list.Add(new UserAchievement(list[i]));
				}
			}
		}
	}
}

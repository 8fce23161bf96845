using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// What an answer's achieved_info reports: missions and achievements just reached and the
	/// rewards they gave.
	/// </summary>
	public partial class AchievedInfo
	{
		public List<UserMission> _missions = new List<UserMission>();
		public List<UserAchievement> _achievements = new List<UserAchievement>();
		public List<ReceivedReward> _rewards = new List<ReceivedReward>();

		public AchievedInfo()
		{
		}

		public AchievedInfo(JsonData data)
		{
			Read(data);
		}

		/// <summary>
		/// Adds the lists of achieved_info {achieved_mission_list, achieved_achievement_list,
		/// reward_list}; a missing or empty object adds nothing.
		/// </summary>
		public void Read(JsonData data)
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			JsonData list;
			if (data.TryGetValue("achieved_mission_list", out list) && list.IsArray)
			{
				for (int i = 0; i < list.Count; i++)
				{
					_missions.Add(new UserMission(list[i]));
				}
			}
			if (data.TryGetValue("achieved_achievement_list", out list) && list.IsArray)
			{
				for (int i = 0; i < list.Count; i++)
				{
					_achievements.Add(new UserAchievement(list[i]));
				}
			}
			if (data.TryGetValue("reward_list", out list) && list.IsArray)
			{
				for (int i = 0; i < list.Count; i++)
				{
					_rewards.Add(new ReceivedReward(list[i]));
				}
			}
			ReadLottery(data);
		}

		/// <summary>
		/// The lottery part is read where LotteryApplyData is defined (AchievedInfo.Lottery.cs).
		/// </summary>
		partial void ReadLottery(JsonData data);
	}
}

using LitJson;

namespace Wizard
{
	/// <summary>
	/// A mission of the player with the message that announces it: the achievement (type and
	/// level) it receives its reward by, whether it is achieved and received, and its reward.
	/// </summary>
	public class UserMission
	{
		public int mission_id;
		public string achieved_message;
		public int achievement_type;
		public int level;
		public bool is_achieved;
		public bool is_received;
		public UserGoods.Type reward_type;
		public long reward_detail_id;
		public int reward_number;

		public UserMission(JsonData data)
		{
			mission_id = data.GetValueOrDefault("mission_id", 0);
			achieved_message = data.GetValueOrDefault("achieved_message", "");
			achievement_type = data.GetValueOrDefault("achievement_type", 0);
			level = data.GetValueOrDefault("level", 0);
			is_achieved = data.GetValueOrDefault("is_achieved", false);
			is_received = data.GetValueOrDefault("is_received", false);
			reward_type = (UserGoods.Type)data.GetValueOrDefault("reward_type", 0);
			reward_detail_id = data.GetValueOrDefault("reward_detail_id", 0L);
			reward_number = data.GetValueOrDefault("reward_number", 0);
		}
	}
}

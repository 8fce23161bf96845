using LitJson;

namespace Wizard
{
	/// <summary>
	/// An achievement the player just reached, with the message that announces it.
	/// </summary>
	public class UserAchievement
	{
		public int achievement_id;
		public string achieved_message;

		public UserAchievement(JsonData data)
		{
			achievement_id = data.GetValueOrDefault("achievement_id", 0);
			achieved_message = data.GetValueOrDefault("achieved_message", "");
		}
	}
}

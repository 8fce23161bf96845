using LitJson;

namespace Wizard
{
	/// <summary>
	/// A mission the player just achieved, with the message that announces it.
	/// </summary>
	public class UserMission
	{
		public int mission_id;
		public string achieved_message;

		public UserMission(JsonData data)
		{
			mission_id = data.GetValueOrDefault("mission_id", 0);
			achieved_message = data.GetValueOrDefault("achieved_message", "");
		}
	}
}

using LitJson;

namespace Wizard
{
	/// <summary>
	/// One present in the player's present box (present_list / present_history_list of mail/top):
	/// what it gives, why, and until when it can be received.
	/// </summary>
	public class MailData
	{

		public long present_id;
		public int reward_type;
		public long reward_id;
		public int reward_count;
		public string message = "";
		public int limit_type;
		public string reward_limit_time = "";
		public string create_time = "";
		public string receive_time = "";

		public MailData(JsonData data)
		{
			present_id = data.GetValueOrDefault("present_id", 0L);
			reward_type = data.GetValueOrDefault("reward_type", 0);
			reward_id = data.GetValueOrDefault("reward_id", 0L);
			reward_count = data.GetValueOrDefault("reward_count", 0);
			message = data.GetValueOrDefault("message", "");
			limit_type = data.GetValueOrDefault("limit_type", 0);
			reward_limit_time = data.GetValueOrDefault("reward_limit_time", "");
			create_time = data.GetValueOrDefault("create_time", "");
			receive_time = data.GetValueOrDefault("receive_time", "");
		}
	}
}

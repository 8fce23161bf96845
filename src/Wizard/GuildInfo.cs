namespace Wizard
{
	/// <summary>
	/// The player's guild as guild/info tells it: where the player stands with a guild and the
	/// rules common to every guild.
	/// </summary>
	public partial class GuildInfo
	{
		//! Where the player stands: in no guild, in one, or waiting for its approval.
		public enum eGUILD_STATUS
		{
			NOT_JOINED = 0,
			JOINING = 1,
			JOIN_REQUESTING = 2,
		}

		//! The rules common to every guild.
		public class GuildCommon
		{
			public int MaxMemberNum { get; private set; }

			public GuildCommon(LitJson.JsonData data)
			{
				MaxMemberNum = data.GetValueOrDefault("max_member_num", 0);
			}
		}
	}
}

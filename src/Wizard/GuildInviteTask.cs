namespace Wizard
{
	/// <summary>
	/// Invites a player (by viewer id) into the player's guild.
	/// </summary>
	public class GuildInviteTask : BaseTask
	{
		public class GuildInviteParam : BaseParam
		{
			public int target_viewer_id;
		}

		public GuildInviteTask()
		{
			type = ApiType.Type.GuildInvite;
		}

		public void SetParameter(int viewerId)
		{
			Params = new GuildInviteParam { target_viewer_id = viewerId };
		}
	}
}

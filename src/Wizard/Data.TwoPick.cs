namespace Wizard
{
	/// <summary>
	/// The two-pick run as the last arena_two_pick answer left it: replaced by the top, entry and
	/// recovery tasks, refilled by the class and card picks.
	/// </summary>
	public partial class Data
	{
		public static Scripts.Network.Data.TaskData.Arena.TwoPickInfo TwoPickInfo = new Scripts.Network.Data.TaskData.Arena.TwoPickInfo();
	}
}

namespace Wizard
{
	/// <summary>
	/// The arena modes as the last home (or recovery) answer described them.
	/// </summary>
	public partial class Data
	{
		public static ArenaData ArenaData = new ArenaData();
	}
}

namespace Wizard
{
	/// <summary>
	/// Data's holder of the practice mode's state (PracticeInfoTask replaces it on success).
	/// </summary>
	public partial class Data
	{
		public static PracticeDataMgr PracticeDataMgr;
	}
}

namespace Wizard
{
	/// <summary>
	/// Numbers the APIs share: the success status, and the states a bingo square and a bingo
	/// mission are sent in.
	/// </summary>
	public static class GlobalDefine
	{
		public enum ApiStatusType
		{
			ApiStatusSuccess = 1,
		}

		public enum BingoSquareState
		{
			Close = 0,
			Open = 1,
		}

		public enum BingoMissionState
		{
			NotCleared = 0,
			Cleared = 1,
		}
	}
}

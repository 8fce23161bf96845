namespace Wizard
{
	/// <summary>
	/// Enums of the tutorial flow shared by the title screens and the tutorial battles.
	/// </summary>
	public static class TutorialEnum
	{
		/// <summary>
		/// Tutorial steps reported to the server as they are completed; the value is the step
		/// number sent.
		/// </summary>
		public enum ReportType
		{
			// ステップ 1 ユーザー名登録
			REGIST_USER_NAME = 1,
		}
	}
}

namespace Wizard.ErrorDialog
{
	/// <summary>
	/// Result codes that the client itself raises as error dialogs (keys of the error dialog table).
	/// </summary>
	public static class ErrorCode
	{
		// 運営への通報: 送信失敗
		public const int _1251 = 1251;
		// 運営への通報: 既に通報済み
		public const int _1252 = 1252;
		// 運営への通報: 通報回数の上限
		public const int _1253 = 1253;
	}
}

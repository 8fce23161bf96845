namespace Wizard
{
	/// <summary>
	/// Data's holder of the deck read from a share code (GetDeckDataFromCodeTask's answer).
	/// </summary>
	public partial class Data
	{
		public static DeckBuilder.GetDeckDataFromCode DeckDataFromDeckCode;
	}
}

using Wizard;

public partial class MyPageMenu
{
	/// <summary>The pages of the home (ChangeMenu's index), in the footer's order.</summary>
	public enum MENU
	{
		BATTLE = (int)Footer.Category.Battle,
		COMPETITION = (int)Footer.Category.Arena,
		DECK = (int)Footer.Category.Deck,
	}

	/// <summary>The page a screen returns to (ChangeViewSceneParam.MyPageMenuIndex).</summary>
	public enum Menu
	{
		SHOP_CARD_PACK = (int)Footer.Category.Shop,
	}

	/// <summary>The page index of the competition (arena) page.</summary>
	public enum MenuIndex
	{
		COMPETITION = (int)Footer.Category.Arena,
	}

	/// <summary>The page that holds the practice selection (the solo play page).</summary>
	public enum MenuType
	{
		PRACTICE_SELECT = (int)Footer.Category.Story,
	}
}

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

	/// <summary>The pages a watched battle returns to: room matches on the battle page, conventions on the arena page.</summary>
	public enum Tabs
	{
		ROOMMATCH = (int)Footer.Category.Battle,
		CONVENTION = (int)Footer.Category.Arena,
	}

	/// <summary>The page that holds the practice selection (the solo play page).</summary>
	public enum MenuType
	{
		PRACTICE_SELECT = (int)Footer.Category.Story,
	}
}

public partial class MyPageMenu
{
	/// <summary>
	/// Leaving the home: the asset manager's count of loads in progress starts again from zero for
	/// the next screen (the home's own loads were released with its resources).
	/// </summary>
	private void resetAssetBaundleSetting()
	{
		Cute.Toolbox.AssetManager.ResetLoadCount();
	}
}

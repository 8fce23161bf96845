public partial class MyPageItem
{
	/// <summary>The page shows these two card panels, in this order.</summary>
	public void SetCardPanelList(MyPageCardPanel first, MyPageCardPanel second)
	{
		SetCardPanelList(new MyPageCardPanel[] { first, second });
	}

	/// <summary>The page shows these three card panels, in this order.</summary>
	public void SetCardPanelList(MyPageCardPanel first, MyPageCardPanel second, MyPageCardPanel third)
	{
		SetCardPanelList(new MyPageCardPanel[] { first, second, third });
	}
}

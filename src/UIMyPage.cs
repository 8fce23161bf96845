/// <summary>
/// The my-page screen's pages by what they show, as the menu indexes a scene change returns to
/// (UIManager.ChangeViewSceneParam.MyPageMenuIndex).
/// </summary>
public static class UIMyPage
{
	public enum State
	{
		/// <summary>The battle page, where the latest battles (rank match and ranking) are.</summary>
		LATEST_BATTLE = (int)Wizard.Footer.Category.Battle,
	}
}

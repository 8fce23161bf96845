/// <summary>
/// Screen-wide indices as screens name them: the home page (MyPageMenu) pages by their footer tab.
/// </summary>
public static class UIDefine
{
	public enum MyMenuIndex
	{
		CHALLENGE = (int)Wizard.Footer.Category.Arena,
	}
}

public partial class MyPageMenu
{
	/// <summary>The home page a watcher returns to after a watched battle (ChangeMenu's index).</summary>
	public enum Tabs
	{
		ROOMMATCH = (int)Wizard.Footer.Category.Battle,
		CONVENTION = (int)Wizard.Footer.Category.Arena,
	}
}

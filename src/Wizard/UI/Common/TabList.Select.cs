namespace Wizard.UI.Common
{
	public partial class TabList
	{
		/// <summary>Selects the tab unless it is already the selected one.</summary>
		public void SelectTabByIndex(int index)
		{
			SelectTabByIndex(index, false);
		}
	}
}

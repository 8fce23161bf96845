/*
 * Registers this manager with ToolboxGame in Awake and clears it in OnDestroy.
 */
using Wizard;

public partial class UIManager
{
	partial void RegisterToolboxGame()
	{
		ToolboxGame.UIManager = this;
	}

	partial void UnregisterToolboxGame()
	{
		ToolboxGame.ClearUIManager();
	}
}

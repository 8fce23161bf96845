/*
 * Holds one DialogManager and one ApplicationFinishManager, each created by its property on first
 * use, so every caller shares the same instance. IsQuitDialog asks the quit manager through that
 * property.
 */
using Wizard;

/// <summary>
/// The card-detail dialogs (DialogManager) and the quit confirmation (ApplicationFinishManager).
/// </summary>
public partial class UIManager
{
	private DialogManager _dialogManager;
	private ApplicationFinishManager _applicationFinishManager;

	public DialogManager DialogManager
	{
		get
		{
			if (_dialogManager == null)
			{
				_dialogManager = new DialogManager();
			}
			return _dialogManager;
		}
	}

	public ApplicationFinishManager ApplicationFinishManager
	{
		get
		{
			if (_applicationFinishManager == null)
			{
				_applicationFinishManager = new ApplicationFinishManager();
			}
			return _applicationFinishManager;
		}
	}

	public bool IsQuitDialog()
	{
		return ApplicationFinishManager.IsQuitDialog();
	}
}

using Wizard;

/// <summary>
/// The music of the screens (BGMManager): a screen change registers the next screen's tracks and
/// the stop of the current ones, which hold the change lock while they load and fade out; once
/// the lock is let go (looked at each frame) the next screen's music starts.
/// </summary>
public partial class UIManager
{
	//! The last change's music waits for the change lock to go.
	private bool _isBgmWaitingUnLock;

	//! Taken after the switch, so the change's own tracks never hold it back.
	private void RegistBgm(ViewScene before, ViewScene scene, ChangeViewSceneParam param)
	{
		// Without the game's managers (a screen made on its own) there is no music to change. The
		// title chooses its own (its title id's track, TitleUI.PlayChangeableTitleBGM), and the
		// screens it hands over to start theirs (the home's first set-up, a recovered battle's
		// field, the login bonus), so a change to or from the title registers none.
		if (GameMgr.GetIns() == null || scene == ViewScene.Title || before == ViewScene.Title)
		{
			return;
		}
		BGMManager.Instance.OnChangeSceneStart();
		BGMManager.Instance.RegistBgmByScene(before, scene, param);
		_isBgmWaitingUnLock = true;
	}

	private void PlayBgmOnUnLock()
	{
		if (_isBgmWaitingUnLock && !IsLocked())
		{
			_isBgmWaitingUnLock = false;
			BGMManager.Instance.OnUnLockUIManager();
		}
	}
}

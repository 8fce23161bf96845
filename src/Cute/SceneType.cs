namespace Cute
{
	//! シーン種別. SceneManager.ChangeScene parses these names.
	public enum SceneType
	{
		None = 0,
		Boot,
		Splash,
		Title,
		Game,
	}
}

/// <summary>
/// ストーリーのバトルのリザルト: シナリオ (バトルの後の話) へ進む
/// </summary>
public partial class StoryNextSceneSelector : NextSceneSelectorBase
{
	public StoryNextSceneSelector(BattleResultUIController controller) : base(controller)
	{
	}

	protected override UIManager.ViewScene HomeScene
	{
		get { return UIManager.ViewScene.Scenario2; }
	}
}

/// <summary>
/// チュートリアルのバトルのリザルト: チュートリアルの章の選択へ戻る
/// </summary>
public class TutorialNextSceneSelector : NextSceneSelectorBase
{
	public TutorialNextSceneSelector(BattleResultUIController controller) : base(controller)
	{
	}

	/// <summary>
	/// Replaces the base selector's home scene with the area select scene for tutorial battle
	/// results.
	/// </summary>
	protected override UIManager.ViewScene HomeScene
	{
		get { return UIManager.ViewScene.AreaSelect; }
	}
}

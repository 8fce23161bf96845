/// <summary>
/// パズルのリザルト: パズルの一覧へ戻る
/// </summary>
public class PracticePuzzleNextSceneSelector : NextSceneSelectorBase
{
	public PracticePuzzleNextSceneSelector(BattleResultUIController controller) : base(controller)
	{
	}

	protected override UIManager.ViewScene HomeScene
	{
		// After a puzzle battle's result, home is the practice puzzle list rather than MyPage.
		get { return UIManager.ViewScene.PracticePuzzle; }
	}
}

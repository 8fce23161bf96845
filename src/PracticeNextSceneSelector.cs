/// <summary>
/// 練習バトルのリザルト: 練習を選んだホーム (ソロプレイ) へ戻る
/// </summary>
public class PracticeNextSceneSelector : NextSceneSelectorBase
{
	public PracticeNextSceneSelector(BattleResultUIController controller) : base(controller)
	{
	}

	protected override UIManager.ViewScene HomeScene
	{
		get { return UIManager.ViewScene.MyPage; }
	}
}

/// <summary>
/// フリーマッチ・ランクマッチのリザルト: ホームへ戻るか、対戦の画面へ戻って続けて戦う
/// </summary>
public class NetworkMatchNextSceneSelector : NextSceneSelectorBase
{
	/// <summary>
	/// Only hands the result controller to the base class; the two overrides below pick which
	/// scenes the result screen's choices lead to.
	/// </summary>
	public NetworkMatchNextSceneSelector(BattleResultUIController controller) : base(controller)
	{
	}

	/// <summary>
	/// Choosing home leads to MyPage.
	/// </summary>
	protected override UIManager.ViewScene HomeScene
	{
		get { return UIManager.ViewScene.MyPage; }
	}

	/// <summary>
	/// Continuing leads back to the RankMatch view after either kind of match.
	/// </summary>
	protected override UIManager.ViewScene RetryScene
	{
		get { return UIManager.ViewScene.RankMatch; }
	}
}

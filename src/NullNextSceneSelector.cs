/// <summary>
/// 次の画面のボタンを出さないリザルト (リプレイ、ルームマッチ、負けたパズル)
/// 画面の移り先はリザルトの演出側 (ルームへ戻るなど) が決める。
/// </summary>
public class NullNextSceneSelector : NextSceneSelectorBase
{
	public NullNextSceneSelector(BattleResultUIController controller) : base(controller)
	{
	}

	protected override UIManager.ViewScene HomeScene
	{
		get { return UIManager.ViewScene.None; }
	}
}

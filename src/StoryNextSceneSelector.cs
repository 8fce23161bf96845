/*
 * Sets the scenes that follow a story battle's result screen from _isWin. A win leads to the
 * chapter's second half when it exists, otherwise to the chapter selection view. A loss leads back
 * to chapter selection, and its retry goes through MoveTo, which starts a chain of processings
 * instead of changing scene.
 */
using BattleResult = Wizard.Story.ChapterSelection.SelectionProcessing.BattleResult;

/// <summary>
/// ストーリーのバトルのリザルト: 勝てば章の後半 (バトルの後の話) へ進み、後半のない章はチャプター選択へ (章クリア)、負ければチャプター選択へ戻る
/// 負けたときのリトライはデッキを選び直して同じチャプターのバトルをやり直す (SelectionProcessing.BattleResult)
/// </summary>
public partial class StoryNextSceneSelector : NextSceneSelectorBase
{
	public StoryNextSceneSelector(BattleResultUIController controller) : base(controller)
	{
	}

	protected override UIManager.ViewScene HomeScene
	{
		// 負けたときはチャプター選択へ (Scenario2 の SceneChanger: 失敗は常にチャプター選択へ戻る)
		// 勝てば後半のある章は後半へ、ない章はクリア (リザルトの報告済み) としてチャプター選択へ
		get { return _isWin && Wizard.Data.SelectedStoryInfo.ExistsSecondHalfStory ? UIManager.ViewScene.Scenario2 : Wizard.Data.SelectedStoryInfo.ChapterSelectionView; }
	}

	protected override UIManager.ViewScene RetryScene
	{
		// A win has no retry scene (None). A loss retries with Battle, which MoveTo handles in its
		// own way.
		get { return _isWin ? UIManager.ViewScene.None : UIManager.ViewScene.Battle; }
	}

	protected override void MoveTo(UIManager.ViewScene scene)
	{
		if (scene != UIManager.ViewScene.Battle)
		{
			// SetPart runs before base.MoveTo changes the scene, so the selected story info
			// already points at the second half.
			if (scene == UIManager.ViewScene.Scenario2)
			{
				// 章の後半を読む (SceneChanger がスキップしたバトルの後半へ進むのと同じ)
				Wizard.Data.SelectedStoryInfo.SetPart(Wizard.ScenarioPart.SecondHalf);
			}
			base.MoveTo(scene);
			return;
		}
		// Battle is never passed to base.MoveTo. The processing chain takes the player from deck
		// selection into the battle.
		StartBattleResultProcessings(_controller);
	}

	/// <summary>デッキ選択から BattleStarter (バトル画面へ) までをつないで始める</summary>
	private static void StartBattleResultProcessings(UnityEngine.MonoBehaviour coroutineObject)
	{
		BattleResult.IProcessing[] processings =
		{
			new BattleResult.DeckSelectionDialogDisplay(),
			new BattleResult.ChapterCharaDecider(),
			new BattleResult.DownloadInfoGetter(),
			new BattleResult.DeckSelectionConfirmDialogDisplay(),
			new BattleResult.Download(),
			new BattleResult.BattleStarter()
		};
		// Links each step to the next, so only the first is executed here: six steps give five
		// links, and BattleStarter is last with none.
		for (int i = 0; i < processings.Length - 1; i++)
		{
			processings[i].NextProcessing = processings[i + 1];
		}
		DataMgr data = GameMgr.GetIns().GetDataMgr();
		// Starts the chain with the story info selected now and DataMgr's last deck format and
		// attribute type. The last two arguments are null.
		processings[0].Execute(new BattleResult.Parameter(coroutineObject, Wizard.Data.SelectedStoryInfo, data.GetSelectDeckFormat(), data.LastSelectDeckAttributeType, null, null));
	}
}

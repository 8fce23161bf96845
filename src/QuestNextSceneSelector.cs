/// <summary>
/// クエストのリザルト: ボスラッシュはそのロビーへ、それ以外はクエストの一覧へ戻る
/// </summary>
public class QuestNextSceneSelector : NextSceneSelectorBase
{
	public QuestNextSceneSelector(BattleResultUIController controller) : base(controller)
	{
	}

	protected override UIManager.ViewScene HomeScene
	{
		get
		{
			// Boss rush quests go back to the boss rush lobby; every other battle type that
			// reaches this selector goes back to the quest selection page.
			return GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.BossRushQuest
				? UIManager.ViewScene.BossRushLobby
				: UIManager.ViewScene.QuestSelectionPage;
		}
	}

	/// <summary>
	/// クエストのリザルト: そのクエストのミッション (Data.QuestMissionInfo) の一覧。
	/// ボスラッシュと隠しボスはバトル中のメニュー (BattleMenuMgr) と同じくクエストのミッションを持たず、通常のミッション (mission/info) の一覧
	/// </summary>
	protected override void OpenMission()
	{
		// Only a plain quest battle has quest missions, so boss rush, hidden boss and any other
		// type fall back to the base class's mission list.
		if (GameMgr.GetIns().GetDataMgr().m_BattleType != DataMgr.BattleType.Quest)
		{
			base.OpenMission();
			return;
		}
		_controller.QuestBattleResultObject.CreateQuestList();
	}
}

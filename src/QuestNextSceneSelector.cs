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
			return GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.BossRushQuest
				? UIManager.ViewScene.BossRushLobby
				: UIManager.ViewScene.QuestSelectionPage;
		}
	}

	/// <summary>クエストのリザルト: そのクエストのミッション (Data.QuestMissionInfo) の一覧</summary>
	protected override void OpenMission()
	{
		_controller.QuestBattleResultObject.CreateQuestList();
	}
}

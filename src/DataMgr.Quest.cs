using LitJson;
using Wizard;

/// <summary>
/// DataMgr's data of quest and boss rush battles: the boss rush battle being played, which
/// quest page opens first, and the values the server's missions need from the battle.
/// </summary>
public partial class DataMgr
{
	//! The boss rush battle being played (boss, skills, wins so far); null outside boss rush.
	public BossRushBattleData BossRushBattleData { get; private set; }

	//! What the quest selection opens on the next time it is entered.
	public QuestSelectionPage.FirstSelectType QuestFirstSelectType = QuestSelectionPage.FirstSelectType.NONE;

	//! The mission values of the battle being played, from the start response.
	public BattleManagerBase.MissionNecessaryInformation MissionNecessaryInformation { get; private set; } = new BattleManagerBase.MissionNecessaryInformation();

	public void SetBossRushBattleData(BossRushBattleData data)
	{
		BossRushBattleData = data;
	}

	public void SetMissionNecessaryInformation(JsonData missionParameter)
	{
		MissionNecessaryInformation = new BattleManagerBase.MissionNecessaryInformation(missionParameter);
	}
}

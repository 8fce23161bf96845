using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The boss-rush battle being played: the boss's stage, character, title, emblem, music and
	/// field, the special skills of both sides, and how far the run has come (bosses beaten, bosses
	/// in the run).
	/// </summary>
	public class BossRushBattleData
	{
		public int QuestStageId { get; private set; }
		public int CharaId { get; private set; }
		public int DegreeId { get; private set; }
		public int EmblemId { get; private set; }
		public int BgmId { get; private set; }
		public int Battle3dFieldID { get; private set; }
		public List<BossRushSpecialSkill> PlayerSkillList { get; private set; }
		public BossRushSpecialSkill EnemySkill { get; private set; }
		public int CurrentWinCount { get; private set; }
		public int MaxBattleCount { get; private set; }

		public BossRushBattleData(BossRushLobbyBossData boss, List<BossRushSpecialSkill> playerSkillList, BossRushSpecialSkill enemySkill, BossRushLobbyData lobbyData)
		{
			QuestStageId = boss.QuestStageId;
			CharaId = boss.CharacterId;
			DegreeId = boss.DegreeId;
			EmblemId = boss.EmblemId;
			BgmId = boss.BgmId;
			Battle3dFieldID = boss.FieldId;
			PlayerSkillList = playerSkillList ?? new List<BossRushSpecialSkill>();
			EnemySkill = enemySkill;
			CurrentWinCount = lobbyData.WinCount;
			MaxBattleCount = lobbyData.BossDataList.Count;
		}

		/// <summary>The hidden boss: a run of its own single battle.</summary>
		public BossRushBattleData(QuestBossData boss, List<BossRushSpecialSkill> playerSkillList, BossRushSpecialSkill enemySkill)
		{
			QuestStageId = boss.QuestStageId;
			CharaId = boss.CharacterId;
			DegreeId = boss.DegreeId;
			EmblemId = boss.EmblemId;
			BgmId = boss.BgmId;
			Battle3dFieldID = boss.FieldId;
			PlayerSkillList = playerSkillList ?? new List<BossRushSpecialSkill>();
			EnemySkill = enemySkill;
			CurrentWinCount = 0;
			MaxBattleCount = 1;
		}
	}
}

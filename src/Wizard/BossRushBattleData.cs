using System.Collections.Generic;
using System.Linq;
using LitJson;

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

		/// <summary>A resumed battle's, as its recovery file's setup recorded it (the boss is the enemy's character).</summary>
		public BossRushBattleData(JsonData setup, int charaId)
		{
			QuestStageId = setup.GetValueOrDefault("quest_stage_id", 0);
			CharaId = charaId;
			DegreeId = setup.GetValueOrDefault("quest_enemy_degree_id", 0);
			EmblemId = setup.GetValueOrDefault("quest_enemy_emblem_id", 0);
			PlayerSkillList = setup["quest_player_skill_list"].Cast<JsonData>().Select(Skill).ToList();
			EnemySkill = Skill(setup["quest_enemy_skill"]);
			CurrentWinCount = setup.GetValueOrDefault("quest_current_win_count", 0);
			MaxBattleCount = setup.GetValueOrDefault("quest_max_battle_count", 1);
		}

		private static BossRushSpecialSkill Skill(JsonData skill)
		{
			return new BossRushSpecialSkill(skill.GetValueOrDefault("original_card_id", 0), skill.GetValueOrDefault("name", string.Empty),
				skill.GetValueOrDefault("skill_text", string.Empty), skill.GetValueOrDefault("skill_desc_text", string.Empty), skill.GetValueOrDefault("is_foil", false));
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

using LitJson;
using Wizard.Battle.Card;

namespace Wizard
{
	/// <summary>
	/// A boss of the boss rush: who it is (character, class, name), its leader life, the skill
	/// it fights with and its text, the AI that plays it, and how the player stands against it.
	/// </summary>
	public class BossRushLobbyBossData
	{
		public enum BattleStatus
		{
			NO_BATTLE = 0,
			CURRENT_BATTLE = 1,
			WIN = 2,
			LOSE = 3,
		}

		public int CharacterId { get; private set; }
		public CardBasePrm.ClanType Class { get; private set; }
		public string Name { get; private set; }
		public int Life { get; private set; }
		public string Skill { get; private set; }
		public string SkillDescText { get; private set; }
		public int AI { get; private set; }
		public BattleStatus Status { get; private set; }
		public int QuestStageId { get; private set; }
		public int DegreeId { get; private set; }
		public int EmblemId { get; private set; }
		public int BgmId { get; private set; }
		public int FieldId { get; private set; }

		/// <summary>
		/// From {chara_id, class_id, name, life, skill, skill_desc_text, ai_id, status} and the
		/// boss's stage, title, emblem, music and field (quest_stage_id, degree_id, emblem_id,
		/// bgm_id, field_id; 0 when absent).
		/// </summary>
		public BossRushLobbyBossData(JsonData data)
		{
			CharacterId = data.GetValueOrDefault("chara_id", 0);
			Class = (CardBasePrm.ClanType)data.GetValueOrDefault("class_id", 0);
			Name = data.GetValueOrDefault("name", string.Empty);
			Life = data.GetValueOrDefault("life", 0);
			Skill = data.GetValueOrDefault("skill", string.Empty);
			SkillDescText = data.GetValueOrDefault("skill_desc_text", string.Empty);
			AI = data.GetValueOrDefault("ai_id", 0);
			Status = (BattleStatus)data.GetValueOrDefault("status", 0);
			QuestStageId = data.GetValueOrDefault("quest_stage_id", 0);
			DegreeId = data.GetValueOrDefault("degree_id", 0);
			EmblemId = data.GetValueOrDefault("emblem_id", 0);
			BgmId = data.GetValueOrDefault("bgm_id", 0);
			FieldId = data.GetValueOrDefault("field_id", 0);
		}
	}
}

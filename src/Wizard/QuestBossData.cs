using LitJson;

namespace Wizard
{
	/// <summary>
	/// A quest's boss as the server sends it (the boss rush's hidden boss): who it is, its leader
	/// life, the skill it fights with and its text, the AI that plays it, and its stage, title,
	/// emblem, music and field (0 when absent).
	/// </summary>
	public class QuestBossData
	{
		public int CharacterId { get; private set; }
		public string Name { get; private set; }
		public int Life { get; private set; }
		public string Skill { get; private set; }
		public string SkillDescText { get; private set; }
		public int AI { get; private set; }
		public int QuestStageId { get; private set; }
		public int DegreeId { get; private set; }
		public int EmblemId { get; private set; }
		public int BgmId { get; private set; }
		public int FieldId { get; private set; }

		public QuestBossData(JsonData data)
		{
			CharacterId = data.GetValueOrDefault("chara_id", 0);
			Name = data.GetValueOrDefault("name", string.Empty);
			Life = data.GetValueOrDefault("life", 0);
			Skill = data.GetValueOrDefault("skill", string.Empty);
			SkillDescText = data.GetValueOrDefault("skill_desc_text", string.Empty);
			AI = data.GetValueOrDefault("ai_id", 0);
			QuestStageId = data.GetValueOrDefault("quest_stage_id", 0);
			DegreeId = data.GetValueOrDefault("degree_id", 0);
			EmblemId = data.GetValueOrDefault("emblem_id", 0);
			BgmId = data.GetValueOrDefault("bgm_id", 0);
			FieldId = data.GetValueOrDefault("field_id", 0);
		}
	}
}

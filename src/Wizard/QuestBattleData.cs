using LitJson;

namespace Wizard
{
	/// <summary>
	/// The battle a quest stage plays: the stage, the opponent's character, class and profile,
	/// and whether it is a mock (free) battle or an extra stage.
	/// </summary>
	public class QuestBattleData
	{
		public int QuestStageId { get; private set; }
		public int CharaId { get; private set; }
		public int EnemyClass { get; private set; }
		public bool IsMockBattle { get; private set; }
		public bool IsExtra { get; private set; }
		public int DegreeId { get; private set; }
		public int EmblemId { get; private set; }
		public int EnemyAiId { get; private set; }
		public int BgmId { get; private set; }
		public int Battle3dFieldID { get; private set; }
		public int ExtraDeckScheduleId { get; private set; }

		/// <summary>
		/// From {quest_stage_id, chara_id, class_id, is_mock_battle, is_extra, degree_id, emblem_id,
		/// ai_id, bgm_id, field_id, extra_deck_schedule_id}.
		/// </summary>
		public QuestBattleData(JsonData data)
		{
			QuestStageId = data.GetValueOrDefault("quest_stage_id", 0);
			CharaId = data.GetValueOrDefault("chara_id", 0);
			EnemyClass = data.GetValueOrDefault("class_id", 0);
			IsMockBattle = data.GetValueOrDefault("is_mock_battle", false);
			IsExtra = data.GetValueOrDefault("is_extra", false);
			DegreeId = data.GetValueOrDefault("degree_id", 0);
			EmblemId = data.GetValueOrDefault("emblem_id", 0);
			EnemyAiId = data.GetValueOrDefault("ai_id", 0);
			BgmId = data.GetValueOrDefault("bgm_id", 0);
			Battle3dFieldID = data.GetValueOrDefault("field_id", 0);
			ExtraDeckScheduleId = data.GetValueOrDefault("extra_deck_schedule_id", 0);
		}
	}
}

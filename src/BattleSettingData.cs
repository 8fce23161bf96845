using LitJson;

/// <summary>
/// One battle of a story chapter: the leader and deck class the player plays with and the enemy,
/// its AI, the field and the music.
/// </summary>
public class BattleSettingData
{
	public int PlayerCharaId { get; private set; }
	public int PlayerEmotionId { get; private set; }
	public int DeckClassId { get; private set; }
	public int DeckSkinId { get; private set; }
	public int EnemyCharaId { get; private set; }
	public int EnemyClassId { get; private set; }
	public int EnemyEmotionId { get; private set; }
	public int EnemyAiId { get; private set; }
	public int FieldId { get; private set; }
	public int BgmId { get; private set; }

	public BattleSettingData(JsonData data)
	{
		PlayerCharaId = data["player_chara_id"].ToInt();
		PlayerEmotionId = data.GetValueOrDefault("player_emotion_id", 0);
		DeckClassId = data["deck_class_id"].ToInt();
		DeckSkinId = data.GetValueOrDefault("deck_skin_id", PlayerCharaId);
		EnemyCharaId = data["enemy_chara_id"].ToInt();
		EnemyClassId = data["enemy_class_id"].ToInt();
		EnemyEmotionId = data.GetValueOrDefault("enemy_emotion_id", 0);
		EnemyAiId = data["enemy_ai_id"].ToInt();
		FieldId = data.GetValueOrDefault("field_id", 0);
		BgmId = data.GetValueOrDefault("bgm_id", 0);
	}
}

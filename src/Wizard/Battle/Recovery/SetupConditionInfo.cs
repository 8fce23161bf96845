using System.Collections.Generic;
using LitJson;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The "setup" object of a recovery file: who went first, the mulligan, the background, the
	/// story deck flags and both sides (BattleConditionInfo).
	/// </summary>
	public class SetupConditionInfo : BattleConditionInfo
	{
		public int RandomSeed { get; private set; }

		public bool DidPlayerGoFirst { get; private set; }

		public int BackGroundId { get; private set; }

		/// <summary>The mulligan was recorded (the battle got past it).</summary>
		public bool HasMulliganInfo { get; private set; }

		/// <summary>Indexes of the cards the player put back in the mulligan.</summary>
		public List<int> PlayerMulliganReplaceCards { get; private set; }

		public bool ScenarioDeckIsPreBuild { get; private set; }

		public bool ScenarioDeckIsTrial { get; private set; }

		/// <summary>Where a story battle was entered from (null: not a story battle).</summary>
		public Wizard.Story.StoryRecoveryData StoryRecoveryData { get; private set; }

		/// <summary>The special battle's setting as RecordSpecialBattleSetting wrote it (null: none written).</summary>
		public DataMgr.SpecialBattleSetting SpecialBattleSetting { get; private set; }

		/// <summary>A boss rush battle's boss and special skills as recorded (null: not a boss rush battle).</summary>
		public Wizard.BossRushBattleData BossRushBattleData { get; private set; }

		public SetupConditionInfo(JsonData jsonData, bool useDefaultInPlayCardValue = true)
			: base(jsonData, useDefaultInPlayCardValue)
		{
			RandomSeed = jsonData.GetValueOrDefault("random_seed", 0);
			DidPlayerGoFirst = jsonData.GetValueOrDefault("player_start_turn", false);
			BackGroundId = jsonData.GetValueOrDefault("background_id", 0);
			ScenarioDeckIsPreBuild = jsonData.GetValueOrDefault("is_prebuild_deck", false);
			ScenarioDeckIsTrial = jsonData.GetValueOrDefault("is_trial_deck", false);
			PlayerMulliganReplaceCards = new List<int>();
			JsonData story;
			if (jsonData.TryGetValue("story_recovery_data", out story) && story != null && story.IsObject)
				StoryRecoveryData = new Wizard.Story.StoryRecoveryData(story);
			if (jsonData.TryGetValue("story_special_battle_player_attach_skill", out story))
				SpecialBattleSetting = new DataMgr.SpecialBattleSetting
				{
					PlayerAttachSkill = (string) story, EnemyAttachSkill = jsonData.GetValueOrDefault("story_special_battle_enemy_attach_skill", string.Empty),
					PlayerStartPp = jsonData.GetValueOrDefault("story_special_battle_player_start_pp", 0), EnemyStartPp = jsonData.GetValueOrDefault("story_special_battle_enemy_start_pp", 0),
					PlayerStartLife = jsonData.GetValueOrDefault("story_special_battle_player_start_life", 0), PlayerMaxLife = jsonData.GetValueOrDefault("story_special_battle_player_max_life", 0),
					EnemyStartLife = jsonData.GetValueOrDefault("story_special_battle_enemy_start_life", 0),
				};
			if (jsonData.TryGetValue("quest_player_skill_list", out story))
				BossRushBattleData = new Wizard.BossRushBattleData(jsonData, EnemyInfo.CharaId);
			JsonData abandon;
			HasMulliganInfo = jsonData.TryGetValue("player_mulligan_complete", out abandon);
			if (jsonData.TryGetValue("player_mulligan_abandon", out abandon) && abandon.IsArray)
			{
				for (int i = 0; i < abandon.Count; i++)
				{
					int index;
					if (RecoveryOperationInfo.TryParseIndexName((string) abandon[i], out index))
						PlayerMulliganReplaceCards.Add(index);
				}
			}
		}
	}
}

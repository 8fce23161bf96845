/*
 * Keeps a running JSON record of an AI network battle so it can be recovered, and rewrites the
 * whole file after every recorded change. Setup values such as seeds, decks, AI settings, quest
 * data and mulligans go into one setup object, and in-battle actions (play, attack, evolve,
 * fusion, turn end, AI change) are appended as operation objects. The constructor either reloads
 * the setup, battle type, turn start time, operations and skill targets from an existing file or
 * starts empty player and enemy sections. Every Record method mutates that shared state and then
 * calls WriteJsonData, which rebuilds the full document, adds a snapshot of both sides' hand and
 * in-play cards and hands it to the base writer.
 */
using Wizard.Battle.View.Vfx;
// using BossRushBattlePreview; (no such namespace; nothing here used it)
using static DataMgr;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

namespace Wizard.Battle.Recovery
{
	public class AINetworkBattleOperationRecorder : OperationRecorderBase
	{
		/// <summary>
		/// Runs its branch on the static file-existence check rather than on filePath itself, and
		/// always ends by writing, so a new recorder immediately persists either the reloaded or
		/// the empty state.
		/// </summary>
		public AINetworkBattleOperationRecorder(string filePath) : base(filePath)
		{
			if (RecoveryRecordManagerBase.IsExistsAINetworkRecoveryFile())
			{
				// Reloading restores the state a previous recorder wrote, so new operations are
				// appended after the old ones instead of starting over.
				JsonData jsonData = RecoveryOperationInfo.ReadRecoveryFile(filePath);
				// Replaces the empty setup object created by the field initializer with the stored
				// one, so later per-player writes land in the reloaded player and enemy objects.
				this._setupJsonData = jsonData["setup"];
				this._battleType = (BattleType)jsonData["battle_type"].ToInt();
				// Going by the call, 0 is used when the file has no turn start time, which matches
				// the value a fresh recorder writes before RecordTurnStart runs.
				this._turnStartTime = jsonData.GetValueOrDefault("turn_start_time", 0L);
				// The operations key is optional because WriteJsonData always writes it but an
				// older or partial file might not, so its absence just leaves the list as it was.
				if (jsonData.Keys.Any((string a) => a == "operations"))
				{
					foreach (object operation in jsonData["operations"])
					{
						JsonData operationJsonData = (JsonData)operation;
						this._operationJsonDataList.Add(operationJsonData);
					}
				}
				// WriteJsonData omits skill_targets when the list is empty, so a missing key here
				// is the normal case rather than an error.
				if (jsonData.Keys.Any((string a) => a == "skill_targets"))
				{
					foreach (object skillTargetData in jsonData["skill_targets"])
					{
						// Each entry was stored as a card name string, so converting it back gives
						// the same text RecordSkillTargets appended.
						string skillTarget = ((JsonData)skillTargetData).ToString();
						this._skillTargetList.Add(skillTarget);
					}
				}
			}
			else
			{
				// Per-player setters index setup["player"] and setup["enemy"] directly, so both
				// objects have to exist before any of them run; typing them as objects makes them
				// serialize as {} even before any field is set.
				this._setupJsonData["player"] = new JsonData();
				this._setupJsonData["player"].SetJsonType(JsonType.Object);
				this._setupJsonData["enemy"] = new JsonData();
				this._setupJsonData["enemy"].SetJsonType(JsonType.Object);
			}
			this.WriteJsonData();
		}

		public override void RecordMulliganStart()
		{
			// The local clock's ticks are read with a zero offset, so the stored seconds are the
			// local wall-clock time treated as UTC; the same conversion is used for the opening
			// and turn start times.
			this._setupJsonData["start_mulligan_time"] = new DateTimeOffset(DateTime.Now.Ticks, new TimeSpan(0, 0, 0)).ToUnixTimeSeconds();
			this.WriteJsonData();
		}

		public override void RecordPractice3DFieldId(int id)
		{
		}

		public override void RecordBattleType(BattleType battleType)
		{
			// Battle type is held in its own field rather than in setup, and WriteJsonData writes
			// it as an int at the top level.
			this._battleType = battleType;
			this.WriteJsonData();
		}

		public override void RecordRandomSeed(int randomSeed)
		{
			this._setupJsonData["random_seed"] = randomSeed;
			this.WriteJsonData();
		}

		public override void RecordBackGroundId(int backGroundId)
		{
			this._setupJsonData["background_id"] = backGroundId;
			this.WriteJsonData();
		}

		public override void RecordBgmId(string bgmId)
		{
			this._setupJsonData["bgm_id"] = bgmId;
			this.WriteJsonData();
		}

		public override void RecordClass(string playerName, int clanType)
		{
			// playerName must name an object already present in setup, such as "player" or "enemy"
			// created by the constructor or reloaded from the file; the same holds for the other
			// per-player setters below.
			this._setupJsonData[playerName]["clan_type"] = clanType;
			this.WriteJsonData();
		}

		public override void RecordSubClass(string playerName, int clanType)
		{
			this._setupJsonData[playerName]["sub_class_type"] = clanType;
			this.WriteJsonData();
		}

		public override void RecordMyRotationId(string playerName, string myRotationId)
		{
			this._setupJsonData[playerName]["my_rotation_id"] = myRotationId;
			this.WriteJsonData();
		}

		public override void RecordSleeve(string playerName, long sleeveId)
		{
			this._setupJsonData[playerName]["sleeve_id"] = sleeveId;
			this.WriteJsonData();
		}

		public override void RecordChara(string playerName, int charaId)
		{
			this._setupJsonData[playerName]["chara_id"] = charaId;
			this.WriteJsonData();
		}

		/// <summary>
		/// Replaces any earlier deck for that player with a fresh array of {index, id, name}
		/// entries in the order cardIds yields them.
		/// </summary>
		public override void RecordDeck(string playerName, char indexHeadChar, IEnumerable<int> cardIds)
		{
			// The array is attached to setup before it is filled; because it is the same object,
			// the cards added in the loop appear in the stored deck.
			JsonData jsonData = new JsonData();
			this._setupJsonData[playerName]["deck"] = jsonData;
			jsonData.SetJsonType(JsonType.Array);
			// Positions start at 1 and are prefixed with indexHeadChar, so with 'p' and three
			// cards the indexes are "p1", "p2" and "p3".
			int position = 1;
			foreach (int cardId in cardIds)
			{
				JsonData cardJsonData = new JsonData();
				cardJsonData.SetJsonType(JsonType.Object);
				cardJsonData["index"] = indexHeadChar.ToString() + position.ToString();
				cardJsonData["id"] = cardId;
				// The card name is looked up from the battle card master for each id, so every id
				// in the deck needs an entry there.
				cardJsonData["name"] = CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardId).CardName;
				jsonData.Add(cardJsonData);
				position++;
			}
			this.WriteJsonData();
		}

		public override void RecordEnemyAIDifficulty(int level)
		{
			// Enemy AI settings are written into the enemy object under setup, so they need that
			// object to exist as the per-player setters do.
			this._setupJsonData["enemy"]["ai_difficulty"] = level;
			this.WriteJsonData();
		}

		public override void RecordEnemyAILogicLevel(int level)
		{
			this._setupJsonData["enemy"]["ai_logic_level"] = level;
			this.WriteJsonData();
		}

		public override void RecordEnemyAIMaxLife(int life)
		{
			this._setupJsonData["enemy"]["ai_max_life"] = life;
			this.WriteJsonData();
		}

		public override void RecordEnemyAIDeckId(int deckId)
		{
			this._setupJsonData["enemy"]["ai_deck_id"] = deckId;
			this.WriteJsonData();
		}

		public override void RecordEnemyAIStyleId(int styleId)
		{
			this._setupJsonData["enemy"]["ai_style_id"] = styleId;
			this.WriteJsonData();
		}

		public override void RecordEnemyAIEmoteId(int emoteId)
		{
			this._setupJsonData["enemy"]["ai_emote_id"] = emoteId;
			this.WriteJsonData();
		}

		public override void RecordEnemyAIUseInnerEmote(bool useInnerEmote)
		{
			this._setupJsonData["enemy"]["ai_use_inner_emote"] = useInnerEmote;
			this.WriteJsonData();
		}

		public override void RecordStartTurnIsPlayer(bool startTurnIsPlayer)
		{
			this._setupJsonData["player_start_turn"] = startTurnIsPlayer;
			// Starting-player choice and the opening timestamp are recorded together, so the
			// opening time is taken when this call is made.
			this._setupJsonData["opening_start_time"] = new DateTimeOffset(DateTime.Now.Ticks, new TimeSpan(0, 0, 0)).ToUnixTimeSeconds();
			this.WriteJsonData();
		}

		public override void RecordPracticeDifficultyDegreeId(int degreeId)
		{
			this._setupJsonData["practice_difficulty_degree_id"] = degreeId;
			this.WriteJsonData();
		}

		public override void RecordIsPreBuildDeck(bool isPreBuildDeck)
		{
			this._setupJsonData["is_prebuild_deck"] = isPreBuildDeck;
			this.WriteJsonData();
		}

		public override void RecordIsTrialDeck(bool isTrialDeck)
		{
			this._setupJsonData["is_trial_deck"] = isTrialDeck;
			this.WriteJsonData();
		}

		public override void RecordIsDefaultDeck(bool isDefaultDeck)
		{
			this._setupJsonData["is_default_deck"] = isDefaultDeck;
			this.WriteJsonData();
		}

		public override void RecordQuestStageId(int id)
		{
			this._setupJsonData["quest_stage_id"] = id;
			this.WriteJsonData();
		}

		public override void RecordQuestEnemyAiId(int id)
		{
			this._setupJsonData["quest_enemy_ai_id"] = id;
			this.WriteJsonData();
		}

		public override void RecordQuestEnemyEmblemId(int id)
		{
			this._setupJsonData["quest_enemy_emblem_id"] = id;
			this.WriteJsonData();
		}

		public override void RecordQuestEnemyDegreeId(int id)
		{
			this._setupJsonData["quest_enemy_degree_id"] = id;
			this.WriteJsonData();
		}

		public override void RecordQuestEnemyEmotionOverride(int id)
		{
			this._setupJsonData["quest_enemy_emotion_override"] = id;
			this.WriteJsonData();
		}

		public override void RecordQuestPlayerEmotionOverride(int id)
		{
			this._setupJsonData["quest_player_emotion_override"] = id;
			this.WriteJsonData();
		}

		public override void RecordQuestRecoveryPoint(int recoveryPoint)
		{
			this._setupJsonData["recovery_point"] = recoveryPoint;
			this.WriteJsonData();
		}

		/// <summary>
		/// Rebuilds the whole skill list on each call, replacing any earlier list, with one object
		/// per skill in list order.
		/// </summary>
		public override void RecordQuestPlayerSkillList(List<BossRushSpecialSkill> skills)
		{
			JsonData jsonData = new JsonData();
			this._setupJsonData["quest_player_skill_list"] = jsonData;
			jsonData.SetJsonType(JsonType.Array);
			foreach (BossRushSpecialSkill bossRushSpecialSkill in skills)
			{
				JsonData skillJsonData = new JsonData();
				skillJsonData.SetJsonType(JsonType.Object);
				skillJsonData["original_card_id"] = bossRushSpecialSkill.OriginalCardId;
				skillJsonData["name"] = bossRushSpecialSkill.Name;
				skillJsonData["skill_text"] = bossRushSpecialSkill.SkillText;
				skillJsonData["skill_desc_text"] = bossRushSpecialSkill.SkillDescText;
				skillJsonData["is_foil"] = bossRushSpecialSkill.IsFoil;
				jsonData.Add(skillJsonData);
			}
			this.WriteJsonData();
		}

		/// <summary>
		/// Stores a single skill object rather than an array, and a later call overwrites the
		/// earlier one.
		/// </summary>
		public override void RecordQuestEnemySkill(BossRushSpecialSkill skill)
		{
			JsonData jsonData = new JsonData();
			jsonData.SetJsonType(JsonType.Object);
			jsonData["original_card_id"] = skill.OriginalCardId;
			jsonData["name"] = skill.Name;
			jsonData["skill_text"] = skill.SkillText;
			jsonData["skill_desc_text"] = skill.SkillDescText;
			jsonData["is_foil"] = skill.IsFoil;
			this._setupJsonData["quest_enemy_skill"] = jsonData;
			this.WriteJsonData();
		}

		public override void RecordQuestMaxBattleCount(int maxBattleCount)
		{
			this._setupJsonData["quest_max_battle_count"] = maxBattleCount;
			this.WriteJsonData();
		}

		public override void RecordQuestCurrentWinCount(int currentWinCount)
		{
			this._setupJsonData["quest_current_win_count"] = currentWinCount;
			this.WriteJsonData();
		}

		public override void RecordQuestIsExtra(bool isExtra)
		{
			this._setupJsonData["quest_is_extra"] = isExtra;
			this.WriteJsonData();
		}

		public override void RecordQuestIsMockBattle(bool isMockBattle)
		{
			this._setupJsonData["quest_is_mock_battle"] = isMockBattle;
			this.WriteJsonData();
		}

		public override void RecordQuestExtraDeckScheduleId(int id)
		{
			this._setupJsonData["quest_extra_deck_schedule_id"] = id;
			this.WriteJsonData();
		}

		public override void RecordMissionNecessaryInformation(BattleManagerBase.MissionNecessaryInformation missionNecessaryInformation)
		{
			// A new object replaces any earlier mission data, so keys from a previous call are
			// dropped rather than merged.
			this._setupJsonData["mission_necessary_information"] = new JsonData();
			this._setupJsonData["mission_necessary_information"].SetJsonType(JsonType.Object);
			foreach (KeyValuePair<string, string> keyValuePair in missionNecessaryInformation.GetOriginalTargetDictionary())
			{
				this._setupJsonData["mission_necessary_information"][keyValuePair.Key] = keyValuePair.Value;
			}
			this.WriteJsonData();
		}

		/// <summary>
		/// Abandoned cards are stored by their card names, while kept cards are stored as index
		/// strings, for example index 4 becomes "p4".
		/// </summary>
		public override void RecordPlayerMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards)
		{
			JsonData jsonData = new JsonData();
			jsonData.SetJsonType(JsonType.Array);
			foreach (BattleCardBase card in replaceCards)
			{
				jsonData.Add(card.GetName());
			}
			this._setupJsonData["player_mulligan_abandon"] = jsonData;
			JsonData completeJsonData = new JsonData();
			completeJsonData.SetJsonType(JsonType.Array);
			foreach (int index in completeCards)
			{
				completeJsonData.Add("p" + index.ToString());
			}
			this._setupJsonData["player_mulligan_complete"] = completeJsonData;
			this.WriteJsonData();
		}

		/// <summary>
		/// Mirrors the player version but prefixes kept indexes with "e", so index 2 becomes "e2".
		/// </summary>
		public override void RecordEnemyMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards)
		{
			JsonData jsonData = new JsonData();
			jsonData.SetJsonType(JsonType.Array);
			foreach (BattleCardBase card in replaceCards)
			{
				jsonData.Add(card.GetName());
			}
			this._setupJsonData["enemy_mulligan_abandon"] = jsonData;
			JsonData completeJsonData = new JsonData();
			completeJsonData.SetJsonType(JsonType.Array);
			foreach (int index in completeCards)
			{
				completeJsonData.Add("e" + index.ToString());
			}
			this._setupJsonData["enemy_mulligan_complete"] = completeJsonData;
			this.WriteJsonData();
		}

		/// <summary>
		/// Appends one "play" operation; is_choice_brave is read from originalCard, not from the
		/// played card, and stored as 1 or 0.
		/// </summary>
		public override void RecordPlay(BattleCardBase card, BattleCardBase originalCard, IEnumerable<BattleCardBase> selectedCards)
		{
			JsonData jsonData = new JsonData();
			jsonData["ope"] = "play";
			jsonData["index"] = this.CardToIndexName(card);
			jsonData["id"] = card.CardId;
			jsonData["name"] = card.BaseParameter.CardName;
			jsonData["cost"] = card.Cost;
			jsonData["is_choice_brave"] = (originalCard.IsChoiceBraveSkillCard ? 1 : 0);
			// Selected targets are written into the same operation object before it is appended,
			// so the operation and its targets stay together in one entry.
			this.WriteSkillTargetInfoToJson(selectedCards, jsonData);
			this._operationJsonDataList.Add(jsonData);
			this.WriteJsonData();
		}

		/// <summary>
		/// Records the attacker and target by index, id and name, and returns the shared null
		/// effect because recording an attack plays no visual effect.
		/// </summary>
		public override VfxBase RecordAttack(BattleCardBase attackCard, BattleCardBase targetCard, SkillProcessor skillProcessor)
		{
			JsonData jsonData = new JsonData();
			jsonData["ope"] = "attack";
			jsonData["index"] = this.CardToIndexName(attackCard);
			jsonData["id"] = attackCard.CardId;
			jsonData["name"] = attackCard.BaseParameter.CardName;
			jsonData["target"] = this.CardToIndexName(targetCard);
			jsonData["target_id"] = targetCard.CardId;
			jsonData["target_name"] = targetCard.BaseParameter.CardName;
			this._operationJsonDataList.Add(jsonData);
			this.WriteJsonData();
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// The operation describes card, the evolved form, while originalCard is not written to it.
		/// </summary>
		public override void RecordEvolve(BattleCardBase originalCard, BattleCardBase card, IEnumerable<BattleCardBase> selectedCards)
		{
			JsonData jsonData = new JsonData();
			jsonData["ope"] = "evolve";
			jsonData["index"] = this.CardToIndexName(card);
			jsonData["id"] = card.CardId;
			jsonData["name"] = card.BaseParameter.CardName;
			this.WriteSkillTargetInfoToJson(selectedCards, jsonData);
			this._operationJsonDataList.Add(jsonData);
			this.WriteJsonData();
		}

		public override void RecordStartSelect(BattleCardBase card, bool isEvolve, List<BattleCardBase> selectableCards, bool isChoiceBrave)
		{
		}

		public override void RecordSelect(BattleCardBase card, bool isEvolve, BattleCardBase actCard, bool isBurialRite, bool isChoiceBrave)
		{
		}

		public override void RecordCompleteSelect(BattleCardBase card, bool isEvolve, BattleCardBase actCard, bool isChoiceBrave, bool isBurialRite)
		{
		}

		public override void RecordStartChoice(BattleCardBase card, bool isEvolve, List<BattleCardBase> choiceCards, bool isChoiceBrave)
		{
		}

		public override void RecordStartFusion(BattleCardBase card, List<BattleCardBase> selectableCards)
		{
		}

		public override void RecordSelectFusion(BattleCardBase card)
		{
		}

		public override void RecordCompleteChoice(BattleCardBase card, bool isEvolve, List<BattleCardBase> chosenCardList, BattleCardBase actCard, List<int> chosenCardIndexList, bool hasSelectionSkill, bool isChoiceBrave)
		{
		}

		public override void RecordCancelChoice(BattleCardBase card, bool isEvolve, bool isChoiceBrave)
		{
		}

		public override void RecordCancelFusion(BattleCardBase card)
		{
		}

		public override void RecordCancelSelect(BattleCardBase actCard, bool isEvolve, bool isChoiceBrave)
		{
		}

		/// <summary>
		/// Only updates the stored timestamp; no operation is appended, so turn boundaries in the
		/// operation list come from RecordTurnEnd alone.
		/// </summary>
		public override void RecordTurnStart()
		{
			this._turnStartTime = new DateTimeOffset(DateTime.Now.Ticks, new TimeSpan(0, 0, 0)).ToUnixTimeSeconds();
			this.WriteJsonData();
		}

		/// <summary>
		/// The turn end entry carries only its "ope" tag, so replay order depends on its position
		/// among the other operations.
		/// </summary>
		public override void RecordTurnEnd()
		{
			JsonData jsonData = new JsonData();
			jsonData["ope"] = "turn_end";
			this._operationJsonDataList.Add(jsonData);
			this.WriteJsonData();
		}

		public override void RecordRetire()
		{
		}

		/// <summary>
		/// Not part of the base contract; appends a marker noting which AI logic took over and how
		/// many queued operations it had at that point.
		/// </summary>
		public void RecordChangeAI(string logicName, int operationQueueCount)
		{
			JsonData jsonData = new JsonData();
			jsonData["ope"] = "change_ai";
			jsonData["logic"] = logicName;
			jsonData["queue_count"] = operationQueueCount;
			this._operationJsonDataList.Add(jsonData);
			this.WriteJsonData();
		}

		/// <summary>
		/// Target names accumulate for the life of the recorder and across reloads, since nothing
		/// here clears the list; they are written under skill_targets.
		/// </summary>
		public override void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards)
		{
			foreach (BattleCardBase targetCard in targetCards)
			{
				this._skillTargetList.Add(targetCard.GetName());
			}
			this.WriteJsonData();
		}

		public void RecordSpecialBattleSetting(SpecialBattleSetting setting)
		{
			// A null setting writes nothing and skips the file write as well.
			if (setting == null)
			{
				return;
			}
			this._setupJsonData["story_special_battle_player_attach_skill"] = setting.PlayerAttachSkillText;
			this._setupJsonData["story_special_battle_enemy_attach_skill"] = setting.EnemyAttachSkillText;
			this._setupJsonData["story_special_battle_player_start_pp"] = setting.PlayerStartPp;
			this._setupJsonData["story_special_battle_enemy_start_pp"] = setting.EnemyStartPp;
			this._setupJsonData["story_special_battle_player_start_life"] = setting.PlayerStartMaxLife;
			this._setupJsonData["story_special_battle_player_max_life"] = setting.PlayerMaxLife;
			this._setupJsonData["story_special_battle_enemy_start_life"] = setting.EnemyStartMaxLife;
			this._setupJsonData["story_special_battle_banish_effect_override"] = setting.IdOverrideInBattleLogText;
			this._setupJsonData["story_special_battle_token_draw_effect_override"] = setting.TokenDrawEffectOverrideText;
			this._setupJsonData["story_special_battle_id_override_in_battle_log"] = setting.IdOverrideInBattleLogText;
			this.WriteJsonData();
		}

		/// <summary>
		/// Ingredient cards are written as the skill targets of the fusion operation, using the
		/// same helper as play and evolve.
		/// </summary>
		public override void RecordCompleteFusionSelect(BattleCardBase fusionCard, IEnumerable<BattleCardBase> ingredientCards)
		{
			JsonData jsonData = new JsonData();
			jsonData["ope"] = "comp_fusion";
			jsonData["index"] = this.CardToIndexName(fusionCard);
			jsonData["id"] = fusionCard.CardId;
			jsonData["name"] = fusionCard.BaseParameter.CardName;
			this.WriteSkillTargetInfoToJson(ingredientCards, jsonData);
			this._operationJsonDataList.Add(jsonData);
			this.WriteJsonData();
		}

		/// <summary>
		/// Builds the whole file from scratch each time instead of patching it, so every write
		/// reflects the complete current state.
		/// </summary>
		protected override void WriteJsonData()
		{
			// While the recovery-failed flag is set nothing is written, and the previous file
			// contents stay as they were.
			if (RecoveryManagerBase.failedRecoveryFlag)
			{
				return;
			}
			JsonData jsonData = new JsonData();
			jsonData["version"] = 0;
			jsonData["battle_type"] = (int)this._battleType;
			// Record time is stored as raw DateTime ticks, unlike the Unix-second timestamps kept
			// in setup and turn_start_time.
			jsonData["record_time"] = DateTime.Now.Ticks;
			jsonData["turn_start_time"] = this._turnStartTime;
			jsonData["setup"] = this._setupJsonData;
			// Operations are copied into a new array on each write so the list field stays the
			// single source of the operation order.
			jsonData["operations"] = new JsonData();
			jsonData["operations"].SetJsonType(JsonType.Array);
			foreach (JsonData operation in this._operationJsonDataList)
			{
				jsonData["operations"].Add(operation);
			}
			// The check section snapshots card names in each side's hand and in play at the moment
			// of writing, so every file carries the board state that went with its operation list.
			jsonData["check"] = new JsonData();
			jsonData["check"]["player"] = new JsonData();
			jsonData["check"]["player"].SetJsonType(JsonType.Object);
			jsonData["check"]["enemy"] = new JsonData();
			jsonData["check"]["enemy"].SetJsonType(JsonType.Object);
			// Reads the current battle manager instance, so every write, including the one in the
			// constructor, needs a battle manager with both player and enemy present.
			BattlePlayer battlePlayer = BattleManagerBase.GetIns().BattlePlayer;
			BattleEnemy battleEnemy = BattleManagerBase.GetIns().BattleEnemy;
			JsonData playerHand = new JsonData();
			playerHand.SetJsonType(JsonType.Array);
			JsonData playerInPlay = new JsonData();
			playerInPlay.SetJsonType(JsonType.Array);
			JsonData enemyHand = new JsonData();
			enemyHand.SetJsonType(JsonType.Array);
			JsonData enemyInPlay = new JsonData();
			enemyInPlay.SetJsonType(JsonType.Array);
			foreach (BattleCardBase card in battlePlayer.HandCardList)
			{
				playerHand.Add(card.GetName());
			}
			foreach (BattleCardBase card in battlePlayer.InPlayCards)
			{
				playerInPlay.Add(card.GetName());
			}
			foreach (BattleCardBase card in battleEnemy.HandCardList)
			{
				enemyHand.Add(card.GetName());
			}
			foreach (BattleCardBase card in battleEnemy.InPlayCards)
			{
				enemyInPlay.Add(card.GetName());
			}
			jsonData["check"]["player"]["hand"] = playerHand;
			jsonData["check"]["player"]["inplay"] = playerInPlay;
			jsonData["check"]["enemy"]["hand"] = enemyHand;
			jsonData["check"]["enemy"]["inplay"] = enemyInPlay;
			JsonData skillTargets = new JsonData();
			skillTargets.SetJsonType(JsonType.Array);
			foreach (string skillTarget in this._skillTargetList)
			{
				skillTargets.Add(skillTarget);
			}
			// An empty target list leaves the key out entirely, which the constructor handles by
			// checking for the key before reading it.
			if (skillTargets.Count > 0)
			{
				jsonData["skill_targets"] = skillTargets;
			}
			this.WriteJsonDataToFile(jsonData, "");
		}

		/// <summary>
		/// Whatever override path is passed, the base writer gets an empty one, so this recorder
		/// always writes to the path handed to its base constructor.
		/// </summary>
		protected override void WriteJsonDataToFile(JsonData jsonData, string overrideFilePath = "")
		{
			base.WriteJsonDataToFile(jsonData, string.Empty);
		}

		/// <summary>
		/// Held outside setup so RecordBattleType can change it without touching the setup object;
		/// it is restored from the file by the constructor.
		/// </summary>
		protected BattleType _battleType;

		/// <summary>
		/// Unix seconds of the last turn start, 0 until RecordTurnStart runs or a reloaded file
		/// supplies a value.
		/// </summary>
		protected long _turnStartTime;

		/// <summary>
		/// Setup object shared by every Record method; the constructor either replaces it with the
		/// stored setup or fills in the empty player and enemy objects.
		/// </summary>
		protected JsonData _setupJsonData = new JsonData();
	}
}

/*
 * Keeps a JSON recovery log of the local player's moves during a network battle. The constructor
 * either loads the "operations" array from an existing file into the shared _operationJsonDataList
 * or writes a first document. Each recording method builds one JSON object with an "operation"
 * name, a "seq" number taken from the real-time network agent and usually a card "index" name,
 * appends it to that list and calls WriteJsonData, which wraps the whole list under "operations"
 * for the base class writer. Setup data, turn start, retire and standalone skill-target calls have
 * empty bodies and add nothing. Entries are only appended, so their order is the order of the
 * calls, after any entries loaded from an earlier file.
 */
namespace Wizard.Battle.Recovery
{
    using static DataMgr;
    using LitJson;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Wizard.Battle;
    using Wizard.Battle.View.Vfx;

    /// <summary>
    /// Entries build up in the base class's _operationJsonDataList. Each recording method appends
    /// to it and then calls WriteJsonData, so the data passed to the file writer matches the
    /// in-memory list after every move.
    /// </summary>
    public class NetworkBattleOperationRecorder : OperationRecorderBase
    {
        /// <summary>
        /// The path goes to the base before the existence check. When the file exists, its entries
        /// are loaded first, so new moves are appended after them. When it is missing, a first
        /// document is written at once from the list as it stands, and this constructor has added
        /// nothing to that list.
        /// </summary>
        public NetworkBattleOperationRecorder(string filePath) : base(filePath)
        {
            if (File.Exists(filePath))
            {
                JsonData recoveryLog = RecoveryOperationInfo.ReadRecoveryFile(filePath);
                SetOperationDataList(recoveryLog);
            }
            else
            {
                WriteJsonData();
            }
        }

        /// <summary>
        /// This override and the other empty ones down to RecordPractice3DFieldId store nothing.
        /// Match setup such as battle type, seed, decks, AI and quest data never reaches this
        /// recovery log.
        /// </summary>
        public override void RecordBattleType(BattleType battleType)
        {
        }

        public override void RecordRandomSeed(int randomSeed)
        {
        }

        public override void RecordBackGroundId(int backGroundId)
        {
        }

        public override void RecordBgmId(string bgmId)
        {
        }

        public override void RecordClass(string playerName, int clanType)
        {
        }

        public override void RecordSubClass(string playerName, int clanType)
        {
        }

        public override void RecordMyRotationId(string playerName, string myRotationId)
        {
        }

        public override void RecordSleeve(string playerName, long sleeveId)
        {
        }

        public override void RecordChara(string playerName, int charaId)
        {
        }

        public override void RecordDeck(string playerName, char indexHeadChar, IEnumerable<int> cardIds)
        {
        }

        public override void RecordEnemyAIDifficulty(int difficulty)
        {
        }

        public override void RecordEnemyAILogicLevel(int level)
        {
        }

        public override void RecordEnemyAIMaxLife(int life)
        {
        }

        public override void RecordEnemyAIDeckId(int deckId)
        {
        }

        public override void RecordEnemyAIStyleId(int styleId)
        {
        }

        public override void RecordEnemyAIEmoteId(int emoteId)
        {
        }

        public override void RecordEnemyAIUseInnerEmote(bool useInnerEmote)
        {
        }

        public override void RecordStartTurnIsPlayer(bool startTurnIsPlayer)
        {
        }

        public override void RecordPracticeDifficultyDegreeId(int degreeId)
        {
        }

        public override void RecordIsPreBuildDeck(bool isPreBuildDeck)
        {
        }

        public override void RecordIsTrialDeck(bool isTrialDeck)
        {
        }

        public override void RecordIsDefaultDeck(bool isDefaultDeck)
        {
        }

        public override void RecordQuestStageId(int id)
        {
        }

        public override void RecordQuestEnemyAiId(int id)
        {
        }

        public override void RecordQuestEnemyEmblemId(int id)
        {
        }

        public override void RecordQuestEnemyDegreeId(int id)
        {
        }

        public override void RecordQuestEnemyEmotionOverride(int id)
        {
        }

        public override void RecordQuestPlayerEmotionOverride(int id)
        {
        }

        public override void RecordQuestRecoveryPoint(int recoveryPoint)
        {
        }

        public override void RecordQuestPlayerSkillList(List<BossRushSpecialSkill> skills)
        {
        }

        public override void RecordQuestEnemySkill(BossRushSpecialSkill skill)
        {
        }

        public override void RecordQuestMaxBattleCount(int maxBattleCount)
        {
        }

        public override void RecordQuestCurrentWinCount(int currentWinCount)
        {
        }

        public override void RecordQuestIsExtra(bool isExtra)
        {
        }

        public override void RecordQuestIsMockBattle(bool isMockBattle)
        {
        }

        public override void RecordQuestExtraDeckScheduleId(int id)
        {
        }

        public override void RecordMissionNecessaryInformation(BattleManagerBase.MissionNecessaryInformation missionNecessaryInformation)
        {
        }

        public override void RecordMulliganStart()
        {
        }

        public override void RecordPractice3DFieldId(int id)
        {
        }

        /// <summary>
        /// Stores index names under "abandoned_cards", like the other moves. The kept cards in
        /// completeCards are not written. There is no player check here;
        /// enemy mulligans arrive through the separate enemy method, which records nothing.
        /// </summary>
        public override void RecordPlayerMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards)
        {
            JsonData action = new JsonData();
            JsonData indices = new JsonData();
            // Setting the array type before any Add means an empty replaceCards still gives an
            // array-typed "abandoned_cards" value.
            indices.SetJsonType(JsonType.Array);
            foreach (var card in replaceCards)
            {
                indices.Add(CardToIndexName(card));
            }
            action["operation"] = "mulligan";
            action["seq"] = GetCurrentSequenceNumber();
            action["abandoned_cards"] = indices;
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordEnemyMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards)
        {
        }

        public override void RecordPlay(BattleCardBase card, BattleCardBase originalCard, IEnumerable<BattleCardBase> selectedCards)
        {
            // The early return comes before any object is built, so an enemy play adds no entry
            // and causes no write.
            if (!card.IsPlayer) return;

            JsonData action = new JsonData();
            action["operation"] = "play";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(card);
            // The brave flag is read from originalCard rather than card. It is stored as 1 or 0
            // instead of a JSON boolean, as every flag in this recorder is.
            action["is_choice_brave"] = originalCard.IsChoiceBraveSkillCard ? 1 : 0;
            // The helper adds the selected targets to this same action object before it is
            // appended, so the play and its targets share one entry and one seq.
            WriteSkillTargetInfoToJson(selectedCards, action);
            _operationJsonDataList.Add(action);
            WriteJsonData();
        }

        public override VfxBase RecordAttack(BattleCardBase attackCard, BattleCardBase targetCard, SkillProcessor skillProcessor)
        {
            // Both exits return the shared NullVfx instance, so recording an attack never gives
            // the caller an effect to play. An enemy attack only skips the entry.
            if (!attackCard.IsPlayer) return NullVfx.GetInstance();

            JsonData action = new JsonData();
            action["operation"] = "attack";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(attackCard);
            // The target is stored as an index name in the same form as the attacker, so either
            // side of the board can be named.
            action["target"] = CardToIndexName(targetCard);
            _operationJsonDataList.Add(action);

            WriteJsonData();

            return NullVfx.GetInstance();
        }

        public override void RecordEvolve(BattleCardBase originalCard, BattleCardBase card, IEnumerable<BattleCardBase> selectedCards)
        {
            // Ownership is checked on card, the evolving card, not on originalCard.
            if (!card.IsPlayer) return;

            JsonData action = new JsonData();
            action["operation"] = "evolve";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(card);
            WriteSkillTargetInfoToJson(selectedCards, action);
            _operationJsonDataList.Add(action);
            WriteJsonData();
        }

        /// <summary>
        /// Unlike play, attack and evolve, the fusion, select and choice entries have no ownership
        /// check, so any card passed in is recorded.
        /// </summary>
        public override void RecordCompleteFusionSelect(BattleCardBase fusionCard, IEnumerable<BattleCardBase> ingredientCards)
        {
            JsonData action = new JsonData();
            action["operation"] = "comp_fusion";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(fusionCard);
            // Ingredients go through the same helper as skill targets, so they are stored in the
            // same shape inside the comp_fusion entry.
            WriteSkillTargetInfoToJson(ingredientCards, action);

            _operationJsonDataList.Add(action);
            WriteJsonData();
        }

        public override void RecordStartFusion(BattleCardBase fusionCard, List<BattleCardBase> selectableCards)
        {
            JsonData action = new JsonData();
            action["operation"] = "start_fusion";
            action["seq"] = GetCurrentSequenceNumber();
            // Only the fusion card's index name is stored, which marks where the fusion began.
            action["index"] = CardToIndexName(fusionCard);
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordSelectFusion(BattleCardBase card)
        {
            JsonData action = new JsonData();
            action["operation"] = "select_fusion";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(card);
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordCancelFusion(BattleCardBase card)
        {
            // The cancel_fusion entry carries no index, only the operation name and its seq.
            JsonData action = new JsonData();
            action["operation"] = "cancel_fusion";
            action["seq"] = GetCurrentSequenceNumber();
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordStartSelect(BattleCardBase card, bool isEvolve, List<BattleCardBase> selectableCards, bool isChoiceBrave)
        {
            JsonData action = new JsonData();
            action["operation"] = "start_select";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(card);
            // The "bool" key always holds isEvolve as 1 or 0. The same key with the same meaning
            // appears in every select and choice entry.
            action["bool"] = isEvolve ? 1 : 0;
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordSelect(BattleCardBase card, bool isEvolve, BattleCardBase actCard, bool isBurialRite, bool isChoiceBrave)
        {
            JsonData action = new JsonData();
            action["operation"] = "select";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(card);
            action["bool"] = isEvolve ? 1 : 0;
            // is_burial_rite is written on select and comp_select but not on start_select or
            // cancel_select.
            action["is_burial_rite"] = isBurialRite ? 1 : 0;
            _operationJsonDataList.Add(action);
            WriteJsonData();
        }

        public override void RecordCompleteSelect(BattleCardBase card, bool isEvolve, BattleCardBase actCard, bool isChoiceBrave, bool isBurialRite)
        {
            JsonData action = new JsonData();
            action["operation"] = "comp_select";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(card);
            action["bool"] = isEvolve ? 1 : 0;
            action["is_burial_rite"] = isBurialRite ? 1 : 0;
            // Among the select entries, only comp_select carries is_choice_brave.
            action["is_choice_brave"] = isChoiceBrave ? 1 : 0;
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordCancelSelect(BattleCardBase actCard, bool isEvolve, bool isChoiceBrave)
        {
            JsonData action = new JsonData();
            action["operation"] = "cancel_select";
            action["seq"] = GetCurrentSequenceNumber();
            // Like cancel_fusion, cancel_select names no card. It stores only the evolve flag and
            // seq.
            action["bool"] = isEvolve ? 1 : 0;
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordStartChoice(BattleCardBase card, bool isEvolve, List<BattleCardBase> choiceCards, bool isChoiceBrave)
        {
            JsonData action = new JsonData();
            action["operation"] = "start_choice";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(card);
            action["bool"] = isEvolve ? 1 : 0;
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordCompleteChoice(BattleCardBase card, bool isEvolve, List<BattleCardBase> chosenCardList, BattleCardBase actCard, List<int> chosenCardIndexList, bool hasSelectionSkill, bool isChoiceBrave)
        {
            JsonData action = new JsonData();
            action["operation"] = "comp_choice";
            action["seq"] = GetCurrentSequenceNumber();
            action["index"] = CardToIndexName(card);
            action["bool"] = isEvolve ? 1 : 0;
            // The chosen cards go through the target helper, so a choice result is stored in the
            // same form as the skill targets of a play or evolve.
            WriteSkillTargetInfoToJson(chosenCardList, action);
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordCancelChoice(BattleCardBase card, bool isEvolve, bool isChoiceBrave)
        {
            JsonData action = new JsonData();
            action["operation"] = "cancel_choice";
            action["seq"] = GetCurrentSequenceNumber();
            // cancel_choice mirrors cancel_select: evolve flag and seq, with no card index.
            action["bool"] = isEvolve ? 1 : 0;
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        /// <summary>
        /// Turn start adds no entry, so turn_end entries alone mark turn boundaries in the log.
        /// </summary>
        public override void RecordTurnStart()
        {
        }

        public override void RecordTurnEnd()
        {
            // A turn_end entry holds only the operation name and seq.
            JsonData action = new JsonData();
            action["operation"] = "turn_end";
            action["seq"] = GetCurrentSequenceNumber();
            _operationJsonDataList.Add(action);

            WriteJsonData();
        }

        public override void RecordRetire()
        {
        }

        /// <summary>
        /// Standalone target calls add nothing. Targets reach the log only inside play, evolve,
        /// comp_fusion and comp_choice entries through WriteSkillTargetInfoToJson.
        /// </summary>
        public override void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards)
        {
        }

        protected override void WriteJsonData()
        {
            // A fresh wrapper is built from the full list on every call, so each write passes
            // every entry loaded or recorded so far, in list order. The work therefore grows with
            // the number of moves.
            JsonData operationData = new JsonData();
            operationData["operations"] = new JsonData();
            // The explicit array type makes an empty list still appear as an array under
            // "operations". This is the case for the constructor's first write on a new file.
            operationData["operations"].SetJsonType(JsonType.Array);
            foreach (JsonData data in _operationJsonDataList)
            {
                operationData["operations"].Add(data);
            }

            WriteJsonDataToFile(operationData, "");
        }

        private void SetOperationDataList(JsonData recoveryLogData)
        {
            // A log without this key loads nothing. The list is left as it was and only a trace
            // message is recorded.
            if (recoveryLogData.Keys.Contains("operations"))
            {
                JsonData operationDataList = recoveryLogData["operations"];
                // Entries are copied one by one in file order, so moves recorded after loading
                // come after them in the list.
                for (int i = 0; i < operationDataList.Count; i++)
                {
                    _operationJsonDataList.Add(operationDataList[i]);
                }
            }
            else
            {
                LocalLog.AccumulateTraceLog("operations key is not found in recovery file");
            }
        }

        /**
         * 操作的に関しては、1セットのシーケンスナンバーで記録する。
         * つまり、シーケンスナンバーに1を足さないと操作後のシーケンスナンバーになる
         */
        private int GetCurrentSequenceNumber()
        {
            // With no network agent, every entry gets seq 0. With one, the agent's current number
            // plus one is stored: an agent reporting 41 gives seq 42.
            if (ToolboxGame.RealTimeNetworkAgent != null)
            {
                return ToolboxGame.RealTimeNetworkAgent.GetCurrentSequenceNumber() + 1;
            }

            return 0;
        }
    }
}

using LitJson;
using System.Collections.Generic;
using System.IO;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Base of the recorders that keep a battle's setup and moves in a JSON recovery file under
    /// RecordDirectoryPath (recovery_single.json, recovery_network.json, recovery_ai_network.json).
    /// Each subclass decides which events it writes and how the document looks; the base holds the
    /// operation and skill target lists, card naming and the file write.
    /// </summary>
    public abstract partial class OperationRecorderBase
    {
        /// <summary>
        /// Folder of the recovery files, ending with a separator so callers append the file name;
        /// the folder RecoveryRecordManagerBase.DeleteRecoveryFile empties.
        /// </summary>
        public static string RecordDirectoryPath
        {
            get { return RecoveryRecordManagerBase.GetRecoveryDirectory() + "/"; }
        }

        protected string _filePath;

        /// <summary>The file written; a resumed battle's recorder moves from its temporary file to the recovery file.</summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        protected List<JsonData> _operationJsonDataList = new List<JsonData>();

        protected List<string> _skillTargetList = new List<string>();

        protected OperationRecorderBase(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// The name a recovery file gives a card: "p" or "e" (the player's or the enemy's) and the
        /// card's index, as RecoveryOperationInfo.TryParseIndexName reads it back.
        /// </summary>
        protected string CardToIndexName(BattleCardBase card)
        {
            return (card.IsPlayer ? "p" : "e") + card.Index;
        }

        /// <summary>
        /// Adds the chosen skill targets to an operation as "skill_target" (the key the network recovery reads, RecoveryDataHandler); nothing is added when
        /// there are none.
        /// </summary>
        protected void WriteSkillTargetInfoToJson(IEnumerable<BattleCardBase> targetCards, JsonData jsonData)
        {
            if (targetCards == null)
            {
                return;
            }
            JsonData targets = new JsonData();
            targets.SetJsonType(JsonType.Array);
            foreach (BattleCardBase card in targetCards)
            {
                targets.Add(CardToIndexName(card));
            }
            if (targets.Count > 0)
            {
                jsonData["skill_target"] = targets;
            }
        }

        /// <summary>
        /// Builds the whole document from the recorder's state and writes it.
        /// </summary>
        protected abstract void WriteJsonData();

        /// <summary>
        /// Replaces the file (the constructor's path, or overrideFilePath when given) with the
        /// document, creating the folder first.
        /// </summary>
        protected virtual void WriteJsonDataToFile(JsonData jsonData, string overrideFilePath = "")
        {
            string path = string.IsNullOrEmpty(overrideFilePath) ? _filePath : overrideFilePath;
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(path, jsonData.ToJson());
        }

        public abstract void RecordBattleType(DataMgr.BattleType battleType);
        public abstract void RecordRandomSeed(int randomSeed);
        public abstract void RecordBackGroundId(int backGroundId);
        public abstract void RecordBgmId(string bgmId);
        public abstract void RecordPractice3DFieldId(int id);
        public abstract void RecordClass(string playerName, int clanType);
        public abstract void RecordSubClass(string playerName, int clanType);
        public abstract void RecordMyRotationId(string playerName, string myRotationId);
        public abstract void RecordSleeve(string playerName, long sleeveId);
        public abstract void RecordChara(string playerName, int charaId);
        public abstract void RecordDeck(string playerName, char indexHeadChar, IEnumerable<int> cardIds);
        public abstract void RecordEnemyAIDifficulty(int difficulty);
        public abstract void RecordEnemyAILogicLevel(int level);
        public abstract void RecordEnemyAIMaxLife(int life);
        public abstract void RecordEnemyAIDeckId(int deckId);
        public abstract void RecordEnemyAIStyleId(int styleId);
        public abstract void RecordEnemyAIEmoteId(int emoteId);
        public abstract void RecordEnemyAIUseInnerEmote(bool useInnerEmote);
        public abstract void RecordStartTurnIsPlayer(bool startTurnIsPlayer);
        public abstract void RecordPracticeDifficultyDegreeId(int degreeId);
        public abstract void RecordIsPreBuildDeck(bool isPreBuildDeck);
        public abstract void RecordIsTrialDeck(bool isTrialDeck);
        public abstract void RecordIsDefaultDeck(bool isDefaultDeck);
        public abstract void RecordQuestStageId(int id);
        public abstract void RecordQuestEnemyAiId(int id);
        public abstract void RecordQuestEnemyDegreeId(int id);
        public abstract void RecordQuestEnemyEmblemId(int id);
        public abstract void RecordQuestEnemyEmotionOverride(int id);
        public abstract void RecordQuestPlayerEmotionOverride(int id);
        public abstract void RecordQuestExtraDeckScheduleId(int id);
        public abstract void RecordQuestIsExtra(bool isExtra);
        public abstract void RecordQuestIsMockBattle(bool isMockBattle);
        public abstract void RecordQuestMaxBattleCount(int maxBattleCount);
        public abstract void RecordQuestCurrentWinCount(int currentWinCount);
        public abstract void RecordQuestRecoveryPoint(int recoveryPoint);
        public abstract void RecordMulliganStart();
        public abstract void RecordPlayerMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards);
        public abstract void RecordEnemyMulliganReplaceCards(IEnumerable<BattleCardBase> replaceCards, IEnumerable<int> completeCards);
        public abstract void RecordTurnStart();
        public abstract void RecordTurnEnd();
        public abstract void RecordRetire();
        public abstract void RecordPlay(BattleCardBase card, BattleCardBase originalCard, IEnumerable<BattleCardBase> selectedCards);
        public abstract VfxBase RecordAttack(BattleCardBase attackCard, BattleCardBase targetCard, SkillProcessor skillProcessor);
        public abstract void RecordEvolve(BattleCardBase originalCard, BattleCardBase card, IEnumerable<BattleCardBase> selectedCards);
        public abstract void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards);
        public abstract void RecordStartSelect(BattleCardBase card, bool isEvolve, List<BattleCardBase> selectableCards, bool isChoiceBrave);
        public abstract void RecordSelect(BattleCardBase card, bool isEvolve, BattleCardBase actCard, bool isBurialRite, bool isChoiceBrave);
        public abstract void RecordCancelSelect(BattleCardBase actCard, bool isEvolve, bool isChoiceBrave);
        public abstract void RecordCompleteSelect(BattleCardBase card, bool isEvolve, BattleCardBase actCard, bool isChoiceBrave, bool isBurialRite);
        public abstract void RecordStartChoice(BattleCardBase card, bool isEvolve, List<BattleCardBase> choiceCards, bool isChoiceBrave);
        public abstract void RecordCancelChoice(BattleCardBase card, bool isEvolve, bool isChoiceBrave);
        public abstract void RecordCompleteChoice(BattleCardBase card, bool isEvolve, List<BattleCardBase> chosenCardList, BattleCardBase actCard, List<int> chosenCardIndexList, bool hasSelectionSkill, bool isChoiceBrave);
        public abstract void RecordStartFusion(BattleCardBase fusionCard, List<BattleCardBase> selectableCards);
        public abstract void RecordSelectFusion(BattleCardBase card);
        public abstract void RecordCancelFusion(BattleCardBase card);
        public abstract void RecordCompleteFusionSelect(BattleCardBase fusionCard, IEnumerable<BattleCardBase> ingredientCards);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Writes a battle's recovery file under the persistent data folder through an operation
    /// recorder: the setup (seed, first player, both sides' decks, the mulligan), then each
    /// accepted operation (play, attack, evolve, turn end). The file is removed when the battle
    /// ends normally.
    /// </summary>
    public abstract class RecoveryRecordManagerBase : IRecoveryRecordManager
    {
        public const string RECOVERY_DIRECTORY = "recovery";
        public const string SINGLE_RECOVERY_FILE = "recovery_single.json";

        private List<BattleCardBase> _handBeforeMulligan = new List<BattleCardBase>();

        private List<BattleCardBase> _enemyHandBeforeMulligan = new List<BattleCardBase>();

        protected OperationRecorderBase Recorder { get; private set; }

        public DateTime MulliganStartTime { get; private set; }

        protected abstract string FileName { get; }

        public static string GetRecoveryDirectory()
        {
            return Path.Combine(Application.persistentDataPath, RECOVERY_DIRECTORY);
        }

        public static string GetRecoveryFilePath(string fileName)
        {
            return Path.Combine(GetRecoveryDirectory(), fileName);
        }

        public string FilePath
        {
            get { return OperationRecorderBase.RecordDirectoryPath + FileName; }
        }

        /// <summary>
        /// Removes every recovery file (a new start of the game or a finished download).
        /// </summary>
        public static void DeleteRecoveryFile()
        {
            var dir = GetRecoveryDirectory();
            if (Directory.Exists(dir))
            {
                foreach (var file in Directory.GetFiles(dir))
                    File.Delete(file);
            }
        }

        public static bool IsExistsSingleRecoveryFile()
        {
            return File.Exists(GetRecoveryFilePath(SINGLE_RECOVERY_FILE));
        }

        /// <summary>
        /// A network battle's operation file (NetworkBattleOperationRecorder) is on the device.
        /// </summary>
        public static bool IsExistsNetworkRecoveryFile()
        {
            return File.Exists(OperationRecorderBase.RecordDirectoryPath + "recovery_network.json");
        }

        /// <summary>
        /// A battle against the computer opponent (AINetworkBattleOperationRecorder) left its file.
        /// </summary>
        public static bool IsExistsAINetworkRecoveryFile()
        {
            return File.Exists(OperationRecorderBase.RecordDirectoryPath + "recovery_ai_network.json");
        }

        /// <summary>
        /// The single battle file is a boss rush (or its hidden boss) whose operations end in a
        /// retirement, so it is closed on the server instead of resumed.
        /// </summary>
        public static bool IsBossRushBattleRetired()
        {
            string path = OperationRecorderBase.RecordDirectoryPath + "recovery_single.json";
            if (!File.Exists(path))
                return false;
            LitJson.JsonData jsonData = RecoveryOperationInfo.ReadRecoveryFile(path);
            var battleType = (DataMgr.BattleType) jsonData.GetValueOrDefault("battle_type", 0);
            if (battleType != DataMgr.BattleType.BossRushQuest && battleType != DataMgr.BattleType.SecretBossQuest)
                return false;
            LitJson.JsonData operations;
            if (!jsonData.TryGetValue("operations", out operations) || !operations.IsArray)
                return false;
            for (int i = 0; i < operations.Count; i++)
            {
                if (operations[i].GetValueOrDefault("ope", string.Empty) == "retire")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The kind of the battle to resume: the recorded battle_type of the single file, else of
        /// the AI network file; a network file alone records moves only, so its kind is the one the
        /// server's recovery params name (RecoveryTask); None when nothing is left to resume.
        /// </summary>
        public static DataMgr.BattleType GetRecoveryBattleType()
        {
            string singlePath = OperationRecorderBase.RecordDirectoryPath + "recovery_single.json";
            string aiNetworkPath = OperationRecorderBase.RecordDirectoryPath + "recovery_ai_network.json";
            if (File.Exists(singlePath))
                return (DataMgr.BattleType) RecoveryOperationInfo.ReadRecoveryFile(singlePath).GetValueOrDefault("battle_type", 0);
            if (File.Exists(aiNetworkPath))
                return (DataMgr.BattleType) RecoveryOperationInfo.ReadRecoveryFile(aiNetworkPath).GetValueOrDefault("battle_type", 0);
            if (IsExistsNetworkRecoveryFile())
                return Data.BattleRecoveryInfo != null ? Data.BattleRecoveryInfo.BattleType : DataMgr.BattleType.RankBattle;
            return DataMgr.BattleType.None;
        }

        public virtual void SetupRecording(BattleManagerBase battleMgr)
        {
            Recorder = CreateRecorder(FilePath);
            var data = GameMgr.GetIns().GetDataMgr();
            Recorder.RecordBattleType(data.m_BattleType);
            Recorder.RecordRandomSeed(battleMgr.RandomSeed);
            Recorder.RecordStartTurnIsPlayer(battleMgr.IsFirst);
            Recorder.RecordChara("player", data.GetPlayerCharaId());
            Recorder.RecordChara("enemy", data.GetEnemyCharaId());
            Recorder.RecordClass("player", data.GetPlayerClassId());
            Recorder.RecordClass("enemy", data.GetEnemyClassId());
            Recorder.RecordDeck("player", 'p', data.GetCurrentDeckData());
            Recorder.RecordDeck("enemy", 'e', data.GetCurrentEnemyDeckData());
            Recorder.RecordEnemyAIDeckId(data.m_EnemyAIDeckId);
            Recorder.RecordEnemyAIStyleId(data.m_EnemyAIStyleId);
            Recorder.RecordEnemyAIEmoteId(data.m_EnemyAIEmoteId);
            // A resumed battle starts again as the special battle's setting says.
            var aiRecorder = Recorder as AINetworkBattleOperationRecorder;
            if (aiRecorder != null)
                aiRecorder.RecordSpecialBattleSetting(data.SpecialBattleSettingInfo);
            var bossRush = data.BossRushBattleData;
            if (bossRush != null && (data.m_BattleType == DataMgr.BattleType.BossRushQuest || data.m_BattleType == DataMgr.BattleType.SecretBossQuest))
            {
                // A boss rush battle's boss and special skills: what its leaders' details and its finish read.
                Recorder.RecordQuestStageId(bossRush.QuestStageId);
                Recorder.RecordQuestEnemyDegreeId(bossRush.DegreeId);
                Recorder.RecordQuestEnemyEmblemId(bossRush.EmblemId);
                Recorder.RecordQuestPlayerSkillList(bossRush.PlayerSkillList);
                Recorder.RecordQuestEnemySkill(bossRush.EnemySkill);
                Recorder.RecordQuestMaxBattleCount(bossRush.MaxBattleCount);
                Recorder.RecordQuestCurrentWinCount(bossRush.CurrentWinCount);
            }
            battleMgr.BattlePlayer.OnMulliganStart += (player, before) => _handBeforeMulligan = before;
            battleMgr.BattlePlayer.OnMulliganEndForReplay += after => Recorder.RecordPlayerMulliganReplaceCards(
                _handBeforeMulligan.Where(c => !after.Contains(c)), after.Where(c => _handBeforeMulligan.Contains(c)).Select(c => c.Index));
            battleMgr.BattleEnemy.OnMulliganStart += (enemy, before) => _enemyHandBeforeMulligan = before;
            battleMgr.BattleEnemy.OnMulliganEndForReplay += after => Recorder.RecordEnemyMulliganReplaceCards(
                _enemyHandBeforeMulligan.Where(c => !after.Contains(c)), after.Where(c => _enemyHandBeforeMulligan.Contains(c)).Select(c => c.Index));
            battleMgr.OperateMgr.AddFirstOnOperate(RecordOperation);
            battleMgr.OperateMgr.OnAttackStart += (attacker, target) => Recorder.RecordAttack(attacker, target, battleMgr.SkillProcessor);
        }

        /// <summary>The recorder that writes the file: setup, operations and the board check as JSON.</summary>
        protected virtual OperationRecorderBase CreateRecorder(string filePath)
        {
            return new AINetworkBattleOperationRecorder(filePath);
        }

        public virtual void SetupMulliganStartTimeRecorderEvent(BattleManagerBase battleMgr)
        {
            MulliganStartTime = DateTime.UtcNow;
            if (Recorder != null)
                Recorder.RecordMulliganStart();
        }

        /// <summary>An accepted play or evolve (with the skill targets picked for it) or turn end goes to the recorder (attacks come with their target).</summary>
        protected virtual void RecordOperation(string operation, BattleCardBase card)
        {
            if (operation == "play")
                Recorder.RecordPlay(card, card, card.SelfBattlePlayer.BattleMgr.OperateMgr.LastTargets);
            else if (operation == "evolve")
                Recorder.RecordEvolve(card, card, card.SelfBattlePlayer.BattleMgr.OperateMgr.LastTargets);
            else if (operation == "turn_end")
                Recorder.RecordTurnEnd();
        }

        /// <summary>The targets a skill chose.</summary>
        public void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards)
        {
            Recorder.RecordSkillTargets(targetCards);
        }
    }
}

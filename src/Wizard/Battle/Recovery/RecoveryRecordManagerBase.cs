using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Writes each accepted operation of a battle (play, attack, evolve, turn end) as a line of
    /// the battle's recovery file under the persistent data folder; the battle's seed and start
    /// come first. The file is removed when the battle ends normally.
    /// </summary>
    public abstract class RecoveryRecordManagerBase : IRecoveryRecordManager
    {
        public const string RECOVERY_DIRECTORY = "recovery";
        public const string SINGLE_RECOVERY_FILE = "recovery_single.txt";

        private BattleManagerBase _battleMgr;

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
            get { return GetRecoveryFilePath(FileName); }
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
        /// the AI network file; a network file alone (it records moves only) is a rank battle;
        /// None when nothing is left to resume.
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
                return DataMgr.BattleType.RankBattle;
            return DataMgr.BattleType.None;
        }

        public virtual void SetupRecording(BattleManagerBase battleMgr)
        {
            _battleMgr = battleMgr;
            Directory.CreateDirectory(GetRecoveryDirectory());
            File.WriteAllLines(FilePath, new[] { "seed\t" + battleMgr.RandomSeed, "first\t" + battleMgr.IsFirst });
            battleMgr.OperateMgr.OnOperate += RecordOperation;
            battleMgr.OnBattleEnd += OnBattleEnd;
        }

        public virtual void SetupMulliganStartTimeRecorderEvent(BattleManagerBase battleMgr)
        {
            MulliganStartTime = DateTime.UtcNow;
        }

        /// <summary>
        /// One line an operation: its name, the acting side, the card's side and index, the turn.
        /// </summary>
        protected virtual void RecordOperation(string operation, BattleCardBase card)
        {
            var line = string.Join("\t", new[]
            {
                operation,
                card != null && card.IsPlayer ? "player" : "enemy",
                card != null ? card.Index.ToString() : "-1",
                _battleMgr.CurrentTurn.ToString(),
            });
            File.AppendAllLines(FilePath, new[] { line });
        }

        /// <summary>The targets a skill chose, one "skill_target" line each.</summary>
        public void RecordSkillTargets(IEnumerable<BattleCardBase> targetCards)
        {
            foreach (BattleCardBase card in targetCards)
            {
                RecordOperation("skill_target", card);
            }
        }

        public List<string> ReadRecords()
        {
            return File.Exists(FilePath) ? new List<string>(File.ReadAllLines(FilePath)) : new List<string>();
        }

        protected virtual void OnBattleEnd(BattleManagerBase.BATTLE_RESULT_TYPE result)
        {
            if (File.Exists(FilePath))
                File.Delete(FilePath);
        }
    }
}

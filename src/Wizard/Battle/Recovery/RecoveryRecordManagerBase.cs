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

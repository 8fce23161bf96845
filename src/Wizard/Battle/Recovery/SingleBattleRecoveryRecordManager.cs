using System.IO;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Records a solo battle. While a recovered battle is being rebuilt the records go to a
    /// temporary file, which replaces the main one once the rebuild is over.
    /// </summary>
    public class SingleBattleRecoveryRecordManager : RecoveryRecordManagerBase
    {
        public const string TEMP_RECOVERY_FILE = "temp_recovery_single.json";

        private bool _isTemp;

        protected override string FileName
        {
            get { return _isTemp ? TEMP_RECOVERY_FILE : SINGLE_RECOVERY_FILE; }
        }

        /// <summary>A resumed battle (built by the recovery contents) rebuilds into the temporary file.</summary>
        public override void SetupRecording(BattleManagerBase battleMgr)
        {
            var singleBattleMgr = battleMgr as SingleBattleMgr;
            _isTemp = singleBattleMgr != null && singleBattleMgr.ContentsCreator is Wizard.BattleMgr.RecoveryBattleMgrContentsCreatorBase;
            base.SetupRecording(battleMgr);
        }

        /// <summary>
        /// Goes back to recording into the main file.
        /// </summary>
        public void ClearRecoderTempFilePath()
        {
            _isTemp = false;
            if (Recorder != null)
                Recorder.FilePath = FilePath;
        }

        public static bool IsExistsTempSingleRecoveryFile()
        {
            return File.Exists(GetRecoveryFilePath(TEMP_RECOVERY_FILE));
        }

        public static void DeleteTempRecoveryFile()
        {
            var path = GetRecoveryFilePath(TEMP_RECOVERY_FILE);
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}

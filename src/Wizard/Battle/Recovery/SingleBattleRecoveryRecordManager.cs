using System.IO;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Records a solo battle. While a recovered battle is being rebuilt the records go to a
    /// temporary file, which replaces the main one once the rebuild is over.
    /// </summary>
    public class SingleBattleRecoveryRecordManager : RecoveryRecordManagerBase
    {
        public const string TEMP_RECOVERY_FILE = "recovery_single_temp.txt";

        private bool _isTemp;

        protected override string FileName
        {
            get { return _isTemp ? TEMP_RECOVERY_FILE : SINGLE_RECOVERY_FILE; }
        }

        public void UseTempFile()
        {
            _isTemp = true;
        }

        /// <summary>
        /// Goes back to recording into the main file.
        /// </summary>
        public void ClearRecoderTempFilePath()
        {
            _isTemp = false;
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

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Records a ranked battle against the AI, into the given file.
    /// </summary>
    public class AINetworkBattleRecoveryRecordManager : RecoveryRecordManagerBase
    {
        public const string AI_NETWORK_RECOVERY_FILE = "recovery_ai_network.json";

        private readonly string _fileName;

        protected override string FileName
        {
            get { return _fileName; }
        }

        public AINetworkBattleRecoveryRecordManager()
            : this(AI_NETWORK_RECOVERY_FILE)
        {
        }

        public AINetworkBattleRecoveryRecordManager(string fileName)
        {
            _fileName = fileName;
        }
    }
}

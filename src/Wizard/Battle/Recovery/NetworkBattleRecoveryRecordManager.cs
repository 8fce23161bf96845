namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Records an online battle against a person.
    /// </summary>
    public class NetworkBattleRecoveryRecordManager : RecoveryRecordManagerBase
    {
        public const string NETWORK_RECOVERY_FILE = "recovery_network.txt";

        protected override string FileName
        {
            get { return NETWORK_RECOVERY_FILE; }
        }
    }
}

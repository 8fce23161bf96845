namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Records an online battle against a person.
    /// </summary>
    public class NetworkBattleRecoveryRecordManager : RecoveryRecordManagerBase
    {
        public const string NETWORK_RECOVERY_FILE = "recovery_network.json";

        protected override string FileName
        {
            get { return NETWORK_RECOVERY_FILE; }
        }

        /// <summary>An online battle's file keeps the player's moves only (RecoveryDataHandler replays them).</summary>
        protected override OperationRecorderBase CreateRecorder(string filePath)
        {
            return new NetworkBattleOperationRecorder(filePath);
        }

        /// <summary>The opponent's turn end is its message, not one of the player's.</summary>
        protected override void RecordOperation(string operation, BattleCardBase card)
        {
            if (card.IsPlayer)
                base.RecordOperation(operation, card);
        }
    }
}

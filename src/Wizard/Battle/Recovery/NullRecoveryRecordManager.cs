namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// For battles that are not recovered (replays, spectating): records nothing.
    /// </summary>
    public class NullRecoveryRecordManager : IRecoveryRecordManager
    {
        public void SetupRecording(BattleManagerBase battleMgr)
        {
        }

        public void SetupMulliganStartTimeRecorderEvent(BattleManagerBase battleMgr)
        {
        }
    }
}

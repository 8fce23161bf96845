namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Records a battle's operations as they happen, so an interrupted battle can be recovered.
    /// </summary>
    public interface IRecoveryRecordManager
    {
        void SetupRecording(BattleManagerBase battleMgr);

        void SetupMulliganStartTimeRecorderEvent(BattleManagerBase battleMgr);
    }
}

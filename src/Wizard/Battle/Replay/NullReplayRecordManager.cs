namespace Wizard.Battle.Replay
{
    /// <summary>
    /// For battles that keep no replay: records nothing.
    /// </summary>
    public class NullReplayRecordManager : IReplayRecordManager
    {
        public void SetupRecording(BattleManagerBase battleMgr)
        {
        }

        public void SetupBattleInfoFilter()
        {
        }

        public void SetupOperateMgrEvents(BattleManagerBase battleMgr)
        {
        }
    }
}

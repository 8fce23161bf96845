/*
 * Replay variant of the watch creator. Only the mulligan phase changes, to one whose teardown also
 * clears the replay controls away.
 */
namespace Wizard.Battle.Phase
{
    public class NewReplayBattlePhaseCreator : NetworkWatchBattlePhaseCreator
    {
        public NewReplayBattlePhaseCreator(NetworkWatchBattleMgr battleMgr) : base(battleMgr)
        {
        }

        public override IPhase CreateMulliganPhase()
        {
            return new NewReplayMulliganPhase(_networkBattleManager);
        }
    }
}

/*
 * Sets up watched network battles for replay, with its own record managers and a replay-specific
 * phase flow.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Replay;

namespace Wizard.BattleMgr
{
    public class NewReplayBattleMgrContentsCreator : NetworkBattleMgrContentsCreator
    {
        /// <summary>
        /// Callers supply no managers here, because the base always receives new
        /// NullRecoveryRecordManager and NullReplayRecordManager instances.
        /// </summary>
        public NewReplayBattleMgrContentsCreator() 
            : base(new NullRecoveryRecordManager(), new NullReplayRecordManager()) {
        }

        /// <summary>
        /// The cast throws InvalidCastException unless battleMgr is a NetworkWatchBattleMgr.
        /// </summary>
        public override IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr) {
            return new NewReplayBattlePhaseCreator((NetworkWatchBattleMgr)battleMgr);
        }
    }
}

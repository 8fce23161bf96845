/*
 * Keeps the standard creator's recovery and replay handling and changes only which phases run,
 * giving the standard tutorial flow.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Replay;

namespace Wizard.BattleMgr
{
    public class StandardTutorialBattleMgrContentsCreator : StandardBattleMgrContentsCreator
    {
        public StandardTutorialBattleMgrContentsCreator(
                IRecoveryRecordManager recoveryRecordManager,
                IReplayRecordManager replayRecordManager)
                : base(recoveryRecordManager, replayRecordManager) {
        }

        /// <summary>
        /// Each call returns a new StandardTutorialPhaseCreator tied to the given manager, and
        /// nothing is kept on this creator between calls.
        /// </summary>
        public override IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr) {
            return new StandardTutorialPhaseCreator(battleMgr);
        }
    }
}

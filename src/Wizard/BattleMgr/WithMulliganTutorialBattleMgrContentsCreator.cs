/*
 * Runs the standard battle contents with the tutorial phase flow that includes a mulligan step,
 * passing both record managers unchanged to the base.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Replay;

namespace Wizard.BattleMgr
{
    public class WithMulliganTutorialBattleMgrContentsCreator : StandardBattleMgrContentsCreator
    {
        public WithMulliganTutorialBattleMgrContentsCreator(
                IRecoveryRecordManager recoveryRecordManager,
                IReplayRecordManager replayRecordManager)
                : base(recoveryRecordManager, replayRecordManager) {
        }

        /// <summary>
        /// No state is cached here, so each battle manager gets its own phase creator.
        /// </summary>
        public override IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr) {
            return new WithMulliganTutorialPhaseCreator(battleMgr);
        }
    }
}

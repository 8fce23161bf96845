/*
 * Builds battle contents the same way as the standard creator, except that battles get a
 * mid-battle tutorial phase flow.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Replay;

namespace Wizard.BattleMgr
{
    public class MidBattleTutorialBattleMgrContentsCreator : StandardBattleMgrContentsCreator
    {
        public MidBattleTutorialBattleMgrContentsCreator(
                IRecoveryRecordManager recoveryRecordManager,
                IReplayRecordManager replayRecordManager)
                : base(recoveryRecordManager, replayRecordManager) {
        }

        /// <summary>
        /// A new phase creator is made for each call and bound to the manager passed in, so
        /// creators are not shared between battle managers.
        /// </summary>
        public override IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr) {
            return new MidBattleTutorialPhaseCreator(battleMgr);
        }
    }
}

/*
 * Supplies what a battle manager is built from: a random seed and recovery and replay managers as
 * properties, plus factories for the resource manager, VFX manager and phase creator.
 */
using Wizard.Battle.Recovery;
using Wizard.Battle.Replay;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
    public interface IBattleMgrContentsCreator
    {
        // バトルマネージャーに生成するコンテンツ
        int RandomSeed { get; }

        IRecoveryManager RecoveryManager { get; }

        IRecoveryRecordManager RecoveryRecordManager { get; }

        IReplayRecordManager ReplayRecordManager { get; }

        IBattleResourceMgr CreateResourceMgr();

        VfxMgr CreateVfxMgr();

        Wizard.Battle.Phase.IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr);
    }
}

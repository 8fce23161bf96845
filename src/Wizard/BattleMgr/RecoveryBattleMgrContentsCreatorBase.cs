/*
 * Shared base for recovered battles. Resource and VFX managers are wired to the recovery manager's
 * events, so their behaviour follows its recovery progress. A subclass must set RecoveryManager,
 * through the protected setter, before RandomSeed, CreateResourceMgr or CreateVfxMgr is used. Each
 * subclass supplies its own phase creator.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Resource;
using Wizard.Battle.Replay;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
    /// <summary>
    /// 再現バトルのコンテンツを作成する機能
    /// </summary>
    public abstract class RecoveryBattleMgrContentsCreatorBase : IBattleMgrContentsCreator
    {
        /// <summary>
        /// The seed comes from the recovery manager, so a recovered battle reuses the recorded
        /// seed. Reading it before a subclass sets RecoveryManager throws NullReferenceException.
        /// </summary>
        public int RandomSeed => RecoveryManager.RandomSeed;
        
        /// <summary>
        ///     バトルの操作記録用のレコーダーを保持する。
        /// </summary>
        public IRecoveryManager RecoveryManager { get; protected set; }

        /// <summary>
        /// バトルの操作記録用のレコーダーを保持、管理する。
        /// </summary>
        public IRecoveryRecordManager RecoveryRecordManager { get; private set; }

        /// <summary>
        ///     リプレイ用の記録情報を保持、管理するマネージャー
        /// </summary>
        public IReplayRecordManager ReplayRecordManager { get; private set; }
        
        /// <summary>
        /// RecoveryManager is left unset here; the derived constructor must assign it.
        /// </summary>
        protected RecoveryBattleMgrContentsCreatorBase(IRecoveryRecordManager recoveryRecordManager, IReplayRecordManager replayRecordManager)
        {
            RecoveryRecordManager = recoveryRecordManager;
            ReplayRecordManager = replayRecordManager;
        }


        /// <summary>
        /// リソースマネージャーの作成
        /// 再現バトル用のリソースマネージャーを作成。
        /// </summary>
        /// <returns></returns>
        public IBattleResourceMgr CreateResourceMgr()
        {
            var resourceMgr = new RecoveryBattleResourceMgr();
            // Resource loading is switched on only when OnEndDataRecovery fires.
            RecoveryManager.OnEndDataRecovery += resourceMgr.EnableLoadResouce;
            return resourceMgr;
        }

        /// <summary>
        /// VFXマネージャー作成
        /// 再現バトル用のVFXマネージャーを作成
        /// </summary>
        /// <returns></returns>
        public VfxMgr CreateVfxMgr()
        {
            var vfxMgr = new RecoveryVfxMgr();
            // The VFX manager is told when recovery starts and when data recovery ends, so it can
            // change its behaviour between the two.
            RecoveryManager.OnStartRecovery += vfxMgr.StartDataRecovery;
            RecoveryManager.OnEndDataRecovery += vfxMgr.EndDataRecovery;
            return vfxMgr;
        }

        /// <summary>
        /// Each subclass decides which phase creator a recovered battle starts from.
        /// </summary>
        public abstract IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr);
    }
}

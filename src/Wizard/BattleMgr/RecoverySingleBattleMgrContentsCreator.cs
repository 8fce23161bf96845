/*
 * Resumes a single-player battle from the file recovery_single.json in the record directory. The
 * base gets a SingleBattleRecoveryRecordManager and a NullReplayRecordManager. Whether the battle
 * restarts at the mulligan or at the main phase depends on whether the recovery manager holds
 * mulligan info.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Replay;

namespace Wizard.BattleMgr
{
    /// <summary>
    /// シングルロボバトル再現用のコンテンツを作成する機能
    /// </summary>
    public class RecoverySingleBattleMgrContentsCreator : RecoveryBattleMgrContentsCreatorBase
    {
	    

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public RecoverySingleBattleMgrContentsCreator()
            : base(new SingleBattleRecoveryRecordManager(), new NullReplayRecordManager())
        {
            var fileName = OperationRecorderBase.RecordDirectoryPath + "recovery_single.json";
            // Set in the constructor, so the base's event wiring in CreateResourceMgr and
            // CreateVfxMgr always finds a manager.
            RecoveryManager = new SingleBattleRecoveryManager(fileName);
        }

        /// <summary>
        /// フェイズ制御クラスの作成
        /// </summary>
        /// <param name="battleMgr"></param>
        /// <returns></returns>
        public override IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr)
        {
            // With mulligan info the battle skips straight to the main phase; without it, the
            // mulligan is played again.
            if (RecoveryManager.HasMulliganInfo)
            {
                return new RecoverySingleBattleMainPhaseCreator(battleMgr, RecoveryManager);
            }
            else
            {
                return new RecoverySingleBattleMulliganPhaseCreator(battleMgr, RecoveryManager);
            }
        }

        /// <summary>
        /// 再現セットアップ情報を返す。
        /// </summary>
        /// <returns></returns>
        public SetupConditionInfo GetSetupConditionInfo()
        {
            // The cast holds because the constructor assigns a SingleBattleRecoveryManager.
            return ((SingleBattleRecoveryManager) RecoveryManager).GetSetupConditionInfo();
        }
    }
}

/*
 * Builds the parts for resuming an interrupted network battle. The constructor creates a
 * NetworkBattleRecoveryManager, a NullRecoveryRecordManager, a ReplayRecordManager and a
 * RecoveryController. For AI network games the controller reads stored operation info from a file.
 * When the controller reports that log sync has finished, the null record manager is replaced by a
 * real one and recording starts. The resource manager and the phase creator use the same test:
 * whether the mulligan is already over. If it is, the battle resumes in the main phase; if not, it
 * starts again from the mulligan.
 */
using LitJson;
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Replay;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
    /// <summary>
    /// ネットワーク対戦再現バトルのコンテンツを作成する機能
    /// </summary>
    public class RecoveryNetworkBattleMgrContentsCreator : IBattleMgrContentsCreator
    {
        /// <summary>
        /// Unlike the recovery base, the seed is read from Data.BattleRecoveryInfo, not from
        /// RecoveryManager.
        /// </summary>
        public int RandomSeed => Data.BattleRecoveryInfo.seed;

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
        /// 再現を管理するクラスの実態
        /// ※ 直接MonoBehaviourクラスをインスタンス化する場合はここに持たせる。
        /// </summary>
        public RecoveryController RecoveryControllerInstance { get; private set; }

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public RecoveryNetworkBattleMgrContentsCreator()
        {
            RecoveryManager = new NetworkBattleRecoveryManager();
            RecoveryRecordManager = new NullRecoveryRecordManager();
            // Recording is off at first. The null record manager stays until
            // OnFinishRecoveryLogSync swaps it.
            ReplayRecordManager = new ReplayRecordManager();
            
            // Non-AI games pass null, so only AI network games get operation info from the stored
            // file.
            RecoveryControllerInstance = new RecoveryController(GameMgr.GetIns().IsAINetwork
                ? new RecoveryOperationInfo(OperationRecorderBase.RecordDirectoryPath + "recovery_ai_network.json") // AIの場合は永続化ファイルからデータをもらう
                : null);

            // Anything that reads RecoveryRecordManager before this event fires gets the
            // NullRecoveryRecordManager.
            RecoveryControllerInstance.OnFinishRecoveryLogSync += () => {

                // AI：AINetworkバトルリカバリレコードマネージャーを作る
                if (GameMgr.GetIns().IsAINetwork)
                {
                    // For AI network games, recording writes to the same file name the controller
                    // read from. Recording starts through the battle manager before the recovery
                    // itself is done.
                    RecoveryRecordManager = new AINetworkBattleRecoveryRecordManager("recovery_ai_network.json");

                    // 再現自体は終わる前に、記録を始める
                    BattleManagerBase.GetIns().StartRecoveryRecording();

                }
                // Network：NetworkBattleRecoveryRecordManagerを作る
                else
                {
                    // For ordinary network games, recording starts through the real-time network
                    // agent instead.
                    RecoveryRecordManager = new NetworkBattleRecoveryRecordManager();
                    ToolboxGame.RealTimeNetworkAgent.StartRecoveryRecording();
                }
            };
            
        }
        
        /// <summary>
        /// リソースマネージャーの作成
        /// </summary>
        /// <returns></returns>
        public IBattleResourceMgr CreateResourceMgr()
        {
            // マリガン情報がある場合は、ネットワーク再現のリソースマネージャーを作成
            if (RecoveryControllerInstance.IsMariganFinished || GameMgr.GetIns().IsAINetwork && RecoveryControllerInstance.AIBattleRecoveryData.SetupInfo.HasMulliganInfo)
            {
                // The test reads IsMariganFinished || (IsAINetwork && HasMulliganInfo), because &&
                // binds tighter. Example: mulligan not finished, AI network game, setup has
                // mulligan info gives this branch; the same case outside an AI game gives the
                // plain manager.
                var resourceMgr = new RecoveryBattleResourceMgr();
                // Loading is held back until the controller finishes recovering data.
                RecoveryControllerInstance.OnFinishRecoveringData += resourceMgr.EnableLoadResouce;
                return resourceMgr;
            }
            // マリガン情報がない場合は、通常通りのリソースマネージャーを作成
            else
            {
                // With no mulligan recorded, no data is being replayed, so the plain manager is
                // enough.
                return new BattleResourceMgr();
            }
        }

        /// <summary>
        /// VFXマネージャー作成
        /// ネットワーク再現では通常のVFXマネージャーを使用する。（レコード中にポーズが起こらないため）
        /// </summary>
        /// <returns></returns>
        public VfxMgr CreateVfxMgr()
        {
            return new VfxMgr();
        }

        /// <summary>
        /// フェイズ制御クラスの作成
        /// </summary>
        /// <param name="battleMgr"></param>
        /// <returns></returns>
        public IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr)
        {
            // The battle manager is flagged as recovering before any phase creator exists. The
            // cast below throws InvalidCastException for managers that do not derive from
            // NetworkBattleManagerBase.
            battleMgr.IsRecovery = true;
            var battleManagerBase = (NetworkBattleManagerBase) battleMgr;
            
            // マリガン情報がある場合は、ネットワーク再現用のフェイズ制御クラスを作成
            if (RecoveryControllerInstance.IsMariganFinished || (GameMgr.GetIns().IsAINetwork && RecoveryControllerInstance.AIBattleRecoveryData.SetupInfo.HasMulliganInfo))
            {
                // Same test as in CreateResourceMgr. The two must stay in step, or the phase flow
                // and resource loading will disagree.
                return new RecoveryNetworkBattleMainPhaseCreator(battleManagerBase);
            }
            // マリガン情報がない場合は、マリガンからのネットワーク再現用のフェイズ制御クラスを作成
            else
            {
                return new RecoveryNetworkBattleMulliganPhaseCreator(battleManagerBase);
            }
        } 
    }
}

/*
 * Supplies the parts an online network battle is built from. The random seed is read from the
 * network user info on every access. Recovery uses a NullRecoveryManager. The record managers come
 * from the caller. Resource and VFX managers are the plain ones. The phase creator depends on
 * whether the game is watching a battle or playing one.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Replay;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
    /// <summary>
    /// ネットワーク対戦用のバトルのコンテンツを作成するクラス。
    /// </summary>
    public class NetworkBattleMgrContentsCreator : IBattleMgrContentsCreator
    {
        /// <summary>
        /// 乱数
        /// </summary>
        public int RandomSeed => GameMgr.GetIns().GetNetworkUserInfoData().GetRandomSeed();

        /// <summary>
        /// バトルの操作記録用のレコーダーを保持する。
        /// </summary>
        public IRecoveryManager RecoveryManager { get; private set; }

        /// <summary>
        /// バトルの操作記録用のレコーダーを保持、管理する。
        /// </summary>
        public IRecoveryRecordManager RecoveryRecordManager { get; private set; }

        /// <summary>
        ///     リプレイ用の記録情報を保持、管理するマネージャー
        /// </summary>
        public IReplayRecordManager ReplayRecordManager { get; private set; }

        /// <summary>
        /// Only the two record managers come from the caller; the recovery manager is always a
        /// NullRecoveryManager here.
        /// </summary>
        public NetworkBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager,
            IReplayRecordManager replayRecordManager)
        {
            RecoveryManager = new NullRecoveryManager();
            RecoveryRecordManager = recoveryRecordManager;
            ReplayRecordManager = replayRecordManager;
        }

        /// <summary>
        /// リソースマネージャー作成
        /// ネットワーク対戦では通常のリソースマネージャーを使用する。（レコード中にポーズが起こらないため）
        /// </summary>
        /// <returns></returns>
        public IBattleResourceMgr CreateResourceMgr()
        {
            return new BattleResourceMgr();
        }

        /// <summary>
        /// VFXマネージャー作成
        /// ネットワーク対戦では通常のVFXマネージャーを使用する。（ランダムを使用するエフェクトが発生しない）
        /// </summary>
        /// <returns></returns>
        public VfxMgr CreateVfxMgr()
        {
            return new VfxMgr();
        }

        /// <summary>
        /// フェイズ制御クラスの作成(ネットワーク対戦用フェイズ制御クラスを作成)
        /// </summary>
        /// <param name="battleMgr"></param>
        /// <returns></returns>
        public virtual IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr)
        {
            // Watch mode is checked first. The cast on the next line throws InvalidCastException
            // unless battleMgr really is a NetworkWatchBattleMgr.
            if (GameMgr.GetIns().IsWatchBattle)
            {
                return new NetworkWatchBattlePhaseCreator((NetworkWatchBattleMgr) battleMgr);
            }

            // Outside watch mode, battleMgr must be a NetworkBattleManagerBase, or the cast throws
            // InvalidCastException.
            return new NetworkBattlePhaseCreator((NetworkBattleManagerBase) battleMgr);
        }
    }
}

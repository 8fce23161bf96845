/*
 * Builds the parts for an ordinary single battle that is not being recovered. A fresh random seed
 * is drawn once per creator. Recovery uses a NullRecoveryManager, and the record managers come
 * from the caller. The resource and VFX managers are the plain ones. Phases come from a
 * SingleBattlePhaseCreator; subclasses can override this because CreatePhaseCreator is virtual.
 */
using Wizard.Battle.Phase;
using Wizard.Battle.Recovery;
using Wizard.Battle.Replay;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.BattleMgr
{
    
	/// <summary>
	/// スタンダードなバトルのコンテンツを作成する機能
	/// </summary>
	public class StandardBattleMgrContentsCreator : IBattleMgrContentsCreator
	{
		/// <summary>
        /// 乱数
        /// </summary>
        public int RandomSeed { get; private set; }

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
        
        public StandardBattleMgrContentsCreator(IRecoveryRecordManager recoveryRecordManager, IReplayRecordManager replayRecordManager)
        {
            // Drawn once, so RandomSeed stays fixed for this creator's lifetime. Next() returns a
            // value from 0 up to, but not including, int.MaxValue.
            RandomSeed = new System.Random().Next();
            RecoveryManager = new NullRecoveryManager();
            RecoveryRecordManager = recoveryRecordManager;
            ReplayRecordManager = replayRecordManager;
        }

        /// <summary>
        /// リソースマネージャーの作成
        /// </summary>
        /// <returns></returns>
        public IBattleResourceMgr CreateResourceMgr()
        {
	        return new BattleResourceMgr();
        }

        /// <summary>
        /// VFXマネージャー作成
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
        public virtual IPhaseCreator CreatePhaseCreator(BattleManagerBase battleMgr)
        {
            // Takes any BattleManagerBase without a cast. Subclasses may override this to supply
            // other phases.
            return new SingleBattlePhaseCreator(battleMgr);
        }
	}
}

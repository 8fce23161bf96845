/// <summary>
/// バトルがロードしてから始まるまでのフェーズと、バトルが終わるまでのフェーズを別のクラスにしたいのでマリガンの前までをここに実装する
/// リプレイのみ、対戦/AIのみで処理を分ける必要があるので別クラスを継承する
/// 対戦/AIのみでマリガンを行う場合は、RecoveryBattleMulliganPhaseCreatorBase　を継承して　CreateFirstPhase に変更を加える
/// AIのみで復帰が必要になったら継承クラス再度作成する
/// </summary>

namespace Wizard.Battle.Phase
{
    using Recovery;
    using View.Vfx;
    using UI;

    #region 復帰時にリプレイ

    /// <summary>
    /// 戦闘中の復帰が始まるまでの処理をして、メインフェーズを生成するフェーズ
    /// </summary>
    public class RecoveryBattleMainPhaseCreatorBase : PhaseCreatorBase
    {
        /// <summary>
        /// The recovery manager is shared by the loading phase that subclasses create in
        /// CreateFirstPhase and by the after-mulligan phase created here.
        /// </summary>
        protected readonly IRecoveryManager _recoveryManager;

        protected RecoveryBattleMainPhaseCreatorBase(BattleManagerBase battleMgr, IRecoveryManager recoveryManager) : base(battleMgr)
        {
            _recoveryManager = recoveryManager;
        }

        /// <summary>
        /// The battle log manager is created now and captured by the lambda, so the MainPhase built
        /// when recovery ends gets this same instance. MainPhase is not constructed until
        /// RecoveryAfterMulliganPhase calls the factory.
        /// </summary>
        public override IPhase CreateOpeningPhase()
        {
            var battleLogManager = CreateBattleLogManager();
            return new RecoveryAfterMulliganPhase(_recoveryManager, _battleMgr, () => new MainPhase(_battleMgr, battleLogManager));
        }

        /// <summary>
        /// Returns null because the main phase comes from the factory that CreateOpeningPhase hands
        /// to RecoveryAfterMulliganPhase, not from this creator.
        /// </summary>
        public override IPhase CreateMainPhase()
        {
            return null;
        }
    }

    public class RecoverySingleBattleMainPhaseCreator : RecoveryBattleMainPhaseCreatorBase
    {
        public RecoverySingleBattleMainPhaseCreator(BattleManagerBase battleMgr, IRecoveryManager recoveryManager) : base(battleMgr, recoveryManager)
        {
        }

        public override IPhase CreateFirstPhase()
        {
            // A single battle is resumed by first running the single-battle loading phase with the
            // same recovery manager that the opening phase uses later.
            return new RecoverySingleLoadingPhase(_recoveryManager, _battleMgr);
        }
    }

    #endregion

    #region ローカルでマリガンから始める

    /// <summary>
    /// マリガンに移行するまでの処理をして、リカバリー用マリガンフェーズを生成するフェーズ
    /// </summary>
    public class RecoveryBattleMulliganPhaseCreatorBase : PhaseCreatorBase
    {
        protected readonly IRecoveryManager _recoveryManager;

        public RecoveryBattleMulliganPhaseCreatorBase(BattleManagerBase battleMgr, IRecoveryManager recoveryManager) : base(battleMgr)
        {
            _recoveryManager = recoveryManager;
        }

        public override IPhase CreateOpeningPhase()
        {
            // The created log manager is not kept here, unlike the main-phase variant, which
            // passes it on to MainPhase.
            CreateBattleLogManager();
            return new RecoveryBeforeMulliganPhase(_recoveryManager, _battleMgr);
        }
    }

    public class RecoverySingleBattleMulliganPhaseCreator : RecoveryBattleMulliganPhaseCreatorBase
    {
        public RecoverySingleBattleMulliganPhaseCreator(BattleManagerBase battleMgr, IRecoveryManager recoveryManager) : base(battleMgr, recoveryManager)
        {
        }

        public override IPhase CreateFirstPhase()
        {
            // The loading phase is the same one that the main-phase single creator uses; only the
            // opening phase that follows differs.
            return new RecoverySingleLoadingPhase(_recoveryManager, _battleMgr);
        }
    }

    #endregion

    #region Network

    // リカバリー情報の取得からマリガンのリクエストを送るまで
    public class RecoveryNetworkBattleMulliganPhaseCreator : NetworkBattlePhaseCreator
    {
        public RecoveryNetworkBattleMulliganPhaseCreator(NetworkBattleManagerBase battleMgr) : base(battleMgr)
        {
        }

        public override IPhase CreateMulliganPhase()
        {
            // Used when resuming before the mulligan request went out. This phase registers its
            // submit event only when RecoveryEnd is called, not when it is constructed.
            return new RecoveryNetworkBeforeSubmitMulliganPhase(_networkBattleManager, _networkBattleManager.NetworkSender);
        }
    }

    // 戦闘開始前
    public class RecoveryNetworkBattleMainPhaseCreator : NetworkBattlePhaseCreator
    {
        public RecoveryNetworkBattleMainPhaseCreator(NetworkBattleManagerBase battleMgr) : base(battleMgr)
        {
        }

        public override IPhase CreateMulliganPhase()
        {
            // Used when the mulligan request has already been sent. This phase runs the base Setup
            // and Teardown but returns empty effects in place of theirs.
            return new RecoveryNetworkAfterSubmitMulliganPhase(_networkBattleManager, _networkBattleManager.NetworkSender);
        }
    }

    #endregion
}

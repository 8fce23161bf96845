namespace Wizard.Battle.Phase
{
    /// <summary>
    /// The phases of a standard battle: loading, opening, mulligan, the turns, the result.
    /// Kinds of battle override the phases that differ.
    /// </summary>
    public class PhaseCreatorBase : IPhaseCreator
    {
        protected readonly BattleManagerBase _battleMgr;

        public PhaseCreatorBase(BattleManagerBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        public virtual IPhase CreateFirstPhase()
        {
            return new LoadingPhase(_battleMgr);
        }

        /// <summary>
        /// The opening shows the field and the two classes, then leads to the mulligan; without a
        /// screen it leads straight to the mulligan.
        /// </summary>
        public virtual IPhase CreateOpeningPhase()
        {
            CreateBattleLogManager();
            return _battleMgr.SBattleLoad != null ? new OpeningPhase(_battleMgr) : CreateMulliganPhase();
        }

        public virtual IPhase CreateMulliganPhase()
        {
            return new MulliganPhase(_battleMgr);
        }

        public virtual IPhase CreateMainPhase()
        {
            return new MainPhase(_battleMgr, BattleLogManager.GetInstance());
        }

        public virtual IPhase CreateResultPhase()
        {
            return new ResultPhase(_battleMgr);
        }

        public virtual IResultPhase CreateResultPhase(bool winnerIsPlayer)
        {
            return new ResultPhase(_battleMgr, winnerIsPlayer);
        }

        /// <summary>
        /// Starts a fresh battle log for this battle.
        /// </summary>
        protected BattleLogManager CreateBattleLogManager()
        {
            var log = BattleLogManager.GetInstance();
            log.Clear();
            return log;
        }
    }
}

/*
 * Phase creator for watching a network battle. Main, mulligan and result phases are replaced by
 * watch versions, and every other phase comes from the base creator.
 */
using Wizard.Battle.UI;

namespace Wizard.Battle.Phase
{
    public class NetworkWatchBattlePhaseCreator : PhaseCreatorBase
    {
        /// <summary>
        /// Kept under its watch-manager type so subclasses, such as the replay creator, can pass it
        /// to their own phases.
        /// </summary>
        protected readonly NetworkWatchBattleMgr _networkBattleManager;

        public NetworkWatchBattlePhaseCreator(NetworkWatchBattleMgr battleMgr) : base(battleMgr)
        {
            _networkBattleManager = battleMgr;
        }

        public override IPhase CreateMainPhase()
        {
            return new WatchMainPhase(_battleMgr, BattleLogManager.GetInstance());
        }

        public override IPhase CreateMulliganPhase()
        {
            return new WatchMulliganPhase(_networkBattleManager);
        }

        /// <summary>
        /// winnerIsPlayer is passed unchanged to the watch result phase.
        /// </summary>
        public override IResultPhase CreateResultPhase(bool winnerIsPlayer)
        {
            return new WatchResultPhase(_networkBattleManager, winnerIsPlayer);
        }
    }
}

/*
 * Mulligan phase for a spectator, who gives no input and only reacts to received events. The
 * constructor subscribes four handlers to the manager's OperateReceive events, and Teardown
 * removes them; a phase never torn down keeps receiving. Received post-mulligan index lists are
 * stored on the watch mulligan manager before each side's card-change effect is built. Mulligan
 * end clears the manager's registered card list, then completes the mulligan.
 */
using System.Collections.Generic;
using Wizard.Battle.Mulligan;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class WatchMulliganPhase : MulliganPhaseBase
    {
        /// <summary>
        /// The same object handed to Initialize, kept under its own type for the watch-only calls
        /// below.
        /// </summary>
        private WatchMulliganMgr _watchMulliganMgr;
        protected NetworkWatchBattleMgr _networkBattleMgr;

        public WatchMulliganPhase(NetworkWatchBattleMgr battleMgr) : base(battleMgr)
        {
            _networkBattleMgr = battleMgr;
            _watchMulliganMgr = new WatchMulliganMgr();
            Initialize(_watchMulliganMgr);

            // These are multicast events, so each WatchMulliganPhase built on the same manager
            // adds its own set of handlers until its Teardown runs.
            _networkBattleMgr.OperateReceive.OnEndMulligan += EndMulligan;
            _networkBattleMgr.OperateReceive.OnReceiveDeal += StartDeal;
            _networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan += ReceiveOpponentMulligan;
            _networkBattleMgr.OperateReceive.OnReceivePlayerMulligan += ReceivePlayerMulligan;
        }

        public override VfxBase Teardown()
        {
            // The base teardown effect is built first, then the handlers are removed, so events
            // received after this no longer reach this phase.
            VfxBase result = base.Teardown();

            _networkBattleMgr.OperateReceive.OnEndMulligan -= EndMulligan;
            _networkBattleMgr.OperateReceive.OnReceiveDeal -= StartDeal;
            _networkBattleMgr.OperateReceive.OnReceiveOpponentMulligan -= ReceiveOpponentMulligan;
            _networkBattleMgr.OperateReceive.OnReceivePlayerMulligan -= ReceivePlayerMulligan;

            return result;
        }

        private VfxBase EndMulligan()
        {
            var rtn = SequentialVfxPlayer.Create();
            // The registered card list is cleared before CompleteMulligan is called, and the
            // completion effect is wrapped in a fresh sequential player.
            _networkBattleMgr.ClearRegisterCardList();
            rtn.Register(_watchMulliganMgr.CompleteMulligan(_networkBattleMgr));
            return rtn;
        }

        protected override MulliganOperateControl CreateMulliganOperateControl()
        {
            return new WatchMulliganOperateControl(_mulliganMgr.PlayerMlgCtrl, _mulliganMgr.OpponentMlgCtrl);
        }

        protected override void ShowMulliganInfo()
        {
            _mulliganMgr.GetMulliganInfo().Show(MulliganInfoControl.ViewType.Watch);
            // A watcher decides nothing: no decide button.
            MulliganPhase.HideDecideButton(_battleMgr);
        }

        /// <summary>
        /// Stores the opponent's post-mulligan card indexes first, then builds the enemy change
        /// effect after them.
        /// </summary>
        private VfxBase ReceiveOpponentMulligan(List<int> mulliganAfterCardIndexes)
        {
            _watchMulliganMgr.SetOpponentHandCardIndexList(mulliganAfterCardIndexes);

            var vfxPlayer = SequentialVfxPlayer.Create();
            vfxPlayer.Register(_watchMulliganMgr.EnemyChangeCardVfx(_networkBattleMgr));
            return vfxPlayer;
        }

        /// <summary>
        /// Same order as for the opponent, but the player effect is returned directly without a
        /// wrapping player.
        /// </summary>
        private VfxBase ReceivePlayerMulligan(List<int> mulliganAfterCardIndexes)
        {
            _watchMulliganMgr.SetPlayerHandCardIndexList(mulliganAfterCardIndexes);
            return _watchMulliganMgr.PlayerChangeCardVfx(_networkBattleMgr);
        }
    }
}

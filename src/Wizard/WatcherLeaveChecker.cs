using System;
using Cute;

namespace Wizard
{
    /// <summary>
    /// For a watcher: counts while a watched player is disconnected; when the player stays away
    /// long enough the "player left" dialog is shown (OnDisp); when the count stops it goes away
    /// (OnErase). Counting is skipped once the battle is over.
    /// </summary>
    public class WatcherLeaveChecker : NetworkBattleIntervalCheckerBase
    {
        /// <summary>Seconds a watched player may stay disconnected before counting as left.</summary>
        private const float INTERVAL = 30.0f;

        private bool _isDisp;

        private NetworkBattleManagerBase _battleMgr;

        public event Action OnDisp;

        public event Action OnErase;

        public void SetBattleMgr(NetworkBattleManagerBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        /// <summary>Starts the count unless one is already running.</summary>
        public void StartCheckerIfNotStarted()
        {
            if (!IsChecking)
            {
                StartChecker("WatcherLeave");
            }
        }

        protected override void IntervalCheck()
        {
            base.IntervalCheck();
            if (_battleMgr != null && _battleMgr.IsBattleEnd)
            {
                return;
            }
            if (!_isDisp && NetworkUtility.GetTimeSpanSecond(startTick) >= INTERVAL)
            {
                _isDisp = true;
                OnDisp.Call();
            }
        }

        public override void StopChecker()
        {
            base.StopChecker();
            if (_isDisp)
            {
                _isDisp = false;
                OnErase.Call();
            }
        }
    }
}

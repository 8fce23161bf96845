using System;
using Cute;

namespace Wizard
{
    /// <summary>
    /// For a watcher: counts while the watcher's own connection is lost; after a few seconds the
    /// disconnection dialog is shown (OnDisp); when the count stops it goes away again (OnErase).
    /// </summary>
    public class WatcherDisconnectChecker : NetworkBattleIntervalCheckerBase
    {
        /// <summary>Seconds without connection before the dialog is shown.</summary>
        private const float INTERVAL = 10.0f;

        private bool _isDisp;

        public event Action OnDisp;

        public event Action OnErase;

        protected override void IntervalCheck()
        {
            base.IntervalCheck();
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

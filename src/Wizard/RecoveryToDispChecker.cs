using System;
using Cute;

namespace Wizard
{
    /// <summary>
    /// Counts while the watched battle is being rebuilt after a reconnect: after a few seconds the
    /// watcher is shown that the battle is recovering (OnDisp), and the notice goes when the count
    /// stops (OnErase).
    /// </summary>
    public class RecoveryToDispChecker : NetworkBattleIntervalCheckerBase
    {
        /// <summary>Seconds of recovery before the notice is shown.</summary>
        private const float INTERVAL = 3.0f;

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

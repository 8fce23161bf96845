using System;
using Cute;

namespace Wizard
{
    /// <summary>
    /// Counts while the opponent rebuilds its battle after a reconnect: after a few seconds the
    /// player is shown that the opponent is reconnecting (OnDisp), and the notice goes when the
    /// count stops (OnErase).
    /// </summary>
    public class OpponentRecoveryToDispChecker : NetworkBattleIntervalCheckerBase
    {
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

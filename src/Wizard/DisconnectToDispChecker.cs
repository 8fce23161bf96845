using System;
using Cute;

namespace Wizard
{
    /// <summary>
    /// Counts while the connection is lost: after a few seconds the disconnection panel is shown
    /// (OnDisp); when the count stops the panel goes away again (OnErase).
    /// </summary>
    public class DisconnectToDispChecker : NetworkBattleIntervalCheckerBase
    {
        /// <summary>Seconds without connection before the panel is shown.</summary>
        private const float INTERVAL = 5.0f;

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

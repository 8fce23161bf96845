using System;
using Cute;

namespace Wizard
{
    /// <summary>
    /// Counts while the connection is lost: when it stays lost too long the player loses the
    /// battle (OnBeforeDisconnectLose, then OnDisconnectLose), once.
    /// </summary>
    public class DisconnectToLoseChecker : NetworkBattleIntervalCheckerBase
    {
        /// <summary>Seconds without connection before the battle is lost.</summary>
        private const float INTERVAL = 60.0f;

        public event Action OnBeforeDisconnectLose;

        public event Action OnDisconnectLose;

        protected override void IntervalCheck()
        {
            base.IntervalCheck();
            if (NetworkUtility.GetTimeSpanSecond(startTick) >= INTERVAL)
            {
                InitTimer();
                StopChecker();
                OnBeforeDisconnectLose.Call();
                OnDisconnectLose.Call();
            }
        }
    }
}

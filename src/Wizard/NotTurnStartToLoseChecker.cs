using System;
using Cute;

namespace Wizard
{
    /// <summary>
    /// The turn has not started in time after the last turn end: the side that should start loses (OnIntervalTime), once.
    /// </summary>
    public class NotTurnStartToLoseChecker : NetworkBattleIntervalCheckerBase
    {
        private const float INTERVAL = 30.0f;

        public event Action OnIntervalTime;

        protected override void IntervalCheck()
        {
            base.IntervalCheck();
            if (NetworkUtility.GetTimeSpanSecond(startTick) >= INTERVAL)
            {
                OnIntervalTime.Call();
                InitTimer();
                StopChecker();
            }
        }
    }

    /// <summary>
    /// This null-object variant ignores every start, check, stop and finish call (battles whose
    /// other side is not a person).
    /// </summary>
    public class NullNotTurnStartToLoseChecker : NotTurnStartToLoseChecker
    {
        public override void StartChecker(string log = "")
        {
        }

        public override void StopChecker()
        {
        }

        public override void FinishChecker()
        {
        }

        protected override void IntervalCheck()
        {
        }
    }
}

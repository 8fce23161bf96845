using System;
using Cute;

namespace Wizard
{
    /// <summary>
    /// The mulligan has not ended in time: the server is asked to judge (OnIntervalTime), once.
    /// </summary>
    public class NotMulliganEndToJudgeChecker : NetworkBattleIntervalCheckerBase
    {
        private const float INTERVAL = 60.0f;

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
    public class NullNotMulliganEndToJudgeChecker : NotMulliganEndToJudgeChecker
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

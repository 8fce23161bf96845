/*
 * Times the wait for a judge result after turn end. Once 30 seconds have passed since the start
 * tick, it raises OnIntervalTime, resets the timer and stops checking.
 * NullReceiveTurnEndToJudgeResult overrides start, stop, finish and the check with empty bodies,
 * so it never raises the event.
 */
using System;
using Cute;
// using Balance;  (no such namespace; nothing here used it)

namespace Wizard
{
    public class ReceiveTurnEndToJudgeResult :  NetworkBattleIntervalCheckerBase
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

    public class NullReceiveTurnEndToJudgeResult : ReceiveTurnEndToJudgeResult
    {
        public override void StopChecker()
        {
        }

        protected override void IntervalCheck()
        {
        }

        public override void FinishChecker()
        {
        }

        public override void StartChecker(string log = "")
        {
        }
    }
}

using System;
using Cute;

namespace Wizard
{
    /// <summary>
    /// The opponent's turn has not ended in time (the turn time and a margin for the network):
    /// the opponent loses by time (OnIntervalTime), once.
    /// </summary>
    public class NotTurnEndToLoseChecker : NetworkBattleIntervalCheckerBase
    {
        /// <summary>Seconds allowed on top of the turn time.</summary>
        private const float MARGIN = 30.0f;

        protected readonly NetworkBattleManagerBase _battleMgr;

        public event Action OnIntervalTime;

        public NotTurnEndToLoseChecker(NetworkBattleManagerBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        protected override void IntervalCheck()
        {
            base.IntervalCheck();
            if (_battleMgr.IsBattleEnd)
            {
                StopChecker();
                return;
            }
            if (NetworkUtility.GetTimeSpanSecond(startTick) >= TurnEndTimeController.TURN_TIME + MARGIN)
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
    public class NullNotTurnEndToLoseChecker : NotTurnEndToLoseChecker
    {
        public NullNotTurnEndToLoseChecker(NetworkBattleManagerBase battleMgr) : base(battleMgr)
        {
        }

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

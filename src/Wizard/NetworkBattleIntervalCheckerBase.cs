using Cute;

namespace Wizard
{
    /// <summary>
    /// A timer that a network battle checks at intervals (no answer from the opponent, no turn end,
    /// no result...): StartChecker starts counting from now, the battle manager calls Check every
    /// frame while the battle runs, and the derived checker decides in IntervalCheck how long is too long.
    /// </summary>
    public abstract class NetworkBattleIntervalCheckerBase
    {
        /// <summary>Ticks (TimeUtil.GetAbsoluteTime) when the count started; 0 while stopped.</summary>
        protected long startTick;

        /// <summary>What started the count last (for the trace log).</summary>
        protected string startLog = string.Empty;

        public bool IsChecking { get; private set; }

        public virtual void StartChecker(string log = "")
        {
            startLog = log ?? string.Empty;
            startTick = TimeUtil.GetAbsoluteTime().Ticks;
            IsChecking = true;
        }

        public virtual void StopChecker()
        {
            IsChecking = false;
        }

        /// <summary>The battle is over: stop and forget the count.</summary>
        public virtual void FinishChecker()
        {
            StopChecker();
            InitTimer();
        }

        /// <summary>Called by the battle manager each frame; checks only while counting.</summary>
        public void Check()
        {
            if (IsChecking)
            {
                IntervalCheck();
            }
        }

        protected virtual void IntervalCheck()
        {
        }

        protected void InitTimer()
        {
            startTick = 0;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// A countdown advanced by its owner; when the time is used up it calls its action once.
    /// Reset starts the count again from the full time.
    /// </summary>
    public class Timer
    {
        private readonly float _time;

        private readonly Action _onFinish;

        public float RemainingTime { get; private set; }

        public bool IsFinished { get; private set; }

        public Timer(float time, Action onFinish)
        {
            _time = time;
            _onFinish = onFinish;
            RemainingTime = time;
        }

        public void Reset()
        {
            RemainingTime = _time;
            IsFinished = false;
        }

        public void ManualUpdate(float deltaTime)
        {
            if (IsFinished)
            {
                return;
            }

            RemainingTime -= deltaTime;

            if (RemainingTime <= 0.0f)
            {
                ForceFinish();
            }
        }

        public void ForceFinish()
        {
            if (IsFinished)
            {
                return;
            }

            RemainingTime = 0.0f;
            IsFinished = true;
            _onFinish?.Invoke();
        }
    }

    /// <summary>
    /// Runs the player's timers: each update advances them all and drops the finished ones.
    /// </summary>
    public class TimerManager
    {
        private readonly List<Timer> _timers = new List<Timer>();

        public Timer AddTimer(float time, Action onFinish)
        {
            var timer = new Timer(time, onFinish);
            _timers.Add(timer);
            return timer;
        }

        public void RemoveTimers(IEnumerable<Timer> timers)
        {
            foreach (var timer in timers.ToList())
            {
                _timers.Remove(timer);
            }
        }

        /// <summary>
        /// Timers added by a finishing timer's action wait for the next update.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            foreach (var timer in _timers.ToList())
            {
                timer.ManualUpdate(deltaTime);
            }

            _timers.RemoveAll(x => x.IsFinished);
        }

        /// <summary>
        /// Fires every pending timer at once, including ones that the fired actions add.
        /// </summary>
        public void ForceFinishAll()
        {
            while (_timers.Count > 0)
            {
                var timers = _timers.ToList();
                _timers.Clear();

                foreach (var timer in timers)
                {
                    timer.ForceFinish();
                }
            }
        }
    }
}

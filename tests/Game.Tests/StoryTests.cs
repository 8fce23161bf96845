using System.Collections.Generic;
using UnityEngine;
using Wizard.Scenario2.Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The story job's scenario player rests on its state machines and timers. (Playing a whole
    /// scenario through Wizard.Scenario2.Player.Player needs UIManager, GameMgr, Cute.Toolbox and
    /// Cute.Utility in the build; see the README's left-out list.)
    /// </summary>
    public class StoryTests
    {
        /// <summary>
        /// Advances the player's timers each frame with the frame time, as the player's Update does.
        /// </summary>
        private class TimerDriver : MonoBehaviour
        {
            public TimerManager Timers = new TimerManager();

            private void Update()
            {
                Timers.ManualUpdate(Time.deltaTime);
            }
        }

        private static StateMachine<ExecutionStateType, ExecutionTriggerType> CreateLastLineMachine()
        {
            // The tail of the player's execution states: the last line types out, reverberates,
            // waits for a click and ends.
            var states = new[]
            {
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.AllCommandsEnd,
                    Transition.Create(ExecutionTriggerType.TypewriterStart, ExecutionStateType.LastTypewriterEndWait)),
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.LastTypewriterEndWait,
                    Transition.Create(ExecutionTriggerType.TypewriterEnd, ExecutionStateType.ReverberationEndWait)),
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.ReverberationEndWait,
                    Transition.Create(ExecutionTriggerType.ReverberationEnd, ExecutionStateType.LastClickWait)),
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.LastClickWait,
                    Transition.Create(ExecutionTriggerType.Click, ExecutionStateType.AllEnd)),
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.AllEnd),
            };
            return StateMachine.Create(states, ExecutionStateType.AllCommandsEnd);
        }

        [Fact]
        public void LastLine_TypesOut_Reverberates_ThenAClickEndsTheScenario_InThePlayerLoop()
        {
            var machine = CreateLastLineMachine();
            var driver = new GameObject("player").AddComponent<TimerDriver>();
            var ended = false;
            machine.GetState(ExecutionStateType.ReverberationEndWait).OnEnter += () =>
                driver.Timers.AddTimer(1.8f, () => machine.SetTrigger(ExecutionTriggerType.ReverberationEnd));
            machine.GetState(ExecutionStateType.AllEnd).OnEnter += () => ended = true;

            machine.SetTrigger(ExecutionTriggerType.TypewriterStart);
            // A click while the text types has no route and is ignored.
            Assert.False(machine.SetTrigger(ExecutionTriggerType.Click));
            machine.SetTrigger(ExecutionTriggerType.TypewriterEnd);
            Assert.Equal(ExecutionStateType.ReverberationEndWait, machine.CurrentStateType);

            PlayerLoopRunner.RunFrames(30);
            Assert.Equal(ExecutionStateType.ReverberationEndWait, machine.CurrentStateType);
            Assert.True(PlayerLoopRunner.RunUntil(() => machine.CurrentStateType == ExecutionStateType.LastClickWait, 60));

            machine.SetTrigger(ExecutionTriggerType.Click);
            Assert.True(ended);
            Object.DestroyImmediate(driver.gameObject);
        }

        [Fact]
        public void Skip_FiresPendingTimers_AndTheTimersTheyStart()
        {
            var timers = new TimerManager();
            var fired = new List<string>();
            timers.AddTimer(5f, () =>
            {
                fired.Add("reverberation");
                timers.AddTimer(3f, () => fired.Add("additional"));
            });
            var dropped = timers.AddTimer(1f, () => fired.Add("delayed"));
            timers.RemoveTimers(new[] { dropped });

            timers.ForceFinishAll();

            Assert.Equal(new[] { "reverberation", "additional" }, fired);
        }

        [Fact]
        public void AutoReadTimer_RestartsFromItsFullTime_OnReset()
        {
            var clicks = 0;
            var timer = new Wizard.Scenario2.Player.Timer(1f, () => clicks++);
            timer.ManualUpdate(0.9f);
            timer.Reset();
            timer.ManualUpdate(0.9f);
            Assert.Equal(0, clicks);
            timer.ManualUpdate(0.2f);
            Assert.Equal(1, clicks);
        }
    }
}

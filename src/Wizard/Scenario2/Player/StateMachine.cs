using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Holds the states and the current one; a trigger moves it along the current state's route
    /// for that trigger, calling OnExit of the old state and OnEnter of the new one.
    /// </summary>
    public class StateMachine<TState, TTrigger> where TState : struct, Enum where TTrigger : struct, Enum
    {
        private readonly Dictionary<TState, State<TState, TTrigger>> _states;

        private State<TState, TTrigger> _currentState;

        public TState CurrentStateType => _currentState.StateType;

        public StateMachine(IEnumerable<State<TState, TTrigger>> states, TState firstStateType)
        {
            _states = states.ToDictionary(x => x.StateType, x => x);
            _currentState = _states[firstStateType];
        }

        public State<TState, TTrigger> GetState(TState stateType)
        {
            return _states[stateType];
        }

        /// <summary>
        /// A trigger with no route from the current state is ignored. Returns whether the state
        /// changed.
        /// </summary>
        public bool SetTrigger(TTrigger triggerType)
        {
            var nextStateType = _currentState.FindNextStateType(triggerType);

            if (nextStateType == null)
            {
                return false;
            }

            ChangeState(nextStateType.Value);
            return true;
        }

        /// <summary>
        /// Moves to the state whether or not a route leads there.
        /// </summary>
        public void ForceChangeState(TState stateType)
        {
            ChangeState(stateType);
        }

        private void ChangeState(TState stateType)
        {
            var prevState = _currentState;
            _currentState = _states[stateType];

            prevState.OnExit?.Invoke();
            _currentState.OnEnter?.Invoke();
        }
    }

    public static class StateMachine
    {
        public static StateMachine<TState, TTrigger> Create<TState, TTrigger>(IEnumerable<State<TState, TTrigger>> states, TState firstStateType)
            where TState : struct, Enum where TTrigger : struct, Enum
        {
            return new StateMachine<TState, TTrigger>(states, firstStateType);
        }
    }
}

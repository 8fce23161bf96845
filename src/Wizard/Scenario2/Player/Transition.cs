using System;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// One route out of a state: the trigger that takes it and the state it leads to.
    /// </summary>
    public class Transition<TState, TTrigger> where TState : struct, Enum where TTrigger : struct, Enum
    {
        public TTrigger TriggerType { get; }

        public TState NextStateType { get; }

        public Transition(TTrigger triggerType, TState nextStateType)
        {
            TriggerType = triggerType;
            NextStateType = nextStateType;
        }
    }

    /// <summary>
    /// Builds transitions with the type arguments inferred from the call.
    /// </summary>
    public static class Transition
    {
        public static Transition<TState, TTrigger> Create<TState, TTrigger>(TTrigger triggerType, TState nextStateType)
            where TState : struct, Enum where TTrigger : struct, Enum
        {
            return new Transition<TState, TTrigger>(triggerType, nextStateType);
        }
    }
}

/*
 * Base for command argument classes: it holds the delay settings that commands share and sends
 * each parsed argument to its setter by numeric key.
 */
using System.Collections.Generic;
using System;

namespace Wizard.ScenarioCommand
{
    public abstract class CommandArgsBase
    {
        public float DelayTimeSec { get; private set; }
        public bool IsCancelDelayExec { get; private set; }

        protected void SetArgs(Action<string>[] setFuncs, Dictionary<int, string> argDatas)
        {
            foreach (var pair in argDatas)
            {
                // The key indexes setFuncs directly. A key past the array's end throws, and a key
                // that is absent leaves its property at its default.
                setFuncs[pair.Key].Invoke(pair.Value);
            }
        }

        protected void SetDelayTime(string value)
        {
            DelayTimeSec = float.Parse(value);
        }

        protected void SetIsCancelDelayExec(string value)
        {
            // An argument of 0 sets the flag; any other integer clears it.
            IsCancelDelayExec = (int.Parse(value) == 0);
        }
    }
}

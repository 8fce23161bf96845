/*
 * Parses fade arguments by key: 0 duration in seconds, 1 delay time, 2 cancel-delay flag. The last
 * two go through the shared base setters.
 */
using System.Collections.Generic;
using System;

namespace Wizard.ScenarioCommand
{
    public class FadeCommandArgs : CommandArgsBase
    {
        public float TimeSec { get; private set; }

        public FadeCommandArgs(Dictionary<int, string> argDatas)
        {
            Action<string>[] setFuncs = {
                (value) => { TimeSec               = float.Parse(value); },
                (value) => { SetDelayTime(value); },
                (value) => { SetIsCancelDelayExec(value); }
            };

            SetArgs(setFuncs, argDatas);
        }
    }
}

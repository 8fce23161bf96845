/*
 * Parses movie playback arguments by key: 0 movie id, 1 delay time, 2 cancel-delay flag.
 */
using System.Collections.Generic;
using System;

namespace Wizard.ScenarioCommand
{
    public class MoviePlayCommandArgs : CommandArgsBase
    {
        public string ID { get; private set; }

        public MoviePlayCommandArgs(Dictionary<int, string> argDatas)
        {
            Action<string>[] setFuncs = {
                (value) => { ID                 = value; },
                (value) => { SetDelayTime(value); },
                (value) => { SetIsCancelDelayExec(value); }
            };

            SetArgs(setFuncs, argDatas);
        }
    }
}

/*
 * Parses movie volume arguments by key: 0 volume as a float, 1 delay time, 2 cancel-delay flag.
 */
using System.Collections.Generic;
using System;

namespace Wizard.ScenarioCommand
{
    public class MovieVolumeCommandArgs : CommandArgsBase
    {
        public float Volume { get; private set; }

        public MovieVolumeCommandArgs(Dictionary<int, string> argDatas)
        {
            Action<string>[] setFuncs = {
                (value) => { Volume               = float.Parse(value); },
                (value) => { SetDelayTime(value); },
                (value) => { SetIsCancelDelayExec(value); }
            };

            SetArgs(setFuncs, argDatas);
        }
    }
}

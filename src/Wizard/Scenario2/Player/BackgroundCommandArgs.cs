/*
 * Parses a background command's numbered string arguments into a define id, optional RGB
 * clear-color channels, an execution delay and a cancel flag, using each key as an index into a
 * table of setters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    public class BackgroundCommandArgs
    {
        public string DefineId { get; private set; }
        public float? R { get; private set; }
        public float? G { get; private set; }
        public float? B { get; private set; }
        public float ExecutionDelayTime { get; private set; }
        public bool IsCancelDelayExecution { get; private set; }

        public BackgroundCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // Keys 1 to 3 fill R, G and B, and each stays null when absent so the command leaves
            // that channel alone. Floats use invariant culture, and key 5 gives true only for the
            // value 0.
            Action<string>[] argFuncs =
            {
                x => { DefineId = x; },
                x => { R = float.Parse(x, CultureInfo.InvariantCulture); },
                x => { G = float.Parse(x, CultureInfo.InvariantCulture); },
                x => { B = float.Parse(x, CultureInfo.InvariantCulture); },
                x => { ExecutionDelayTime = float.Parse(x, CultureInfo.InvariantCulture); },
                x => { IsCancelDelayExecution = int.Parse(x) == 0; } 
            };

            foreach (var arg in argDict)
            {
                argFuncs[arg.Key](arg.Value);
            }
        }
    }
}

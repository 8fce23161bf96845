/*
 * Parses a shake command's numbered string arguments into a data id, an execution delay and a
 * cancel flag, with each dictionary key indexing a table of setters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    public class BackgroundShakeCommandArgs
    {
        public string DataId { get; private set; }
        public float ExecutionDelayTime { get; private set; }
        public bool IsCancelDelayExecution { get; private set; }

        public BackgroundShakeCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // Key 1 parses with invariant culture, key 2 gives true only for the value 0, and any
            // key above 2 throws.
            Action<string>[] argFuncs =
            {
                x => { DataId = x; },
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

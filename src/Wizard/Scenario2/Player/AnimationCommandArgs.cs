/*
 * Turns a command's numbered string arguments into a prefab name, an execution delay and a cancel
 * flag, using each dictionary key as an index into a table of setters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    public class AnimationCommandArgs
    {
        public string PrefabName { get; private set; }
        public float ExecutionDelayTime { get; private set; }
        public bool IsCancelDelayExecution { get; private set; }

        public AnimationCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // Key 0 keeps the text as it is, key 1 parses with invariant culture so "0.5" reads as
            // 0.5 in any locale, and key 2 gives true only for the value 0.
            Action<string>[] argFuncs =
            {
                x => { PrefabName = x; },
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

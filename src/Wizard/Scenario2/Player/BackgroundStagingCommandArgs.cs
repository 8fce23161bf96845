/*
 * Turns a positional argument dictionary into typed staging command settings, with each key used
 * as an index into a table of setters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// アビサル背景演出設定コマンド引数
    /// </summary>
    public class BackgroundStagingCommandArgs
    {
        /// <summary>プレハブ名</summary>
        public string PrefabName { get; private set; }
        /// <summary>実行遅ら秒数</summary>
        public float ExecutionDelayTime { get; private set; }
        /// <summary>次の行に移動時、遅ら実行を中止するかどうか</summary>
        public bool IsCancelDelayExecution { get; private set; }

        public BackgroundStagingCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // Index 0 sets the prefab name. Index 1 parses the delay with invariant culture, so
            // "0.5" reads the same in any locale. Index 2 is true only when it equals
            // CancelDelayExecutionType.Cancel.
            var actionList = new Action<string>[]
            {
                value => PrefabName = value,
                value => ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => IsCancelDelayExecution = int.Parse(value) == (int)CancelDelayExecutionType.Cancel,
            };

            foreach (var arg in argDict)
            {
                // Missing keys keep their defaults (null, 0, false). A key above 2 throws
                // IndexOutOfRangeException, and an unparsable number throws FormatException.
                actionList[arg.Key].Invoke(arg.Value);
            }
        }
    }
}

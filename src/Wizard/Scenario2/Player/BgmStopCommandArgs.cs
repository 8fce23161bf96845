/*
 * Parses the stop command's arguments: key 0 is the fade-out time, 1 the delay and 2 the cancel
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// BGM停止コマンド引数
    /// </summary>
    public class BgmStopCommandArgs
    {
        /// <summary>停止時のフェードアウト時間</summary>
        public float? FadeOutTime { get; private set; }
        /// <summary>実行遅ら秒数</summary>
        public float ExecutionDelayTime { get; private set; }
        /// <summary>次の行に移動時、遅ら実行を中止するかどうか</summary>
        public bool IsCancelDelayExecution { get; private set; }

        public BgmStopCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // FadeOutTime stays null when key 0 is missing. Floats are read with invariant
            // culture.
            var actionList = new Action<string>[]
            {
                value => FadeOutTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => IsCancelDelayExecution = int.Parse(value) == (int)CancelDelayExecutionType.Cancel,
            };

            foreach (var arg in argDict)
            {
                // A key above 2 throws IndexOutOfRangeException, and an unparsable value throws
                // FormatException.
                actionList[arg.Key].Invoke(arg.Value);
            }
        }
    }
}

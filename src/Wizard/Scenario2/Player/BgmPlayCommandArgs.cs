/*
 * Parses the BGM play command's positional arguments: key 0 is the definition ID, 1 the start
 * time, 2 the optional fade-in, 3 the delay and 4 the cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// BGM再生コマンド引数
    /// </summary>
    public class BgmPlayCommandArgs
    {
        /// <summary>定義ID</summary>
        public string DefineId { get; private set; }
        /// <summary>開始時間</summary>
        public float StartTime { get; private set; }
        /// <summary>再生時のフェードイン時間</summary>
        public float? FadeInTime { get; private set; }
        /// <summary>実行遅ら秒数</summary>
        public float ExecutionDelayTime { get; private set; }
        /// <summary>次の行に移動時、遅ら実行を中止するかどうか</summary>
        public bool IsCancelDelayExecution { get; private set; }

        public BgmPlayCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // Numbers are parsed with invariant culture, so the decimal mark is always '.', and an
            // unparsable value throws FormatException. FadeInTime stays null unless key 2 is
            // present.
            var actionList = new Action<string>[]
            {
                value => DefineId = value,
                value => StartTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => FadeInTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => IsCancelDelayExecution = int.Parse(value) == (int)CancelDelayExecutionType.Cancel,
            };

            foreach (var arg in argDict)
            {
                // Keys above 4 throw IndexOutOfRangeException.
                actionList[arg.Key].Invoke(arg.Value);
            }
        }
    }
}

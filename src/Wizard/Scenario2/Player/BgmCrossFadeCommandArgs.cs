/*
 * Parses the cross-fade command's positional arguments, mapping keys 0 to 5 onto the definition
 * ID, start time, fade-out time, fade-in time, delay and cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// BGMクロスフェードコマンド引数
    /// </summary>
    public class BgmCrossFadeCommandArgs
    {
        /// <summary>定義ID</summary>
        public string DefineId { get; private set; }
        /// <summary>開始時間</summary>
        public float StartTime { get; private set; }
        /// <summary>先行要素のフェードアウト時間</summary>
        public float? FadeOutTime { get; private set; }
        /// <summary>後続要素のフェードイン時間</summary>
        public float? FadeInTime { get; private set; }
        /// <summary>実行遅ら秒数</summary>
        public float ExecutionDelayTime { get; private set; }
        /// <summary>次の行に移動時、遅ら実行を中止するかどうか</summary>
        public bool IsCancelDelayExecution { get; private set; }

        public BgmCrossFadeCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // The fade times are nullable, so a missing key 2 or 3 leaves them null, while a
            // missing start time or delay leaves 0. Floats use invariant culture. The cancel flag
            // is true only when the integer equals CancelDelayExecutionType.Cancel.
            var actionList = new Action<string>[]
            {
                value => DefineId = value,
                value => StartTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => FadeOutTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => FadeInTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => IsCancelDelayExecution = int.Parse(value) == (int)CancelDelayExecutionType.Cancel,
            };

            foreach (var arg in argDict)
            {
                // A key of 6 or more throws IndexOutOfRangeException, and a malformed number
                // throws FormatException.
                actionList[arg.Key].Invoke(arg.Value);
            }
        }
    }
}

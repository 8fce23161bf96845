/*
 * Parses the volume command's arguments: key 0 is the volume, 1 the delay and 2 the cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// BGM音量コマンド引数
    /// </summary>
    public class BgmVolumeCommandArgs
    {
        /// <summary>音量</summary>
        public float Volume { get; private set; }
        /// <summary>実行遅ら秒数</summary>
        public float ExecutionDelayTime { get; private set; }
        /// <summary>次の行に移動時、遅ら実行を中止するかどうか</summary>
        public bool IsCancelDelayExecution { get; private set; }

        public BgmVolumeCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // Volume is not nullable, so a missing key 0 yields 0. Floats use invariant culture,
            // and a bad value throws FormatException.
            var actionList = new Action<string>[]
            {
                value => Volume = float.Parse(value, CultureInfo.InvariantCulture),
                value => ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => IsCancelDelayExecution = int.Parse(value) == (int)CancelDelayExecutionType.Cancel,
            };

            foreach (var arg in argDict)
            {
                // Keys above 2 throw IndexOutOfRangeException.
                actionList[arg.Key].Invoke(arg.Value);
            }
        }
    }
}

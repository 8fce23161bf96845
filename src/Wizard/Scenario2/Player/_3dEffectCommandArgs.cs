/*
 * Parses a 3D effect command's arguments, given as strings keyed by position, into properties.
 * Only keys present in the dictionary are assigned. Missing transform and activity values stay
 * null, while the delay defaults to 0 and the cancel flag to false.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// 3D演出コマンドのDefineのデータパスに対する引数を扱うクラス
    /// </summary>
    public class _3dEffectCommandArgs
    {
        public string DefineId { get; private set; }

        public bool? IsActive { get; private set; }

        public float? PositionX { get; private set; }

        public float? PositionY { get; private set; }

        public float? PositionZ { get; private set; }

        public float? RotationX { get; private set; }

        public float? RotationY { get; private set; }

        public float? RotationZ { get; private set; }

        public float? Scale { get; private set; }

        public float ExecutionDelayTime { get; private set; }

        public bool IsCancelDelayExecution { get; private set; }

        public _3dEffectCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // The array index is the argument key. Key 2 is read but ignored, and a key outside 0
            // to 11 throws IndexOutOfRangeException. Malformed numbers throw from Parse.
            var parseActionList = new System.Action<string>[]
            {
                value => DefineId = value,
                value => IsActive = int.Parse(value) == 0,
                value => { },
                value => PositionX = float.Parse(value, CultureInfo.InvariantCulture),
                value => PositionY = float.Parse(value, CultureInfo.InvariantCulture),
                value => PositionZ = float.Parse(value, CultureInfo.InvariantCulture),
                value => RotationX = float.Parse(value, CultureInfo.InvariantCulture),
                value => RotationY = float.Parse(value, CultureInfo.InvariantCulture),
                value => RotationZ = float.Parse(value, CultureInfo.InvariantCulture),
                value => Scale = float.Parse(value, CultureInfo.InvariantCulture),
                value => ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => IsCancelDelayExecution = int.Parse(value) == 0
            };

            foreach (var arg in argDict)
            {
                parseActionList[arg.Key](arg.Value);
            }
        }
    }
}

/*
 * Parses the character effect command's positional arguments into nullable settings. Its key
 * layout differs from the character command's, so indexes must not be copied between the two.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// キャラクター演出設定コマンド引数
    /// </summary>
    public class CharacterEffectCommandArgs
    {
        /// <summary>定義ID</summary>
        public string DefineId { get; private set; }
        /// <summary>状態</summary>
        public bool? IsActive { get; private set; }
        /// <summary>見え方</summary>
        public bool? IsVisible { get; private set; }
        /// <summary>位置(X座標)</summary>
        public float? PositionX { get; private set; }
        /// <summary>位置(Y座標)</summary>
        public float? PositionY { get; private set; }
        /// <summary>向き</summary>
        public bool? IsHorizontalDirectionDefault { get; private set; }
        /// <summary>拡縮</summary>
        public float? Scale { get; private set; }
        /// <summary>表示順</summary>
        public int? SortingLayerIndex { get; private set; }
        /// <summary>連動キャラクターID</summary>
        public string FolloweeCharacterId { get; private set; }
        /// <summary>実行遅ら秒数</summary>
        public float ExecutionDelayTime { get; private set; }
        /// <summary>次の行に移動時、遅ら実行を中止するかどうか</summary>
        public bool IsCancelDelayExecution { get; private set; }

        public CharacterEffectCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // Keys 0 and 15 are ignored. Key 1 is the definition ID, 2 the active flag, 5 and 6 X
            // and Y, 7 the direction flag, 8 the scale, 9 the followee ID, 12 the sorting layer
            // index, 13 the delay, 14 the visible flag and 16 the cancel flag. Keys 3, 4, 10, 11
            // and 17 to 19 throw NotSupportedException, and 20 or more throw
            // IndexOutOfRangeException.
            var actionList = new Action<string>[]
            {
                value => { },
                value => DefineId = value,
                value => IsActive = int.Parse(value) == (int)IsActiveType.Enable,
                value => throw new NotSupportedException(),
                value => throw new NotSupportedException(),
                value => PositionX = float.Parse(value, CultureInfo.InvariantCulture),
                value => PositionY = float.Parse(value, CultureInfo.InvariantCulture),
                value => IsHorizontalDirectionDefault = int.Parse(value) == (int)HorizontalDirectionDefaultFlag.Default,
                value =>
                {
                    // A scale that fails to parse is dropped silently, and Scale stays null.
                    if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsedScale))
                    {
                        Scale = parsedScale;
                    }
                },
                value => FolloweeCharacterId = value,
                value => throw new NotSupportedException(),
                value => throw new NotSupportedException(),
                value => SortingLayerIndex = int.Parse(value),
                value => ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => IsVisible = int.Parse(value) == (int)IsVisibleType.Visible,
                value => { },
                value => IsCancelDelayExecution = int.Parse(value) == (int)CancelDelayExecutionType.Cancel,
                value => throw new NotSupportedException(),
                value => throw new NotSupportedException(),
                value => throw new NotSupportedException(),
            };

            foreach (var arg in argDict)
            {
                // Other numeric fields throw FormatException on bad input, so one malformed
                // argument aborts construction of both this object and the command.
                actionList[arg.Key].Invoke(arg.Value);
            }
        }
    }
}

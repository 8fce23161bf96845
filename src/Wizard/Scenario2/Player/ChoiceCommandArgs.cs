/*
 * Parses the choice command's positional arguments: key 0 is the text ID, 1 the jump tag, 2 the
 * ending type, 3 the unlock chapter ID and 4 the display condition.
 */
using System;
using System.Collections.Generic;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// 選択肢設定コマンド引数
    /// </summary>
    public class ChoiceCommandArgs
    {
        /// <summary>選択肢テキストID</summary>
        public string TextId { get; private set; }
        /// <summary>ジャンプ先のシナリオタグ</summary>
        public string JumpDestinationTag { get; private set; }
        /// <summary>エンディング種別</summary>
        public ScenarioEndingType EndingType { get; private set; } = ScenarioEndingType.Normal;
        /// <summary>選択肢選択後解除章ID</summary>
        public string UnlockChapterId { get; private set; }
        /// <summary>表示条件</summary>
        public ChoiceDisplayCondition DisplayCondition { get; private set; }

        public ChoiceCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // Ending type and display condition are integer casts to enums with no range check, so
            // unknown values pass here; ChoiceCommand.CanDisplay rejects unknown conditions.
            // EndingType stays Normal when key 2 is missing.
            var actionList = new Action<string>[]
            {
                value => TextId = value,
                value => JumpDestinationTag = value,
                value => EndingType = (ScenarioEndingType)int.Parse(value),
                value => UnlockChapterId = value,
                value => DisplayCondition = (ChoiceDisplayCondition)int.Parse(value),
            };

            foreach (var arg in argDict)
            {
                // Keys above 4 throw IndexOutOfRangeException, and a non-integer in key 2 or 4
                // throws FormatException.
                actionList[arg.Key].Invoke(arg.Value);
            }
        }
    }
}

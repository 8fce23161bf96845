/*
 * Parses the character command's positional arguments into nullable settings, so Execute can tell
 * an absent value (null) from a given one. Skin IDs are normalized before they are stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// キャラクター設定コマンド引数
    /// </summary>
    public class CharacterCommandArgs
    {
        /// <summary>定義ID</summary>
        public string DefineId { get; private set; }
        /// <summary>状態</summary>
        public bool? IsActive { get; private set; }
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
        /// <summary>現在のスキン状態</summary>
        public string Skin { get; private set; }
        /// <summary>現在のモーション状態</summary>
        public string Motion { get; private set; }
        /// <summary>次のセリフ再生終了のタイミングで現在のスキン状態</summary>
        public string SkinOnEndVoice { get; private set; }
        /// <summary>次のセリフ再生終了のタイミングで現在のモーション状態</summary>
        public string MotionOnEndVoice { get; private set; }
        /// <summary>実行遅ら秒数</summary>
        public float ExecutionDelayTime { get; private set; }
        /// <summary>次の行に移動時、遅ら実行を中止するかどうか</summary>
        public bool IsCancelDelayExecution { get; private set; }

        public CharacterCommandArgs(IReadOnlyDictionary<int, string> argDict)
        {
            // Keys map by array position: 0 definition ID, 1 active flag, 4 and 5 X and Y, 6
            // sorting layer index, 7 direction flag, 8 scale, 9 skin, 10 motion, 11 and 12 the
            // end-of-voice skin and motion, 13 delay, 15 cancel flag. Key 14 is accepted and
            // ignored. Keys 2, 3, 16, 17 and 18 throw NotSupportedException, and 19 or more throw
            // IndexOutOfRangeException.
            var actionList = new Action<string>[]
            {
                value => DefineId = value,
                value => IsActive = int.Parse(value) == (int)IsActiveType.Enable,
                value => throw new NotSupportedException(),
                value => throw new NotSupportedException(),
                value => PositionX = float.Parse(value, CultureInfo.InvariantCulture),
                value => PositionY = float.Parse(value, CultureInfo.InvariantCulture),
                value => SortingLayerIndex = int.Parse(value),
                value => IsHorizontalDirectionDefault = int.Parse(value) == (int)HorizontalDirectionDefaultFlag.Default,
                value =>
                {
                    // Unlike the other numbers, a bad scale does not throw: TryParse fails and
                    // Scale stays null, so Execute leaves the scale unchanged.
                    if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsedScale))
                    {
                        Scale = parsedScale;
                    }
                },
                value => Skin = CorrectSkinId(value),
                value => Motion = value,
                value => SkinOnEndVoice = CorrectSkinId(value),
                value => MotionOnEndVoice = value,
                value => ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
                value => { },
                value => IsCancelDelayExecution = int.Parse(value) == (int)CancelDelayExecutionType.Cancel,
                value => throw new NotSupportedException(),
                value => throw new NotSupportedException(),
                value => throw new NotSupportedException(),
            };

            foreach (var arg in argDict)
            {
                // Each setter touches only its own property, so the enumeration order of the keys
                // does not change the result.
                actionList[arg.Key].Invoke(arg.Value);
            }
        }

        /// <summary>
        /// スキンIDを修正
        /// </summary>
        /// <remarks>
        /// 既存のシナリオ効果表に誤入力が含まれている場合があるので修正を行う。
        /// 書式が正しい場合は修正しない。
        /// 不正な場合はキャラクターIDと口の状態IDから作り直す。
        /// </remarks>
        private static string CorrectSkinId(string skinId)
        {
            // 書式
            var regex = new Regex($@"^\d\d\d{CharacterSpine.SKIN_ID_SEPARATOR}\d\d$");
            // A well-formed ID is three digits, SKIN_ID_SEPARATOR, then two digits, and it must
            // match the whole string.
            if (regex.Match(skinId).Success)
            {
                // 正しいので、修正せずそのまま返す
                return skinId;
            }

            // Substring throws ArgumentOutOfRangeException for values shorter than three
            // characters. The rebuilt ID keeps only these first three characters as the character
            // ID.
            var charaId = skinId.Substring(0, 3);   // キャラクターID
            // Only two mouth states survive the repair: TALK_MOUSE_ID when the text contains the
            // separator followed by it, otherwise CLOSE_MOUSE_ID. Any other suffix in a malformed
            // ID is dropped.
            var mouseId = skinId.Contains($"{CharacterSpine.SKIN_ID_SEPARATOR}{CharacterSpine.TALK_MOUSE_ID}") ? CharacterSpine.TALK_MOUSE_ID : CharacterSpine.CLOSE_MOUSE_ID;
            return $"{charaId}{CharacterSpine.SKIN_ID_SEPARATOR}{mouseId}";
        }
    }
}

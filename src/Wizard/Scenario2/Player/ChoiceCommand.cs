/*
 * Prepares choice data for the caller; Execute itself is empty. The constructor parses the
 * arguments and checks the display condition. Only when the condition passes does it look up the
 * choice text and log text, check whether the unlock chapter was already unlocked, and mark the
 * command as ending skip at a choice.
 */
using System;
using System.Linq;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// 選択肢設定コマンドを実行する。主なコマンドの実行は呼び出し元が行える形で返却する。
    /// </summary>
    public class ChoiceCommand : CommandBase
    {
        /// <summary>
        /// 表示条件を満たす場合のみ選択肢データを設定する。
        /// </summary>
        public ChoiceCommand(CommandCtorParameter parameter) : base(parameter)
        {
            var args = new ChoiceCommandArgs(parameter.CommandArgDict);

            // When the condition fails, the constructor returns with ChoiceData, ChoiceLogText and
            // SkipEndTiming left as the base set them.
            if (!CanDisplay(args.DisplayCondition, Player)) return;

            // 各種テキスト参照
            var textMasterDataRef = Player.MasterDataManager.IndividualTextMasterData;
            var textId = args.TextId;
            var choiceText = textMasterDataRef.GetMessageWindowText(textId);
            var unlockChapterId = args.UnlockChapterId;
            var unlockedChaptersByChoice = Player.UnlockedChaptersByChoice;
            // A null UnlockedChaptersByChoice counts as not unlocked.
            var isUnlocked = unlockedChaptersByChoice != null && unlockedChaptersByChoice.Contains(unlockChapterId);

            // データ参照
            SkipEndTiming = SkipEndTiming.Choice;
            ChoiceData = new ChoiceData(choiceText, args.JumpDestinationTag, args.EndingType, unlockChapterId, isUnlocked);
            ChoiceLogText = textMasterDataRef.GetLogText(textId);
        }

        /// <summary>
        /// 選択肢が表示できるかの条件判定
        /// </summary>
        private static bool CanDisplay(ChoiceDisplayCondition condition, Player player)
        {
            switch (condition)
            {
                case ChoiceDisplayCondition.None: return true;
                case ChoiceDisplayCondition.AnotherEndingReleased: return player.IsReleasedAnotherEnding;
                // Any condition other than the two handled, including an unrecognized integer cast
                // from the script, throws NotSupportedException.
                default: throw new NotSupportedException();
            }
        }

        public override void Execute(bool isSkip) { }
    }
}

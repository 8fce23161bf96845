/*
 * Asks the player to confirm a skip, with a dialog whose content depends on where the skip would
 * stop. The public Open builds the dialog through the private Open, which dispatches on
 * SkipEndTiming, then routes the result. The first button reports true, while the second button
 * and closing without a choice both report false. The scenario-end and end-mark dialogs show the
 * route and summary title with the summary for the current half. The choice dialog shows fixed
 * system texts.
 */
using System;
using Cute;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
    //読み飛ばし確認ダイアログ
    public class SkipConfirmDialog
    {
        //終了タイミングごとに挙動を切り替える
        public static void Open(SkipEndTiming skipEndTiming, ScenarioInfo scenarioInfo, SummaryTextData summaryTextData, Action<bool> finishCallback)
        {
            var dialog = Open(skipEndTiming, scenarioInfo, summaryTextData);

            dialog.onPushButton1 += delegate
            {
                finishCallback.Call(true);
            };

            dialog.onPushButton2 += delegate
            {
                finishCallback.Call(false);
            };

            dialog.onCloseWithoutSelect += delegate
            {
                finishCallback.Call(false);
            };
        }

        private static DialogBase Open(SkipEndTiming skipEndTiming, ScenarioInfo scenarioInfo, SummaryTextData summaryTextData)
        {
            // An unlisted SkipEndTiming throws before any dialog exists, so finishCallback is
            // never called in that case.
            return skipEndTiming switch
            {
                SkipEndTiming.ScenarioEnd => OpenForScenarioEnd(scenarioInfo, summaryTextData),
                SkipEndTiming.Choice => OpenForChoice(),
                SkipEndTiming.EndMark => OpenForEndMark(scenarioInfo, summaryTextData),
                _ => throw new ArgumentOutOfRangeException(nameof(skipEndTiming))
            };
        }

        private static DialogBase OpenForScenarioEnd(ScenarioInfo scenarioInfo, SummaryTextData summaryTextData)
        {
            // 修練タイトルは基本的に何かしら入力されているので、空の場合の対応は行わない
            var title = scenarioInfo.RouteName != null ? $"{scenarioInfo.RouteName} {summaryTextData.Title}" : summaryTextData.Title;
            // IsFirstHalf decides which half's summary becomes the dialog body.
            var messageBody = scenarioInfo.IsFirstHalf ? summaryTextData.FirstHalfSummary : summaryTextData.SecondHalfSummary;

            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetTitleLabel(title);
            dialog.SetText(messageBody, true);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(Data.SystemText.Get("Scenario_0004"), null, null);
            // The scenario-end dialog silences the first button's click sound; the end-mark
            // dialog, built the same way otherwise, leaves it as is.
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            return dialog;
        }

        /// <summary>
        /// Needs no scenario data, since the title, body and button label all come from system text
        /// keys.
        /// </summary>
        private static DialogBase OpenForChoice()
        {
            var systemText = Data.SystemText;

            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetTitleLabel(systemText.Get("Scenario_0011"));
            dialog.SetText(systemText.Get("Scenario_0012"), false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Scenario_0013"), null, null);
            return dialog;
        }

        private static DialogBase OpenForEndMark(ScenarioInfo scenarioInfo, SummaryTextData summaryTextData)
        {
            var title = scenarioInfo.RouteName != null ? $"{scenarioInfo.RouteName} {summaryTextData.Title}" : summaryTextData.Title;
            var messageBody = scenarioInfo.IsFirstHalf ? summaryTextData.FirstHalfSummary : summaryTextData.SecondHalfSummary;

            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetTitleLabel(title);
            dialog.SetText(messageBody, true);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(Data.SystemText.Get("Scenario_0004"), null, null);
            return dialog;
        }
    }
}

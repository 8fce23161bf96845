/*
 * Opens a download confirmation that puts the caller's preformatted size text into a system-text
 * template and offers a blue action button and a cancel button. Only button 1 is wired, directly
 * through onPushButton1 to the caller's callback, and it plays no click sound at this level.
 */
using Cute;
using UnityEngine;
using Wizard.Dialog;

namespace Wizard.Story.ChapterSelection
{
    /// <summary>
    /// ダウンロード確認ダイアログを生成するクラス
    /// </summary>
    public class DownloadConfirmDialog
    {
        /// <summary>
        /// ダウンロード確認ダイアログを開く
        /// </summary>
        /// <param name="downloadSizeText">ダウンロード内容が表現された文言</param>
        /// <param name="nextButtonClickCallback">「次へ」ボタン押下時のコールバック</param>
        /// <returns>ダウンロード確認ダイアログ</returns>
        public static DialogBase Open(string downloadSizeText, System.Action nextButtonClickCallback)
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(systemText.Get("Story_0069"));
            dialog.SetText(systemText.Get("Story_0065", new[] { downloadSizeText }), false);
            dialog.SetScrollViewActive(false);
            dialog.onPushButton1 = () => { nextButtonClickCallback.Call(); };
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Story_0068"));
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            return dialog;
        }
    }
}

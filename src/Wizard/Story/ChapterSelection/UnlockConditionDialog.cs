/*
 * Builds the unlock-condition dialog in two forms, each placing the caller's condition text inside
 * the same system-text template under the same title. Open gives a plain OK dialog.
 * OpenForEventStory, used for event and collaboration story maps, adds a blue button that switches
 * to the quest selection page, alongside a cancel button.
 */
using Cute;
using UnityEngine;
using Wizard.Dialog;

namespace Wizard.Story.ChapterSelection
{
    /// <summary>
    /// 解放条件ダイアログを生成するクラス
    /// </summary>
    public class UnlockConditionDialog
    {
        /// <summary>
        /// 解放条件ダイアログを開く
        /// </summary>
        /// <param name="conditionText">解放条件の文言</param>
        /// <returns>解放条件ダイアログ</returns>
        public static DialogBase Open(string conditionText)
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(systemText.Get("Story_UnlockConditionDialog_Title"));
            dialog.SetText(systemText.Get("Story_UnlockConditionDialog_Text",new string[] {conditionText}), false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            return dialog;
        }
        
        /// <summary>
        /// イベント・コラボストーリーマップ用　解放条件ダイアログを開く
        /// </summary>
        /// <param name="conditionText">解放条件の文言</param>
        /// <returns>解放条件ダイアログ</returns>
        public static DialogBase OpenForEventStory(string conditionText)
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(systemText.Get("Story_UnlockConditionDialog_Title"));
            dialog.SetText(systemText.Get("Story_UnlockConditionDialog_Text",new string[] {conditionText}), false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Story_UnlockConditionDialog_QuestButton"));
            // Only button 1 gets an action, and it requests the scene change from UIManager
            // without closing the dialog itself.
            dialog.SetButtonDelegate(() =>
                {
                    // クエスト選択画面に移動
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.QuestSelectionPage);
                }
                ,  null,null,null);
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            return dialog;
        }
    }
}

/*
 * Builds the confirmation dialogs shown after a deck is picked for a story chapter, in three
 * forms: a plain confirmation, a confirmation with a download notice, and a battle-result version
 * of the download notice with an extra button. Each method creates a closable dialog through
 * UIManager and instantiates the shared DECK_SELECTIION_CONFIRM_DIALOG prefab as a child of it. It
 * then feeds the deck to that prefab's DeckDecisionUI and wires the buttons. In every form, button
 * 2 opens the card list through that DeckDecisionUI, and only the other buttons reach the caller's
 * callback. Each method returns the configured dialog and keeps no state.
 */
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard.Dialog;

namespace Wizard.Story.ChapterSelection
{
    using static Cute.Toolbox;
    /// <summary>
    /// デッキ決定選択ダイアログを生成するクラス
    /// </summary>
    public class DeckSelectionConfirmDialog
    {
        /// <summary>
        /// デッキ決定確認ダイアログを開く
        /// </summary>
        /// <param name="deckData">デッキデータ</param>
        /// <param name="nextButtonClickCallback">「次へ」ボタン押下時のコールバック</param>
        /// <returns>デッキ決定確認ダイアログ</returns>
        public static DialogBase OpenDeckConfirmDialog(DeckData deckData, System.Action nextButtonClickCallback)
        {
            var systemText = Data.SystemText;
            // Everything below configures this one dialog instance before it is returned.
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetTitleLabel(systemText.Get("Dia_DeckSelect_001_Title"));
            // The prefab is instantiated under the dialog's GameObject, so it lives inside the
            // dialog's hierarchy, and its DeckDecisionUI receives the deck next.
            var dialogContents =
                NGUITools.AddChild(dialog.gameObject,
                    ResourcesManager.LoadObject<GameObject>(ResourcesLoadPathDefine.DECK_SELECTIION_CONFIRM_DIALOG))
                    .GetComponent<DeckDecisionUI>();
            dialogContents.SetDeckData(deckData);
            // Only this form sets DeckName on the contents. The download forms blank the contents'
            // text and put the deck name into the dialog body instead.
            dialogContents.DeckName = deckData.GetDeckName();
            // Button 1 forwards to the caller's callback, and button 2 asks the contents to show
            // the deck's card list. The remaining two slots get no delegate.
            dialog.SetButtonDelegate(
                () => { nextButtonClickCallback.Call(); },
                () => { dialogContents.OnClickCreateCardList(); },
                null,
                null);
            // The blue first button and the gray second button match the two delegates above.
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            dialog.SetButtonText(systemText.Get("Common_0004"), systemText.Get("Card_0083"));
            // This flag is set together with button 2's card-list action; going by its name,
            // viewing the card list leaves this confirmation open.
            dialog.isNotCloseWindowButton2 = true;
            // Button 1 plays no click sound at this level, while button 2 plays the decide sound.
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
            return dialog;
        }

        /// <summary>
        /// デッキ決定＋手札内容ダウンロード確認ダイアログを開く
        /// </summary>
        /// <param name="deckData">デッキデータ</param>
        /// <param name="downloadSizeText">ダウンロード内容が表現された文言</param>
        /// <param name="nextButtonClickCallback">「次へ」ボタン押下時のコールバック</param>
        /// <returns>デッキ決定確認ダイアログ</returns>
        public static DialogBase OpenDeckAndDownloadConfirmDialog(DeckData deckData, string downloadSizeText, System.Action nextButtonClickCallback)
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            // Size M is one step up from the plain form's S, which leaves room for the three-part
            // body text.
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("Story_0069"));
            // The body joins three lookups: a fixed line, a line formatted with the deck name,
            // and, after a blank line, the download notice formatted with downloadSizeText. The
            // caller passes that size text in already formatted.
            dialog.SetText(systemText.Get("Card_0006") + "\n" +
                           systemText.Get("Card_0299", new[] {deckData.GetDeckName()}) + "\n\n" +
                           systemText.Get("Story_0065", new[] {downloadSizeText}), false);
            dialog.SetScrollViewActive(false);
            var dialogContents =
                NGUITools.AddChild(dialog.gameObject, ResourcesManager.LoadObject<GameObject>(ResourcesLoadPathDefine.DECK_SELECTIION_CONFIRM_DIALOG))
                    .GetComponent<DeckDecisionUI>();
            dialogContents.SetDeckData(deckData);
            // Both text fields of the contents are emptied, because the deck name is already part
            // of the dialog body above.
            dialogContents.SetText(string.Empty, string.Empty);
            dialog.SetButtonDelegate(
                () => { nextButtonClickCallback.Call(); },
                () => { dialogContents.OnClickCreateCardList(); },
                null,
                null);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            // Only the first button's label differs from the plain form; the second button keeps
            // the card-list label.
            dialog.SetButtonText(systemText.Get("Story_0068"), systemText.Get("Card_0083"));
            dialog.isNotCloseWindowButton2 = true;
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
            return dialog;
        }
        
        /// <summary>
        /// デッキ決定＋手札内容ダウンロード確認ダイアログを開く
        /// </summary>
        /// <param name="deckData">デッキデータ</param>
        /// <param name="downloadSizeText">ダウンロード内容が表現された文言</param>
        /// <param name="nextButtonClickCallback">「次へ」ボタン押下時のコールバック</param>
        /// <returns>デッキ決定確認ダイアログ</returns>
        public static DialogBase OpenDeckAndDownloadConfirmDialogForBattleResult(DeckData deckData, string downloadSizeText, System.Action<bool> nextButtonClickCallback)
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("Story_0069"));
            // The body matches OpenDeckAndDownloadConfirmDialog except that the last line uses a
            // different key for the battle-result flow.
            dialog.SetText(systemText.Get("Card_0006") + "\n" +
                           systemText.Get("Card_0299", new[] {deckData.GetDeckName()}) + "\n\n" +
                           systemText.Get("Story_0070", new[] {downloadSizeText}), false);
            dialog.SetScrollViewActive(false);
            var dialogContents = NGUITools.AddChild(dialog.gameObject, ResourcesManager.LoadObject<GameObject>(ResourcesLoadPathDefine.DECK_SELECTIION_CONFIRM_DIALOG)).GetComponent<DeckDecisionUI>();
            dialogContents.SetDeckData(deckData);
            dialogContents.SetText(string.Empty, string.Empty);
            // The callback receives false from button 1 and true from button 3, while button 2
            // again opens the card list. The caller can tell the two choices apart only by this
            // bool.
            dialog.SetButtonDelegate(
                () => { nextButtonClickCallback.Call(false); },
                () => { dialogContents.OnClickCreateCardList(); },
                () => { nextButtonClickCallback.Call(true); },
                null);
            // In the gray, gray, blue layout, the blue third button is the one that passes true.
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn_GrayBtn_BlueBtn);
            dialog.SetButtonText(
                systemText.Get("Story_0066"),
                systemText.Get("Card_0083"),
                systemText.Get("Story_0067"));
            dialog.isNotCloseWindowButton2 = true;
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;
            dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_DECIDE;
            // Button 3, like button 1, plays no click sound here, which leaves any sound to
            // whatever the callback does.
            dialog.ClickSe_Btn3 = Se.TYPE.NONE;
            return dialog;
        }
    }
}

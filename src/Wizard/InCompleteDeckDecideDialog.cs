/*
 * Handles a deck that cannot be used as chosen. A deck with no cards opens the deck creation menu,
 * which closes the deck list when it ends. A deck that fails IsUsable gets a dialog built from its
 * UnusableReason. A rental deck blocked by a maintenance card only sees a closable notice. Every
 * other reason gets a dialog with an edit button, which opens deck editing unless deck maintenance
 * is active. A deck that has cards and passes IsUsable gets no dialog at all.
 */
using Cute;
using static Cute.Toolbox;
// using Cute.Toolbox.NetworkManager;  (a field, not a namespace: NetworkUI is reached through NetworkManager below)
using System;
using static Wizard.Data;

namespace Wizard
{
    /// <summary>
    /// 使用不可なデッキを決定するダイアログ
    /// </summary>
    public static class InCompleteDeckDecideDialog
    {
        /// <summary>
        /// This value is higher than the depth of 15 used by CompleteDeckDecideDialog.
        /// </summary>
        private const int DIALOG_PANEL_DEPTH = 100;

        /// <summary>
        /// デッキ機能の機能別メンテナンスコード
        /// </summary>
        private const int DECK_MAINTENANCE_FUNCTION_CODE = 2019;

        /// <summary>
        /// ダイアログ作成
        /// </summary>
        /// <param name="dialogDeckList">デッキ選択ダイアログ</param>
        /// <param name="deck">選択したデッキ</param>
        /// <param name="conventionDeckList">遷移先イベントのコンバーションデッキリスト</param>
        /// <param name="canUseNonPossessionCard">非所持カードを使用可能かを判定するかのフラグ</param>
        /// <param name="unusableDeckChangeViewSceneAction">使用できないデッキの画面遷移処理</param>
        public static void Create(DialogBase dialogDeckList, DeckData deck, ConventionDeckList conventionDeckList = null, bool canUseNonPossessionCard = false, Action<UIManager.ViewScene> unusableDeckChangeViewSceneAction = null)
        {
            // This variable is only assigned by the IsUsable call, so it is read only in that
            // branch.
            DeckData.UnusableReason unusableReason;

            //0枚か
            if (deck.IsNoCard())
            {
                // dialogDeckList is captured and dereferenced when the menu ends, so it must be
                // non-null for empty decks.
                Action onEnd = () =>
                {
                    dialogDeckList.CloseWithoutSelect();
                };
                DeckCreateMenuUI.ShowDeckCreateMenu(deck, conventionDeckList, onEnd);
                return;
            }
            else if (!deck.IsUsable(out unusableReason, canUseNonPossessionCard))
            {
                //レンタルデッキで保守中だった場合は保守中のみの表示
                CreateUnusableDeckDialog(deck, conventionDeckList, unusableReason, unusableDeckChangeViewSceneAction, dialogDeckList);
            }
        }


        /// <summary>
        /// 使用不可なデッキを使用しようとした時のダイアログ作成
        /// </summary>
        /// <param name="deck">選択したデッキ</param>
        /// <param name="conventionDeckList">遷移先イベントのコンバーションデッキリスト</param>
        /// <param name="unusableReason">使用不可な理由</param>
        /// <param name="changeViewSceneAction">画面遷移処理</param>
        /// <param name="dialogDeckList">デッキ選択ダイアログ</param>
        private static void CreateUnusableDeckDialog(DeckData deck, ConventionDeckList conventionDeckList, DeckData.UnusableReason unusableReason, Action<UIManager.ViewScene> changeViewSceneAction, DialogBase dialogDeckList)
        {
            // Only the combination of a maintenance card and a rental deck takes this branch; a
            // non-rental deck with a maintenance card falls through to the general dialog.
            if (unusableReason == DeckData.UnusableReason.MaintenanceCard && deck.IsRentalDeck)
            {
                DialogBase descriptionDialog = UIManager.GetInstance().CreateConfirmationDialog(SystemText.Get("Story_0060"));
                descriptionDialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
                descriptionDialog.SetTitleLabel(SystemText.Get("System_0022"));
                // No button handler is wired, so this notice only closes.
                descriptionDialog.SetPanelDepth(DIALOG_PANEL_DEPTH);
                return;
            }

            (string Title, string Content) texts = GetTextsUnusableDeckDialog(unusableReason);
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(texts.Title);
            dialog.SetText(texts.Content);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(SystemText.Get("Dia_DeckSelect_002_Button"));

            dialog.onPushButton1 = () =>
            {
                // Maintenance is checked when the button is pressed, not when the dialog opened.
                if (MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.DECK_MAINTENANCE))
                {
                    Toolbox.NetworkManager.NetworkUI.OpenEachFunctionMaintenancePopUp(DECK_MAINTENANCE_FUNCTION_CODE);
                }
                else
                {
                    // The edit target is stored before the deck list closes and the scene changes.
                    DeckCardEdit.DeckCardEditUI.SetDeckEditParameter(deck, conventionDeckList);
                    // dialogDeckList is dereferenced without a check here as well.
                    dialogDeckList.CloseWithoutSelect();
                    // FreeAndRankMatchDeckSelectConfirmDialog passes its retry-setting transition;
                    // with no action, a plain scene change that updates the footer menu texture is
                    // used.
                    if (changeViewSceneAction != null)
                    {
                        changeViewSceneAction(UIManager.ViewScene.DeckCardEdit);
                    }
                    else
                    {
                        UIManager.ChangeViewSceneParam changeParam = new UIManager.ChangeViewSceneParam();
                        changeParam.IsUpdateFooterMenuTexture = true;
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit, changeParam);
                    }
                }
            };
            // This sound is attached to button 1 whether the press leads to editing or to the
            // maintenance popup.
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            dialog.SetPanelDepth(DIALOG_PANEL_DEPTH);
        }

        /// <summary>
        /// 使用不可なデッキを使用しようとした時のタイトルとコンテンツの文字列取得
        /// </summary>
        /// <param name="unusableReason">使用不可な理由</param>
        /// <returns>文字列</returns>
        private static (string Title, string Content) GetTextsUnusableDeckDialog(DeckData.UnusableReason unusableReason)
        {
            // Both strings default to empty, which is what Unknown and any unlisted reason return.
            string title = string.Empty;
            string content = string.Empty;

            // For example, TooMuchCards gives Dia_DeckSelect_003_Title with Card_0140.
            switch (unusableReason)
            {
                case DeckData.UnusableReason.MaintenanceCard:
                    title = SystemText.Get("System_0022");
                    content = SystemText.Get("System_0039");
                    break;
                // FormatRestrictCard and NonPossessionCard share a title key but show different
                // content.
                case DeckData.UnusableReason.FormatRestrictCard:
                    title = SystemText.Get("Dia_DeckSelect_004_Title");
                    content = SystemText.Get("Card_0192");
                    break;
                case DeckData.UnusableReason.TooLittleCards:
                    title = SystemText.Get("Dia_DeckSelect_002_Title");
                    content = SystemText.Get("Card_0069");
                    break;
                case DeckData.UnusableReason.TooMuchCards:
                    title = SystemText.Get("Dia_DeckSelect_003_Title");
                    content = SystemText.Get("Card_0140");
                    break;
                case DeckData.UnusableReason.NonPossessionCard:
                    title = SystemText.Get("Dia_DeckSelect_004_Title");
                    content = SystemText.Get("Card_0254");
                    break;
                case DeckData.UnusableReason.ShortageMainClassCards:
                    title = SystemText.Get("Dia_DeckSelect_005_Title");
                    content = SystemText.Get("Card_0289");
                    break;
                case DeckData.UnusableReason.ShortageSubClassCards:
                    title = SystemText.Get("Dia_DeckSelect_006_Title");
                    content = SystemText.Get("Card_0290");
                    break;
                case DeckData.UnusableReason.ShortageBothClassCards:
                    title = SystemText.Get("Dia_DeckSelect_007_Title");
                    content = SystemText.Get("Card_0291");
                    break;
                case DeckData.UnusableReason.Unknown:
                    // The error is only logged; the empty texts are still returned and used.
                    Debug.LogError("unknown deck unusable reason.");
                    break;
                default:
                    break;
            }

            return (title, content);
        }
    }
}

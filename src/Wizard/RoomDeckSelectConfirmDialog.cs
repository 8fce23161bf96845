/*
 * Opens deck confirmation dialogs for room matches and stores each dialog in
 * RoomMatch.RoomBase.DeckConfirmDialog. The single-deck version plays the decide sound, passes the
 * deck to onDecideDeck and can customize the card list. The multi-deck version labels its button
 * with a system text and forwards the decide and cancel callbacks.
 */
using System;
using Cute;

namespace Wizard
{
    public static class RoomDeckSelectConfirmDialog
    {
        /// <summary>
        /// ルームマッチ用のシングルデッキデッキ選択
        /// </summary>
        public static void CreateForSingleDeck(DialogBase dialogDeckList, DeckData deck, ConventionDeckList conventionDeckList, Action<DeckData> onDecideDeck, Action<UICardList> cardListCustomize = null)
        {
            CompleteDeckDecideDialog dialog = CompleteDeckDecideDialog.CreateForSingleDeck(dialogDeckList, deck, true, () =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                onDecideDeck.Call(deck);
            }, conventionDeckList);

            // cardListCustomize defaults to null.
            dialog.DecisionUI.CardListCustomize = cardListCustomize;
            RoomMatch.RoomBase.DeckConfirmDialog = dialog.Dialog;
        }

        public static void CreateForMultiDeck(DialogBase dialogDeckList, Action onDecideDeck, Action onCancel)
        {
            string buttonText = Data.SystemText.Get("RoomBattle_0091");
            RoomMatch.RoomBase.DeckConfirmDialog = CompleteDeckDecideDialog.CreateForMultiDeck(dialogDeckList, buttonText, true, onDecideDeck, onCancel).Dialog;
        }
    }
}

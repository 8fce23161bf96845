/*
 * Opens the deck selection dialog for chapters that battle with a player-chosen deck. It then
 * records the chosen deck and the still-open dialog on Parameter for later steps.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class DeckSelectionDialogDisplay : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            // Cleared first so that, when this step skips, the later confirm and download steps
            // see no deck.
            param.DeckSelectionDialog = null;
            param.DeckData            = null;

            // デッキ選択を行わない場合は表示しない
            if (!param.ChapterData.IsDoBattle || param.ChapterData.IsFixedDeck)
            {
                ExecuteNextProcessing(param);
                return;
            }

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            param.CoroutineObject.StartCoroutine(DeckSelectionDialog.OpenCoroutine(param.SelectedStoryInfo, param.ChapterData, param.CharaDataSelectedInSummaryDialog,
                                                                                   (deckSelectionDialog, deckData) => OnClickNextButton(param, deckSelectionDialog, deckData)));
        }
        
        /// <summary>
        /// The dialog is stored rather than closed; the confirm step closes it.
        /// </summary>
        void OnClickNextButton(Parameter param, DialogBase deckSelectionDialog, DeckData deckData)
        {
            param.DeckSelectionDialog = deckSelectionDialog;
            param.DeckData = deckData;

            ExecuteNextProcessing(param);
        }
    }
}

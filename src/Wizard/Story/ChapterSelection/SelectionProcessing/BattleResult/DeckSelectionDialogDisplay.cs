/*
 * Opens the deck selection dialog for a battle-result chapter, then stores the dialog and the
 * chosen deck before continuing.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.BattleResult
{
    public class DeckSelectionDialogDisplay : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            // Cleared first so values from an earlier run are not reused. Fixed-deck chapters skip
            // the dialog with DeckData left null.
            param.DeckSelectionDialog = null;
            param.DeckData = null;

            if (param.ChapterData.IsFixedDeck)
            {
                ExecuteNextProcessing(param);
                return;
            }

            param.CoroutineObject.StartCoroutine(DeckSelectionDialog.OpenCoroutineForBattleResult(
                param.SelectedStoryInfo,
                param.ChapterData,
                param.CharaDataSelectedInSummaryDialog,
                param.DeckSelectionDialogDefaultFormat,
                param.DeckSelectionDialogDefaultAttribute,
                (deckSelectionDialog, deckData) =>
                {
                    param.DeckSelectionDialog = deckSelectionDialog;
                    param.DeckData = deckData;
                    // The chain continues only when a deck is chosen. Closing the dialog uses the
                    // separate close callback instead.
                    ExecuteNextProcessing(param);
                },
                param.DeckSelectionDialogCloseCallback));
        }
    }
}

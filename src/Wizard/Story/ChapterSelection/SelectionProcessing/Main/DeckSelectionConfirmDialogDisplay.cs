/*
 * Asks the player to confirm the deck picked in the deck selection dialog. When
 * TemporaryVoiceDownloadInfo needs a download, that prompt is folded into the same dialog. Without
 * a deck, the step passes straight on.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class DeckSelectionConfirmDialogDisplay : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            if (param.DeckData == null)
            {
                ExecuteNextProcessing(param);
                return;
            }
            
            DialogBase deckConfirmDialog;
            var        downloadInfo = param.TemporaryVoiceDownloadInfo;
            if (downloadInfo is {NeedsDownload: true})
            {
                deckConfirmDialog = DeckSelectionConfirmDialog.OpenDeckAndDownloadConfirmDialog(param.DeckData, Cute.AssetManager.GetSuffixByDigit(downloadInfo.TotalSize), () => OnClickNextButton(param));
            }
            else
            {
                deckConfirmDialog = DeckSelectionConfirmDialog.OpenDeckConfirmDialog(param.DeckData, () => OnClickNextButton(param));
            }
            
            deckConfirmDialog.SetPanelDepthAboveDialog(param.DeckSelectionDialog);
        }
        
        /// <summary>
        /// The chain continues only from here. The deck selection dialog stayed open until now so
        /// this dialog could sit above it; it is now closed and its reference cleared.
        /// </summary>
        void OnClickNextButton(Parameter param)
        {
            param.DeckSelectionDialog.CloseWithoutSelect();
            param.DeckSelectionDialog = null;

            ExecuteNextProcessing(param);
        }
    }
}

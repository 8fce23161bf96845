/*
 * Asks the player to confirm the chosen deck. When a voice download is pending, the dialog also
 * shows its size and asks whether to play voice. The chain continues only from the dialog's button
 * callback.
 */
using Cute;

namespace Wizard.Story.ChapterSelection.SelectionProcessing.BattleResult
{
    public class DeckSelectionConfirmDialogDisplay : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            // No chosen deck, as with a fixed-deck chapter, means there is nothing to confirm.
            if (param.DeckData == null)
            {
                ExecuteNextProcessing(param);
                return;
            }

            DialogBase dialog;
            var temporaryVoiceDownloadInfo = param.TemporaryVoiceDownloadInfo;
            if (temporaryVoiceDownloadInfo == null ||
                !temporaryVoiceDownloadInfo.NeedsDownload)
            {
                dialog = DeckSelectionConfirmDialog.OpenDeckConfirmDialog(
                    param.DeckData,
                    () => OnClickNextButton(param, null));
            }
            else
            {
                dialog = DeckSelectionConfirmDialog.OpenDeckAndDownloadConfirmDialogForBattleResult(
                    param.DeckData,
                    AssetManager.GetSuffixByDigit(temporaryVoiceDownloadInfo.TotalSize),
                    isPlayVoice => OnClickNextButton(param, isPlayVoice));
            }

            // Keeps the confirm dialog drawn above the deck selection dialog, which is still open.
            dialog.SetPanelDepthAboveDialog(param.DeckSelectionDialog);
        }

        private void OnClickNextButton(Parameter param, bool? isPlayVoice)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            param.DeckDecideCallback.Call();
            param.DeckSelectionDialog.CloseWithoutSelect();
            param.DeckSelectionDialog = null;

            // Null comes from the plain dialog and leaves IsPlayVoice unchanged. Declining voice
            // also drops the download info, so later steps skip the download.
            if (isPlayVoice != null)
            {
                param.IsPlayVoice = (bool)isPlayVoice;

                if (!(bool)isPlayVoice)
                {
                    param.TemporaryVoiceDownloadInfo = null;
                }
            }

            ExecuteNextProcessing(param);
        }
    }
}

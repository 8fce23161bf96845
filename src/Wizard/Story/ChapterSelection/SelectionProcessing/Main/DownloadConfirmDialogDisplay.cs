/*
 * Shows a standalone voice download confirmation with the size text from AssetManager. It does so
 * only when a download is needed and no deck was chosen, because the deck confirm dialog covers
 * that case.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class DownloadConfirmDialogDisplay : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            var downloadInfo = param.TemporaryVoiceDownloadInfo;
            if (param.DeckData != null || downloadInfo == null || !downloadInfo.NeedsDownload)
            {
                ExecuteNextProcessing(param);
                return;
            }

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            DownloadConfirmDialog.Open(Cute.AssetManager.GetSuffixByDigit(downloadInfo.TotalSize), () => ExecuteNextProcessing(param));
        }
    }
}

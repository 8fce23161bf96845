/*
 * Downloads temporary voice data behind a loading indicator when download info is present, then
 * continues the chain.
 */
using Cute;

namespace Wizard.Story.ChapterSelection.SelectionProcessing.BattleResult
{
    public class Download : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            var downloadInfo = param.TemporaryVoiceDownloadInfo;
            if (downloadInfo == null)
            {
                ExecuteNextProcessing(param);
                return;
            }

            UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
            param.CoroutineObject.StartCoroutine(
                ScenarioTemporaryVoice.DownloadCoroutine(downloadInfo, () => OnFinish(param)));
        }

        private void OnFinish(Parameter param)
        {
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
            // Cleared after the download so later steps see nothing pending.
            param.TemporaryVoiceDownloadInfo = null;
            ExecuteNextProcessing(param);
        }
    }
}

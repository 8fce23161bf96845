/*
 * Requests temporary voice download info for the current chapter when voice is enabled. The info
 * is stored only if something must be downloaded.
 */
using Cute;

namespace Wizard.Story.ChapterSelection.SelectionProcessing.BattleResult
{
    public class DownloadInfoGetter : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            // Reset first, so with voice off the field stays null and the download steps skip.
            param.TemporaryVoiceDownloadInfo = null;
            
            if (!param.IsPlayVoice)
            {
                ExecuteNextProcessing(param);
                return;
            }

            // Reads ChapterClassId, so ChapterCharaData must already be set.
            var scenarioInfo = new ScenarioTemporaryVoice.ScenarioInfo(
                param.SectionId,
                param.ChapterClassId,
                param.ChapterId,
                param.SubChapterId,
                param.ChapterData.ExistsSecondHalfStory);

            param.CoroutineObject.StartCoroutine(
                ScenarioTemporaryVoice.GetDownloadInfoCoroutine(
                    scenarioInfo,
                    downloadInfo =>
                    {
                        param.TemporaryVoiceDownloadInfo = downloadInfo.NeedsDownload ? downloadInfo : null;
                        ExecuteNextProcessing(param);
                    }));
        }
    }
}

/*
 * Asks ScenarioTemporaryVoice whether the chapter's temporary voice needs downloading, and stores
 * the result in TemporaryVoiceDownloadInfo. This happens only when the player turned voice on.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class DownloadInfoGetter : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            param.TemporaryVoiceDownloadInfo = null;
            if (param.IsPlayVoice is not true)
            {
                ExecuteNextProcessing(param);
                return;
            }

            // ChapterClassId comes from ChapterCharaData, so the class is filled in only if the
            // character decider has already run.
            var info = new ScenarioTemporaryVoice.ScenarioInfo(param.SectionId, param.ChapterClassId, param.ChapterId, param.SubChapterId, param.ChapterData.ExistsSecondHalfStory);
            param.CoroutineObject.StartCoroutine(ScenarioTemporaryVoice.GetDownloadInfoCoroutine(info, downloadInfo =>
                                                                                                {
                                                                                                    // Only a needed download is kept, so null downstream
                                                                                                    // means there is nothing to download.
                                                                                                    param.TemporaryVoiceDownloadInfo = downloadInfo.NeedsDownload ? downloadInfo : null;
                                                                                                    ExecuteNextProcessing(param);
                                                                                                }));
        }
    }
}

/*
 * Reports to the server when a story scenario ends. The story info and the end state decide
 * whether a report is sent and whether it counts as success or failure. The report is a network
 * task, and the coroutine does not finish until the task reports success. Chapters that use the
 * all-subchapters ID use a different task from single chapters.
 */
using System.Collections;
using static Cute.Toolbox;
using Wizard.Story;

namespace Wizard.ScenarioEndProcessing
{
    public class StoryEndReporter : EndProcessingBase
    {
        public override IEnumerator ExecuteCoroutine(EndProcessingParameter param)
        {
            SelectedStoryInfo storyInfo = param.StoryInfo;
            if (storyInfo.IsTutorialCategory)
            {
                // Tutorial stories never send a report.
                yield break;
            }
            // When both IsDoBattle and IsSecondHalf are set, this step sends nothing.
            if (storyInfo.IsDoBattle && storyInfo.IsSecondHalf)
            {
                yield break;
            }
            // Retiring, or ending with no result, is reported as a failure regardless of whether
            // the story has a battle.
            if (param.ScenarioEndType == ScenarioEndType.Retired || param.ScenarioResult == ScenarioResultType.None)
            {
                yield return ReportCoroutine(storyInfo, ScenarioResultType.Failure, param.ChosenUnlockChapterId);
                yield break;
            }

            if (storyInfo.ExistsBattle)
            {
                // For stories with a battle, success is reported here only when the battle was
                // skipped and this is the second half. Every other battle case sends nothing.
                if (storyInfo.IsSkipBattle && storyInfo.IsSecondHalf)
                {
                    yield return ReportCoroutine(storyInfo, ScenarioResultType.Success, param.ChosenUnlockChapterId);
                }
            }
            else
            {
                yield return ReportCoroutine(storyInfo, ScenarioResultType.Success, param.ChosenUnlockChapterId);
            }
        }

        IEnumerator ReportCoroutine(SelectedStoryInfo storyInfo, ScenarioResultType result, string chosenUnlockChapterId)
        {
            var isSuccess = result == ScenarioResultType.Success;
            BaseTask task = GetReportTask(storyInfo, isSuccess, chosenUnlockChapterId);
            yield return NetworkManager.Connect(task);
            // After connecting, the coroutine checks the task once per frame until it reports
            // success.
            while (!task.IsResultSuccess)
            {
                yield return null;
            }
        }

        static BaseTask GetReportTask(SelectedStoryInfo storyInfo, bool isSuccess, string chosenUnlockChapterId)
        {
            // The all-subchapters ID selects StoryAllFinishTask, which does not take the chosen
            // unlock chapter.
            if (storyInfo.SubChapterId == StoryChapterData.SUB_CHAPTER_ALL)
            {
                return GetAllSubChaptersReportTask(storyInfo, isSuccess);
            }
            return GetChapterReportTask(storyInfo, isSuccess, chosenUnlockChapterId);
        }

        static BaseTask GetChapterReportTask(SelectedStoryInfo storyInfo, bool isSuccess, string chosenUnlockChapterId)
        {
            var task = new StoryFinishTask(storyInfo);
            // The single-chapter task is always set up through SetParameterNoBattle, with false as
            // its second argument.
            task.SetParameterNoBattle(isSuccess, false, chosenUnlockChapterId);
            return task;
        }

        static BaseTask GetAllSubChaptersReportTask(SelectedStoryInfo storyInfo, bool isSuccess)
        {
            return new StoryAllFinishTask(storyInfo, isSuccess);
        }
    }
}

/*
 * Sends a story-finish report to the server and waits until the task reports success. The report
 * is skipped for a successful first half of a story with a battle, and for the second half of a
 * story whose battle was fought. A SUB_CHAPTER_ALL sub-chapter id reports every sub-chapter of the
 * chapter; any other id reports only that one.
 */
using System.Collections;
using static Cute.Toolbox;
using Wizard.Story;

namespace Wizard.Scenario2.EndProcessing
{
	public class StoryFinishReporter : IEndProcessing
	{
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			SelectedStoryInfo storyInfo = parameter.StoryInfo;
			
			if (storyInfo.ExistsBattle && storyInfo.IsFirstHalf && parameter.ScenarioEndInfo.IsSucceeded) yield break;
			if (storyInfo.IsDoBattle && storyInfo.IsSecondHalf) yield break;
			
			yield return ReportCoroutine(parameter);
		}

		static IEnumerator ReportCoroutine(EndProcessingParameter parameter)
		{
			var task = GetReportTask(parameter);
			
			// After the connection coroutine ends, the following loop keeps this step, and so the
			// whole end sequence, waiting until IsResultSuccess becomes true.
			yield return NetworkManager.Connect(task);
			while (!task.IsResultSuccess) yield return null;
		}

		static BaseTask GetReportTask(EndProcessingParameter parameter)
		{
			if (parameter.StoryInfo.SubChapterId != StoryChapterData.SUB_CHAPTER_ALL)
			{
				return GetChapterReportTask(parameter);
			}
			else // 章クリアで該当章の全幕を報告する場合
			{
				return GetAllSubChaptersReportTask(parameter);
			}
		}
		
		static BaseTask GetChapterReportTask(EndProcessingParameter parameter)
		{
			var task = new StoryFinishTask(parameter.StoryInfo);
			var endInfo = parameter.ScenarioEndInfo;
			// The single-chapter report uses the no-battle parameters: success, alternate-ending
			// choice and the unlocked chapter choice.
			task.SetParameterNoBattle(endInfo.IsSucceeded, endInfo.IsSelectedAnotherEnding, endInfo.ChosenUnlockChapterId);

			return task;
		}

		static BaseTask GetAllSubChaptersReportTask(EndProcessingParameter parameter)
		{
			return new StoryAllFinishTask(parameter.StoryInfo, parameter.ScenarioEndInfo.IsSucceeded);
		}
	}
}

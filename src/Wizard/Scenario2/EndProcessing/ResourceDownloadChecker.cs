/*
 * For chapter 3 only, stops the main download, shows a centered loading view, and waits until a
 * new downloader has computed its pre-download list. It then stores that downloader in the
 * parameter for SceneChangerForTutorial; for other chapters ResourceDownloader is left unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using Wizard.Title;

namespace Wizard.Scenario2.EndProcessing
{
	public class ResourceDownloadChecker : IEndProcessing
	{
		private static readonly string CHAPTER_3 = "3";


		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			if (parameter.StoryInfo.ChapterId == CHAPTER_3) yield return CheckCoroutine(result => parameter.ResourceDownloader = result);
		}

		static IEnumerator CheckCoroutine(System.Action<ResourceDownloader> finishCallback)
		{
			UIManager uiManager = UIManager.GetInstance();
			uiManager.LoadingViewManager.DestroyBackgroundDownloadInfo();
			ResourcesManager.RequestDownloadStopForMainDownload();
			uiManager.createInSceneCenterLoading(false, false, true, Data.SystemText.Get("System_0057"));
			
			var isChecking = true;
			ResourceDownloader downloader = new ResourceDownloader(uiManager);
			
			// Both callback arguments are ignored, so any completion ends the wait, whatever its
			// result.
			downloader.CalculatePredownloadList((n, s) => isChecking = false);
			while (isChecking) yield return null;
			
			uiManager.closeInSceneCenterLoading(true, false);

			// The downloader is handed back through a callback because a coroutine cannot return a
			// value.
			finishCallback(downloader);
		}
	}
}

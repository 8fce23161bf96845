/*
 * Picks the next scene for a tutorial story by chapter id, records it in NextScene, and starts the
 * move. If ResourceDownloadChecker left a downloader with selected assets, the scenario object is
 * hidden behind a fade and the downloader receives the next scene. Otherwise the view changes
 * directly, keeping the current view and raising the change lock that SceneCloser later lowers.
 */
using System.Collections;
using System.Linq;
using Wizard.Title;

namespace Wizard.Scenario2.EndProcessing
{
	public class SceneChangerForTutorial : IEndProcessing
	{
		private const string CHAPTER_1 = "1";
		private const string CHAPTER_2 = "2";
		private const string CHAPTER_3 = "3";
		
		
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			var storyInfo = parameter.StoryInfo;
			UIManager uiManager = UIManager.GetInstance();

			UIManager.ViewScene nextScene = parameter.NextScene = GetNextScene(parameter, out UIManager.ChangeViewSceneParam nextSceneParam);
			ResourceDownloader downloader = parameter.ResourceDownloader;

			// In the tutorial step list, ResourceDownloader is set only for chapter 3, so chapters
			// 1 and 2 take the direct path there.
			if (downloader != null && downloader.SelectedDownloadList.Any())
			{
				uiManager.CreatFadeClose(() => {
					parameter.ScenarioScene.gameObject.SetActive(false);
					// In this branch no direct view change is started and the lock is not
					// incremented; the downloader is given nextScene instead.
					downloader.DownloadAssetList(nextScene);
				});
			}
			else
			{
				nextSceneParam.IsDestroy_CurrentView = false;
				uiManager.ChangeViewScene(nextScene, nextSceneParam, null);
				uiManager.Force_Increment_LockCountChangeView();
			}

			GameMgr.GetIns().GetSoundMgr().PlaySe(parameter.ScenarioEndInfo.SceneChangeSeType);
			
			yield break;
		}

		/// <summary>
		/// Chapters 1 and 2 set up the matching tutorial battle and open Battle with the card
		/// introduction. Chapter 3 goes to LoginBonus when login bonus data exists, otherwise to
		/// MyPage. Any other chapter id throws ArgumentOutOfRangeException.
		/// </summary>
		static UIManager.ViewScene GetNextScene(EndProcessingParameter parameter, out UIManager.ChangeViewSceneParam nextSceneParam)
		{
			nextSceneParam = new UIManager.ChangeViewSceneParam();
			string chapterId = parameter.StoryInfo.ChapterId;

			switch (chapterId)
			{
				case CHAPTER_1:
					GameMgr.GetIns().SetTutorialBattleManager(GameMgr.TutorialBattleType.Chapter1);
					nextSceneParam.IsShow_CardIntroduction = true;
					return UIManager.ViewScene.Battle;
					
				case CHAPTER_2:
					GameMgr.GetIns().SetTutorialBattleManager(GameMgr.TutorialBattleType.Chapter2);
					nextSceneParam.IsShow_CardIntroduction = true;
					return UIManager.ViewScene.Battle;
					
				case CHAPTER_3:
					if (!Data.Load.data.IsExistLoginBonusData()) return UIManager.ViewScene.MyPage;
					return UIManager.ViewScene.LoginBonus;
			}

			throw new System.ArgumentOutOfRangeException(nameof(parameter));
		}
	}
}

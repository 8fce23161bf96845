/*
 * Chooses where a replayed tutorial goes next, stores it in NextScene, and always changes view
 * directly. The scenario view is kept and the change lock is raised for SceneCloser to lower; no
 * downloader is consulted on this path.
 */
using System.Collections;
using Wizard.Story;
using Wizard.Title;

namespace Wizard.Scenario2.EndProcessing
{
	public class SceneChangerForTutorialReplay : IEndProcessing
	{
		private const string CHAPTER_1 = "1";
		private const string CHAPTER_2 = "2";
		private const string CHAPTER_3 = "3";
		
		
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			var storyInfo = parameter.StoryInfo;
			UIManager uiManager = UIManager.GetInstance();

			UIManager.ViewScene nextScene = parameter.NextScene = GetNextScene(parameter, out UIManager.ChangeViewSceneParam nextSceneParam);
			
			nextSceneParam.IsDestroy_CurrentView = false;
			uiManager.ChangeViewScene(nextScene, nextSceneParam, null);
			uiManager.Force_Increment_LockCountChangeView();

			GameMgr.GetIns().GetSoundMgr().PlaySe(parameter.ScenarioEndInfo.SceneChangeSeType);
			
			yield break;
		}

		/// <summary>
		/// Failure returns to chapter selection before the chapter id is checked. Chapters 1 and 2
		/// go back to chapter selection when the battle is skipped, otherwise they set up their
		/// tutorial battle. Chapter 3 goes to the story world selection, and any other id throws.
		/// </summary>
		static UIManager.ViewScene GetNextScene(EndProcessingParameter parameter, out UIManager.ChangeViewSceneParam nextSceneParam)
		{
			nextSceneParam = new UIManager.ChangeViewSceneParam();
			SelectedStoryInfo storyInfo = parameter.StoryInfo;

			if (parameter.ScenarioEndInfo.IsFailed) return storyInfo.ChapterSelectionView;
			
			string chapterId = storyInfo.ChapterId;
			
			switch (chapterId)
			{
				case CHAPTER_1:
					if (storyInfo.IsSkipBattle) return storyInfo.ChapterSelectionView;
					
					GameMgr.GetIns().SetTutorialBattleManager(GameMgr.TutorialBattleType.Chapter1);
					nextSceneParam.IsShow_CardIntroduction = true;
					return UIManager.ViewScene.Battle;
					
				case CHAPTER_2:
					if (storyInfo.IsSkipBattle) return storyInfo.ChapterSelectionView;
					
					GameMgr.GetIns().SetTutorialBattleManager(GameMgr.TutorialBattleType.Chapter2);
					nextSceneParam.IsShow_CardIntroduction = true;
					return UIManager.ViewScene.Battle;
					
				case CHAPTER_3:
					return UIManager.ViewScene.StorySelectionWorld;
			}

			throw new System.ArgumentOutOfRangeException(nameof(parameter));
		}
	}
}

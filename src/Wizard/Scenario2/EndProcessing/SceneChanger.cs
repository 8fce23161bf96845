/*
 * Decides where the story goes next, records it in parameter.NextScene, and starts the move. It
 * either resets the scenario scene in place behind a fade, or switches to another view while
 * keeping the current one alive and raising the view-change lock that SceneCloser later lowers.
 * The scene-change sound plays in both cases.
 */
using System.Collections;
using Wizard.Scenario2.Player;
using Wizard.Story;
using Wizard.Story.ChapterSelection;

namespace Wizard.Scenario2.EndProcessing
{
	public class SceneChanger : IEndProcessing
	{
		private static readonly string NO_NEXT_CHAPTER = "0";
		
		
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			var storyInfo = parameter.StoryInfo;


			UIManager.ViewScene nextScene = parameter.NextScene = GetNextScene(parameter, out UIManager.ChangeViewSceneParam nextSceneParam);

			// Staying in Scenario2, for example after a skipped battle moves into the second half,
			// reuses the current scene through ResetScene instead of a view change.
			if (nextScene == UIManager.ViewScene.Scenario2)
			{
				UIManager.GetInstance().CreatFadeClose(() => {
					parameter.ScenarioScene.ResetScene();
				});
			}
			else
			{
				object nextSceneArg = null;

				// 準備デッキ
				if (nextScene == UIManager.ViewScene.ClassSelectionPage)
				{
					nextSceneArg = ClassSelectionPageParam.CreateStorySelect();
					Data.StoryInfo.IsPreBuildDeck = false;
				}

				UIManager uiManager = UIManager.GetInstance();
				// The scenario view is kept so that SceneCloser can destroy it after the music
				// fades; SceneCloser also decrements the lock counter incremented below.
				nextSceneParam.IsDestroy_CurrentView = false;
				uiManager.ChangeViewScene(nextScene, nextSceneParam, nextSceneArg);
				uiManager.Force_Increment_LockCountChangeView();
			}

			GameMgr.GetIns().GetSoundMgr().PlaySe(parameter.ScenarioEndInfo.SceneChangeSeType);

			yield break;
		}

		/// <summary>
		/// Checks run in this order: failure, end of a story part, skipped battle, then battle.
		/// Example: a successful first half that has a battle, is not skipped and is not a class
		/// tutorial falls through to Battle with the card introduction shown.
		/// </summary>
		private static UIManager.ViewScene GetNextScene(EndProcessingParameter parameter, out UIManager.ChangeViewSceneParam nextSceneParam)
		{
			nextSceneParam = new UIManager.ChangeViewSceneParam();

			ScenarioEndInfo endInfo = parameter.ScenarioEndInfo;
			SelectedStoryInfo storyInfo = parameter.StoryInfo;
			
			if (endInfo.IsFailed) return storyInfo.ChapterSelectionView;

			if ((storyInfo.IsFirstHalf && !storyInfo.ExistsBattle) || storyInfo.IsSecondHalf)
			{
				// Returns the back scene instead of chapter selection when last-chapter clear text
				// exists, NextChapterId equals NO_NEXT_CHAPTER, or an alternate ending was chosen.
				if (storyInfo.LastChapterClearTextId != null || storyInfo.NextChapterId == NO_NEXT_CHAPTER || endInfo.IsSelectedAnotherEnding) return StoryChapterSelectionUtility.GetBackScene(storyInfo);

				return storyInfo.ChapterSelectionView;
			}

			if (storyInfo.IsSkipBattle)
			{
				// The story info is switched to its second half before returning, so it already
				// points there when the scene is reset.
				storyInfo.SetPart(ScenarioPart.SecondHalf);
				return UIManager.ViewScene.Scenario2;
			}
			
			if ( storyInfo.IsClassTutorial )
			{
				// ChapterClassId must have a value here; .Value throws if it is null.
				var clanType = (CardBasePrm.ClanType)storyInfo.ChapterClassId.Value;
				GameMgr.GetIns().SetClassTutorialBattleManager ( clanType );
			}

			nextSceneParam.IsShow_CardIntroduction = true;
			return UIManager.ViewScene.Battle;
		}
	}
}

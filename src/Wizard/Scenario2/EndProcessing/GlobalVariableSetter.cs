/*
 * Copies the scenario outcome (unlocked chapter choice, failure, retirement, bad-ending choice)
 * into the selected story info, then resets global battle data and the pre-built deck flag
 * depending on that outcome. Everything runs synchronously; the yield break only fits the
 * coroutine interface.
 */
using System.Collections;
using Wizard.Story;

namespace Wizard.Scenario2.EndProcessing
{
	public class GlobalVariableSetter : IEndProcessing
	{
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			var storyInfo = parameter.StoryInfo;

			SetChosenUnlockChapterId(parameter);
			SetIsRetireOrFailure(parameter);
			ClearBattleParameter(parameter);
			ClearPreBuildDeckPurchaseFlag(parameter);

			yield break;
		}

		private static void SetChosenUnlockChapterId(EndProcessingParameter parameter)
		{
			parameter.StoryInfo.ChosenUnlockChapterId = parameter.ScenarioEndInfo.ChosenUnlockChapterId;
		}

		private static void SetIsRetireOrFailure(EndProcessingParameter parameter)
		{
			parameter.StoryInfo.IsFailure = parameter.ScenarioEndInfo.IsFailed;
			parameter.StoryInfo.IsRetire = parameter.ScenarioEndInfo.IsRetired;
			parameter.StoryInfo.IsGoBadEnd = parameter.ScenarioEndInfo.IsSelectedBadEnding;
		}
		
		static void ClearBattleParameter(EndProcessingParameter parameter)
		{
			// Battle settings are cleared on failure or after the second half; a successful first
			// half keeps them.
			if (parameter.ScenarioEndInfo.IsFailed || parameter.StoryInfo.IsSecondHalf)
			{
				DataMgr manager = GameMgr.GetIns().GetDataMgr();
				manager.ClearSpecialBattleSettingInfo();
				manager.ResetStorySpecialBattleResultSkipFlag();
				manager.SetStoryBgmID("NONE");
				manager.SetPlayerEmotionId(string.Empty);
				manager.SetEnemyEmotionId(string.Empty);
			}
		}

		static void ClearPreBuildDeckPurchaseFlag(EndProcessingParameter parameter)
		{
			// Both conditions must hold: a failed scenario whose story battle is already done
			// keeps the flag.
			if (!Data.StoryInfo.IsStoryBattleDone && parameter.ScenarioEndInfo.IsFailed)
			{
				Data.StoryInfo.IsPreBuildDeck = false;
			}
		}
	}
}

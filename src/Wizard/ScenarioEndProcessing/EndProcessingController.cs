/*
 * A separate end-processing pipeline in its own namespace: a controller runs four fixed steps in
 * order against one read-only parameter, then calls the finish callback. Here the outcome arrives
 * as ScenarioEndType and ScenarioResultType values rather than flags. The steps shown display the
 * first-battle dialog for the first tutorial chapter and reset battle data and the pre-built deck
 * flag.
 */
using System;
using System.Collections;
using Cute;
using Wizard.Story;

namespace Wizard.ScenarioEndProcessing
{
	public class EndProcessingController
	{
		/// <summary>
		/// The list is fixed and, unlike EndProcessingManager, does not depend on the story kind.
		/// </summary>
		private readonly IEndProcessing[] _processings = new IEndProcessing[]
		{
			new FirstBattleSetting(),
			new StoryEndReporter(),
			new ParameterSetter(),
			new StoryRewardDisplay()
		};


		public IEnumerator ExecuteCoroutine(EndProcessingParameter param, Action finishCallback)
		{
			foreach (var processing in _processings)
			{
				yield return processing.ExecuteCoroutine(param);
			}

			// Runs only after every step's coroutine has finished.
			finishCallback.Call();
		}
	}

	public class FirstBattleSetting : EndProcessingBase
	{
		public override IEnumerator ExecuteCoroutine(EndProcessingParameter param)
		{
			// Runs only in the tutorial when the saved tutorial step equals CHAPTER_1; otherwise
			// it ends at once.
			if (!param.StoryInfo.IsTutorial || Data.Load.data._userTutorial.tutorial_step != (int)TutorialMgr.TutorialMyPageStep.CHAPTER_1) yield break;

			var isRunning = true;

			// The wait below ends when the dialog's callback clears isRunning.
			Dialog.Setting.SettingFirstBattle.Create(() => {
				isRunning = false;
			});

			while (isRunning) yield return null;
		}
	}

	public abstract class EndProcessingBase : IEndProcessing
	{
		public abstract IEnumerator ExecuteCoroutine(EndProcessingParameter param);
	}

	public class EndProcessingParameter
	{
		public SelectedStoryInfo StoryInfo { get; }

		public DataMgr.SpecialBattleResultType IsSkippedBattleResult { get; }

		public ScenarioEndType ScenarioEndType { get; }
		public ScenarioResultType ScenarioResult { get; }

		public string ChosenUnlockChapterId { get; }


		public EndProcessingParameter(SelectedStoryInfo storyInfo, DataMgr.SpecialBattleResultType isSkippedBattleResult, ScenarioEndType scenarioEndType, ScenarioResultType scenarioResult, string chosenUnlockChapterId)
		{
			StoryInfo = storyInfo;
			IsSkippedBattleResult = isSkippedBattleResult;
			ScenarioEndType = scenarioEndType;
			ScenarioResult = scenarioResult;
			ChosenUnlockChapterId = chosenUnlockChapterId;
		}
	}

	public class ParameterSetter : EndProcessingBase
	{
		public override IEnumerator ExecuteCoroutine(EndProcessingParameter param)
		{
			ClearBattleParameter(param);
			ClearPreBuildDeckPurchaseFlag(param);
			yield break;
		}

		private void ClearBattleParameter(EndProcessingParameter param)
		{
			// Here retirement, not failure, triggers the reset, as does the second half.
			if (param.ScenarioEndType == ScenarioEndType.Retired || param.StoryInfo.IsSecondHalf)
			{
				DataMgr manager = GameMgr.GetIns().GetDataMgr();
				manager.ClearSpecialBattleSettingInfo();
				manager.ResetStorySpecialBattleResultSkipFlag();
				manager.SetStoryBgmID("NONE");
				manager.SetPlayerEmotionId(string.Empty);
				manager.SetEnemyEmotionId(string.Empty);
			}
		}

		void ClearPreBuildDeckPurchaseFlag(EndProcessingParameter param)
		{
			// Resets the flag only for a retired scenario whose story battle is not yet done.
			if (!Data.StoryInfo.IsStoryBattleDone && param.ScenarioEndType == ScenarioEndType.Retired)
			{
				Data.StoryInfo.IsPreBuildDeck = false;
			}
		}
	}
}

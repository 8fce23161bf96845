/*
 * Picks an ordered list of end steps by story kind and runs them one after another against one
 * shared parameter object. Tutorial is checked before tutorial replay, so a story flagged as both
 * gets the tutorial list. Order matters: the scene changer in each list sets parameter.NextScene
 * before SceneCloser reads it, and SceneCloser waits for the flag that BgmAndSeStopper clears
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using Wizard.Story;

namespace Wizard.Scenario2.EndProcessing
{
	public class EndProcessingManager
	{
		private readonly EndProcessingParameter _parameter;
		private readonly IReadOnlyList<IEndProcessing> _processings;


		public EndProcessingManager(EndProcessingParameter parameter)
		{
			_parameter = parameter;
			_processings = CreateProcessings(parameter);
		}

		static IEndProcessing[] CreateProcessings(EndProcessingParameter parameter)
		{
			SelectedStoryInfo storyInfo = parameter.StoryInfo;
			
			if (storyInfo.IsTutorial) return CreateProcessingsForTutorial();
			if (storyInfo.IsTutorialReplay) return CreateProcessingsForTutorialReplay();

			return CreateProcessings();
		}

		/// <summary>
		/// ResourceDownloadChecker must stay before SceneChangerForTutorial, which reads the
		/// downloader it stores in the parameter.
		/// </summary>
		static IEndProcessing[] CreateProcessingsForTutorial()
		{
			return new IEndProcessing[]
			{
				new VoiceStopper(),
				new BattleSettingDialogDisplay(),
				new ResourceDownloadChecker(),
				new BgmAndSeStopper(),
				new SceneChangerForTutorial(),
				new SceneCloser(),
			};
		}

		static IEndProcessing[] CreateProcessingsForTutorialReplay()
		{
			return new IEndProcessing[]
			{
				new VoiceStopper(),
				new BgmAndSeStopper(),
				new SceneChangerForTutorialReplay(),
				new SceneCloser(),
			};
		}

		static IEndProcessing[] CreateProcessings()
		{
			return new IEndProcessing[]
			{
				new VoiceStopper(),
				new StoryFinishReporter(),
				new RewardDialogDisplay(),
				new GlobalVariableSetter(),
				new BgmAndSeStopper(),
				new SceneChanger(),
				new SceneCloser(),
			};
		}

		public IEnumerator ExecuteCoroutine()
		{
			foreach (var processing in _processings)
			{
				// Yielding the nested coroutine means the next step starts only after this one has
				// finished.
				yield return processing.ExecuteCoroutine(_parameter);
			}
		}
	}
}

/*
 * Carries the state shared by all end steps: fixed scenario, story and end info, plus NextScene,
 * IsPlayingBgm and ResourceDownloader, which earlier steps write and later steps read.
 */
using Wizard.Story;
using Wizard.Title;

namespace Wizard.Scenario2.EndProcessing
{
	public class EndProcessingParameter
	{
		public Scenario ScenarioScene { get; }
		public SelectedStoryInfo StoryInfo { get; }
		public ScenarioEndInfo ScenarioEndInfo { get; }
		
		public UIManager.ViewScene NextScene { get; set; }
		/// <summary>
		/// Starts true, so SceneCloser waits until BgmAndSeStopper's delayed callback sets it to
		/// false.
		/// </summary>
		public bool IsPlayingBgm { get; set; } = true;
		
		public ResourceDownloader ResourceDownloader { get; set; }


		public EndProcessingParameter(Scenario scenarioScene, ScenarioEndInfo scenarioEndInfo)
		{
			ScenarioScene = scenarioScene;
			StoryInfo = scenarioScene.StoryInfo;
			ScenarioEndInfo = scenarioEndInfo;
		}
	}
}

/*
 * Waits until the music fade has cleared IsPlayingBgm. Then, unless the next scene is Scenario2
 * again, it destroys the scenario view, calls AssetBundleLeaveRemove for the next scene, and
 * lowers the change lock raised by the scene changers.
 */
using System.Collections;

namespace Wizard.Scenario2.EndProcessing
{
	public class SceneCloser : IEndProcessing
	{
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			var nextScene = parameter.NextScene;

			while (parameter.IsPlayingBgm) yield return null;
			
			if (nextScene != UIManager.ViewScene.Scenario2)
			{
				UIManager uiManager = UIManager.GetInstance();
				uiManager.DestroyView(UIManager.ViewScene.Scenario2);
				uiManager.AssetBundleLeaveRemove(nextScene);
				uiManager.Force_Decrement_LockCountChangeView();
			}
		}
	}
}

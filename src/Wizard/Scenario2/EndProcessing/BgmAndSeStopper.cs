/*
 * Fades out music over two seconds, and environment sounds and sound effects over one second, then
 * clears IsPlayingBgm once the music fade time has passed.
 */
using System.Collections;

namespace Wizard.Scenario2.EndProcessing
{
	public class BgmAndSeStopper : IEndProcessing
	{
		private static readonly float BGM_FADEOUT_TIME = 2f;
		private static readonly float SE_FADEOUT_TIME = 1f;
		
		
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			var viewManager = parameter.ScenarioScene.Player.ViewManager;
			
			viewManager.BgmManager.Stop(BGM_FADEOUT_TIME);
			viewManager.EnvironmentSoundManager.StopAll(SE_FADEOUT_TIME);
			viewManager.SeManager.StopAll(SE_FADEOUT_TIME);

			// The coroutine itself returns at once; only this delayed callback, fired after
			// BGM_FADEOUT_TIME, lets SceneCloser stop waiting on IsPlayingBgm.
			UIManager.GetInstance().DelayExecute(BGM_FADEOUT_TIME, () => {
				parameter.IsPlayingBgm = false;
			});

			yield break;
		}
	}
}

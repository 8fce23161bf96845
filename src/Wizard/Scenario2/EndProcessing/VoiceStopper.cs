/*
 * Fades out all character voices over one second and returns at once, without waiting for the fade
 * to finish.
 */
using System.Collections;

namespace Wizard.Scenario2.EndProcessing
{
	public class VoiceStopper : IEndProcessing
	{
		private static readonly float VOICE_FADEOUT_TIME = 1f;
		
		
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			parameter.ScenarioScene.Player.ViewManager.VoiceManager.StopAll(VOICE_FADEOUT_TIME);
			yield break;
		}
	}
}

/*
 * Holds a voice cue name and the seconds to wait before playing it; only the constructor sets
 * either.
 */
namespace Wizard.Battle.View
{
	/// <summary>
	/// 再生するボイスのキューの名前と、再生までの待ち時間 (秒)
	/// </summary>
	public class VoiceAndWaitTime
	{
		public string Voice { get; private set; }

		public float WaitTime { get; private set; }

		public VoiceAndWaitTime(string voice, float waitTime)
		{
			Voice = voice;
			WaitTime = waitTime;
		}
	}
}

/*
 * Keeps one Voice player and passes each voice call on to it. Only the scenario play and the
 * leader-emotion play are skipped while IsRejectNewSound holds.
 */
using System.Collections.Generic;

public partial class SoundMgr
{
	/// <summary>
	/// Stays null until CreateVoice runs from SetCueInfo, and every method here uses it, so
	/// SetCueInfo has to come first.
	/// </summary>
	private Voice _voice;

	partial void CreateVoice()
	{
		_voice = new Voice();
	}

	partial void MuteVoice(bool isMute)
	{
		_voice.Mute(isMute);
	}

	public void PlayVoiceScenario(string cueName, float fadeOutTime)
	{
		if (!IsRejectNewSound())
		{
			_voice.PlayScenario(cueName, fadeOutTime);
		}
	}

	/// <summary>
	/// Unlike the other plays, this one is not held back by IsRejectNewSound.
	/// </summary>
	public void PlayVoiceByKey(string cueName, bool forcePlay = false)
	{
		_voice.PlayByKey(cueName, forcePlay);
	}

	/// <summary>
	/// Stops every voice; returns when the fade-out of the playing voices ends (0 when nothing was
	/// playing or there is no fade-out).
	/// </summary>
	public float StopVoiceAll(float fadeOutTime)
	{
		// Read before StopAll, because the voices may no longer count as playing once they are
		// stopped. For example, a playing voice with fadeOutTime 0.5 returns realtimeSinceStartup
		// + 0.5.
		bool wasPlaying = _voice.IsPlaying();
		_voice.StopAll(fadeOutTime);
		return wasPlaying && fadeOutTime > 0f ? UnityEngine.Time.realtimeSinceStartup + fadeOutTime : 0f;
	}

	public bool IsVoicePlaying()
	{
		return _voice.IsPlaying();
	}

	public void SetVoiceVolume(float volume)
	{
		_voice.SetVolume(volume);
	}

	public float GetVoiceVolume()
	{
		return _voice.GetVolume();
	}

	public bool IsVoiceMuted()
	{
		return _voice.IsMuted();
	}

	//! リーダーの感情ボイス.
	public void PlayVoice(ClassCharaPrm.EmotionType emotionType, int skinId, List<string> pathList = null, string voiceId = "", bool isEvolved = false)
	{
		if (!IsRejectNewSound())
		{
			_voice.Play(emotionType, skinId, pathList, voiceId, isEvolved);
		}
	}
}

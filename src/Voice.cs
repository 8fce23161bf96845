/*
 * Plays character voice lines through the audio manager's voice slots in three ways: emotion
 * voices resolved from a skin's emotion data on slot 0, talk lines by id alternating between slots
 * 0 and 1, and scenario lines rotating over all slots. The constructor adds two CriAtomSource
 * components with a 50 ms fade-out and reads the slot count that rotation and StopAll use. When an
 * emotion voice's cue sheet is not yet available, it is loaded asynchronously, added to the
 * caller's path list, and then played.
 */
using UnityEngine;
using System.Collections.Generic;
using CriWare;
using Cute;

public class Voice
{
	CriAtomSource m_VoiceAudioSourceA;
	CriAtomSource m_VoiceAudioSourceB;
	const string CATEGORY_NAME = "VO";
	float m_volume;
	bool  m_isMuted;

	/// <summary>
	/// Starts at 0 and is advanced only by PlayScenario.
	/// </summary>
	int _currentVoiceSourceIndex;
	int _voiceSourceCount;

    /// <summary>
    /// Fixed slot indexes used by PlayByKey and StopVoice.
    /// </summary>
    const int VoiceA = 0;
    const int VoiceB = 1;

	public Voice()
	{
		m_VoiceAudioSourceA                    = GameMgr.GetIns().GetGameObjMgr().GetGameObj().AddComponent<CriAtomSource>();
		m_VoiceAudioSourceA.loop               = false;
		m_VoiceAudioSourceA.playOnStart        = false;
		m_VoiceAudioSourceA.use3dPositioning   = false;
		m_VoiceAudioSourceA.player.AttachFader ();
		m_VoiceAudioSourceA.player.SetFadeOutTime (50); 

		m_VoiceAudioSourceB = GameMgr.GetIns().GetGameObjMgr().GetGameObj().AddComponent<CriAtomSource>();
		m_VoiceAudioSourceB.loop               = false;
		m_VoiceAudioSourceB.playOnStart        = false;
		m_VoiceAudioSourceB.use3dPositioning   = false;
		m_VoiceAudioSourceB.player.AttachFader ();
		m_VoiceAudioSourceB.player.SetFadeOutTime (50); 

		SetVolume(Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.VOICE_VOLUME));
        Mute(Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.SOUND_MUTE));

		// Used as the modulus in PlayScenario, so it must be positive.
		_voiceSourceCount = Cute.Toolbox.AudioManager.GetVoiceSourceCount();
    }
	public void SetVolume(float Prm){
		CriAtomExCategory.SetVolume(CATEGORY_NAME, Prm);
		m_volume = Prm;
	}
	public float GetVolume(){
		return m_volume;
	}
	public void Mute(bool isMute){
		CriAtomExCategory.Mute(CATEGORY_NAME, isMute);
		m_isMuted = isMute;
	}
    public bool IsMuted()
    {
        return m_isMuted;
    }

    /// <summary>
    /// 感情パターンによって音声を再生
    /// </summary>
    public void Play(ClassCharaPrm.EmotionType emotiontype, int classid, List<string> pathList, string voiceId = "", bool isEvolved = false) {
		string cuename = "";
		string CueSheet = "";
		// classid is passed as the skin id for the emotion data lookup.
		cuename = GetEmotionCueName(emotiontype, classid, isEvolved);
		CueSheet = GetEmotionCueSheet(emotiontype, classid);
        // A non-empty voiceId overrides the emotion lookup; e.g. "123" yields cue "vo_123" on
        // sheet "v/vo_123.acb".
        if (voiceId != string.Empty) {
			cuename = "vo_" + voiceId;
			CueSheet = "v/" + cuename + ".acb"; 
		}

		if (!string.IsNullOrEmpty(cuename)) {
			// Plays at once when the sheet is available or no path list was given; otherwise it
			// loads first and records the sheet so the caller can track it.
			if (Cute.Toolbox.AudioManager.IsAvailableCueSheet(CueSheet) || pathList == null)
			{
				Cute.Toolbox.AudioManager.PlayVoice(0, cuename, CueSheet, cuename);
			}
			else
			{
				UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(CueSheet, () => {
					pathList.Add(CueSheet);
					Cute.Toolbox.AudioManager.PlayVoice(0, cuename, CueSheet, cuename);
				}));
			}
		}
			
    }

	public static string GetEmotionCueName(ClassCharaPrm.EmotionType emotiontype, int skinId, bool isEvolved = false)
	{
		var emotionData = GameMgr.GetIns ().GetDataMgr ().GetEmotionDataBySkinId( skinId.ToString() );
		var voiceId = emotionData[emotiontype].GetVoiceId(isEvolved);

		return "vo_" + voiceId;
	}
	public static string GetEmotionCueSheet(ClassCharaPrm.EmotionType emotiontype, int skinId)
	{
		var cueSheetName = GetEmotionCueName(emotiontype, skinId);

		return "v/"+cueSheetName+".acb";
	}

   
	public void PlayScenario(string cuename, float fadeout)
	{
		var am = Cute.Toolbox.AudioManager;

		am.StopVoice(_currentVoiceSourceIndex, fadeout);
		// Fades the current slot, then plays on the next one; e.g. with 3 slots and index 2, slot
		// 2 is stopped and the cue plays on 0.
		_currentVoiceSourceIndex = (++_currentVoiceSourceIndex) % _voiceSourceCount;

		am.PlayVoice(_currentVoiceSourceIndex, cuename);
	}

	public void StopScenario(float fadeout)
	{
		Cute.Toolbox.AudioManager.StopVoice(_currentVoiceSourceIndex, fadeout);
	}



    /// <summary>
    /// トークID指定で音声を再生
    /// </summary>
	public void PlayByKey(string quenameid, bool forcePlay = false) {
		string cuename;

		if (!forcePlay)
		{
			// A new line goes to whichever of A or B is free; outside the Battle scene the other
			// slot is faded over 0.5 s, while in battle both lines can overlap.
			if(Cute.Toolbox.AudioManager.IsPlayVoice(VoiceA))
			{
				cuename = "vo_" + quenameid;
				if (UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Battle)
				{
					Cute.Toolbox.AudioManager.StopVoice(VoiceA, 0.5f);
				}
				Cute.Toolbox.AudioManager.PlayVoice(VoiceB, cuename, m_VoiceAudioSourceB.cueSheet, cuename);
			}
			else
			{
				cuename = "vo_" + quenameid;
				if (UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Battle)
				{
					Cute.Toolbox.AudioManager.StopVoice(VoiceB, 0.5f);
				}
				Cute.Toolbox.AudioManager.PlayVoice(VoiceA, cuename, m_VoiceAudioSourceA.cueSheet, cuename);
			}
		}
		else
		{
			// Forced play fades both slots and always restarts on A.
			Cute.Toolbox.AudioManager.StopVoice(VoiceA, 0.5f);
			Cute.Toolbox.AudioManager.StopVoice(VoiceB, 0.5f);
			cuename = "vo_" + quenameid;
			Cute.Toolbox.AudioManager.PlayVoice(VoiceA, cuename, m_VoiceAudioSourceA.cueSheet, cuename);
		}
	}

	public void StopVoice(float fadeout)
	{
		// Reads the status of local source A rather than the audio manager's slot, and stops B
		// otherwise.
		if(m_VoiceAudioSourceA.status == CriAtomSource.Status.Playing)
		{
			Cute.Toolbox.AudioManager.StopVoice(VoiceA,fadeout);
		}else
		{
			Cute.Toolbox.AudioManager.StopVoice(VoiceB, fadeout);
		}
	}

	public void StopAll(float fadeout)
	{
		for (int i = 0; i < _voiceSourceCount; ++i)
		{
			Cute.Toolbox.AudioManager.StopVoice(i, fadeout);
		}
	}

	public bool IsPlaying()
	{
		// Returns true as soon as any slot is playing.
		for (int i = 0; i < _voiceSourceCount; ++i)
		{
			if (Cute.Toolbox.AudioManager.IsPlayVoice(i))
			{
				return true;
			}
		}
		return false;
	}
}

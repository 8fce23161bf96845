/*
 * Maps each BGM type to a cue name and cue sheet, then starts, cross-fades, pauses and stops
 * background music through the audio manager's numbered BGM slots. A type must be registered with
 * AddList before the type-based Play, PlayCrossFade, PlayFadeOut, IsPlayBGM or GetCueSheet use it,
 * because they index the dictionary directly and throw on an unknown type. m_CurrentBgmIdx names
 * the slot in use; cross-fades stop that slot and move to the next one, so the old and new tracks
 * overlap while they fade. m_PlayBgmCueName records the last requested cue, and Stop and StopAll
 * clear it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CriWare;
using Cute;

public class Bgm
{
	/// <summary>
	/// BGM種別
	/// </summary>
	public enum BGM_TYPE
	{
		NONE = 0,

		TITLE = 1,
		TITLE_SPECIAL_1 = 2,
		TITLE_SPECIAL_2 = 3,
		HOME = 4,
		BATTLE_STANDBY = 5,
		BATTLE = 6,
		SYS_WIN_LOOP = 7,
		SYS_LOSE_LOOP = 8,
		COLOSSEUM_FINAL = 9,
        GRANDPRIX_SPECIAL       = 10,
        GRANDPRIX_SPECIAL_FINAL = 11,
		SEALED = 12,
		QUEST = 13,
		COMPETITION_LOBBY = 14,
        BINGO = 15,

        MAX,
	}

	const string CATEGORY_NAME = "BGM";
	/// <summary>
	/// Filled only by AddList and emptied by RemoveList; the first registration for a type wins.
	/// </summary>
	Dictionary<BGM_TYPE, BgmInfo> m_AudioData;
	string m_PlayBgmCueName;
	int m_CurrentBgmIdx;
	/// <summary>
	/// Read once here and used as the modulus for slot rotation, so it must be positive.
	/// </summary>
	int m_MaxBgmCount;
    float m_volume;
    bool m_isMuted;

	private class BgmInfo
	{
		public string CueName { get; private set; }
		public string CueSheet { get; private set; }

		public BgmInfo(string cueName, string cueSheet)
		{
			CueName = cueName;
			CueSheet = cueSheet;
		}
	}

	public Bgm()
	{
		m_AudioData = new Dictionary<BGM_TYPE, BgmInfo>();
		m_PlayBgmCueName = null;
		m_CurrentBgmIdx = 0;
		m_MaxBgmCount = Cute.Toolbox.AudioManager.GetBgmMaxCount();
        // Saved volume and mute are applied at construction; the mute key is the same one SE and
        // Voice read.
        SetVolume(Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.BGM_VOLUME));
        Mute(Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.SOUND_MUTE));
	}

	public void AddList(BGM_TYPE BgmType, string cueName, string cueSheet = null)
	{
		if(!m_AudioData.ContainsKey(BgmType))
		{
			// A null sheet falls back to the cue name, e.g. AddList(HOME, "bgm_home") stores sheet
			// "bgm_home"; a duplicate type is silently ignored.
			m_AudioData.Add(BgmType, new BgmInfo(cueName, cueSheet == null ? cueName : cueSheet));
		}
	}

	public void RemoveList(BGM_TYPE BgmType)
	{
		if(m_AudioData.ContainsKey(BgmType))
		{
			m_AudioData.Remove(BgmType);
		}
	}

	// BGM再生
	// BgmType : BGM種別
	// StartTime : BGMのどこから再生するか(ms)
	public virtual void Play(BGM_TYPE BgmType, float FadeTime = 0.0f, long startTime = 0)
	{
		// NONE is a no-op, so callers can pass it without registering anything.
		if(BgmType == BGM_TYPE.NONE)
		{
			return;
		}

		BgmInfo info = m_AudioData[BgmType];
		string cueSheet = info.CueSheet;
		m_PlayBgmCueName = info.CueName;

		// Plays on the current slot without stopping or advancing it, passing the sheet name for
		// all three sheet-related arguments.
		Cute.Toolbox.AudioManager.PlayBgmFromName(cueSheet, m_PlayBgmCueName, cueSheet, cueSheet, m_CurrentBgmIdx, false, FadeTime, 0f, startTime);
	}
	/// <summary>
	/// BGMのクロスフェード再生
	/// </summary>
	/// <param name="BgmType">再生するBGMタイプ</param>
	/// <param name="fadeOutTime">前のBGMのフェードアウト時間</param>
	/// <param name="fadeInTime">今のBGMのフェードイン時間</param>
	/// <param name="startTime">再生開始位置</param>
	public virtual void PlayCrossFade(BGM_TYPE BgmType, float fadeOutTime, float fadeInTime, long startTime)
	{
		if (BgmType == BGM_TYPE.NONE)
		{
			return;
		}

		BgmInfo info = m_AudioData[BgmType];
		string cueSheet = info.CueSheet;
		m_PlayBgmCueName = info.CueName;
		// The old slot fades out before the index moves; e.g. with 2 slots and index 1, slot 1 is
		// stopped and the new cue starts on (1+1)%2 = 0.
		Cute.Toolbox.AudioManager.StopFadeBgm(m_CurrentBgmIdx, fadeOutTime);
        m_CurrentBgmIdx = (++m_CurrentBgmIdx) % m_MaxBgmCount;
        Cute.Toolbox.AudioManager.PlayBgmFromName(cueSheet, m_PlayBgmCueName, cueSheet, cueSheet, m_CurrentBgmIdx, false, fadeInTime, 0f, startTime);
	}

	/// <summary>
	/// BGMのフェードアウトと再生
	/// </summary>
	/// <param name="FadeOutTime">フェードアウトタイム</param>
	public virtual void PlayFadeOut(BGM_TYPE BgmType, float FadeOutTime = 0.0f, float FadeInTime = 0.0f)
	{
		// The current slot is stopped before the NONE check, so passing NONE acts as a plain
		// fade-out and leaves the slot index unchanged.
		Cute.Toolbox.AudioManager.StopFadeBgm(m_CurrentBgmIdx, FadeOutTime);

		if (BgmType == BGM_TYPE.NONE)
		{
			return;
		}

		m_CurrentBgmIdx = (++m_CurrentBgmIdx) % m_MaxBgmCount;

		BgmInfo info = m_AudioData[BgmType];
		string cueSheet = info.CueSheet;
		m_PlayBgmCueName = info.CueName;

		Cute.Toolbox.AudioManager.PlayBgmFromName(cueSheet, m_PlayBgmCueName, cueSheet, cueSheet, m_CurrentBgmIdx, false, FadeInTime, FadeOutTime, 0L);
	}

	public virtual void Play(string cuename, float fadeInTime, long startTime)
	{
		var bgmType = BGM_TYPE.NONE;
		// 予めinstall済みだった場合、Enum指定で再生する
		if (IsPreInstall(cuename, out bgmType))
		{
			Play(bgmType, fadeInTime, startTime);
			return;
		}

		m_PlayBgmCueName = cuename;
		Cute.Toolbox.AudioManager.PlayBgmFromName(cuename, cuename, cuename, cuename, m_CurrentBgmIdx, false, fadeInTime, 0f, startTime);
	}
    public virtual void PlayCrossFade(string cuename, float fadeOutTime, float fadeInTime, long startTime)
    {
        var bgmType = BGM_TYPE.NONE;
        // 予めinstall済みだった場合、Enum指定で再生する
        if (IsPreInstall(cuename, out bgmType))
        {
            PlayCrossFade(bgmType, fadeOutTime, fadeInTime, startTime);
            return;
        }

        m_PlayBgmCueName = cuename;
        Cute.Toolbox.AudioManager.StopFadeBgm(m_CurrentBgmIdx, fadeOutTime);
        m_CurrentBgmIdx = (++m_CurrentBgmIdx) % m_MaxBgmCount;
        Cute.Toolbox.AudioManager.PlayBgmFromName(cuename, cuename, cuename, cuename, m_CurrentBgmIdx, false, fadeInTime, 0f, startTime);
    }

	// BGM一時停止
	public virtual void Pause()
	{
		// Pauses every slot, not just the current one; this class has no matching resume.
		for(int i = 0; i < m_MaxBgmCount; ++i)
		{
			Cute.Toolbox.AudioManager.PauseBgm(true, i);
		}
	}

	/// <summary>
	/// 現在再生中のBGMを止める
	/// </summary>
	public virtual void Stop(float FadeTime, Action onStopped)
	{
		m_PlayBgmCueName = null;
		var am = Cute.Toolbox.AudioManager;
		am.StopFadeBgm(m_CurrentBgmIdx, FadeTime);
		// onStopped runs after FadeTime seconds through a delayed coroutine, not when the engine
		// reports the fade finished.
		am.StartCoroutine_DelayMethod(FadeTime, onStopped);
	}

	public virtual void StopAll(float FadeTime)
	{
		m_PlayBgmCueName = null;

		for (int i = 0; i < m_MaxBgmCount; ++i)
		{
			Cute.Toolbox.AudioManager.StopFadeBgm(i, FadeTime);
		}
	}

	// BGM種別が再生中のBGM かのチェック
	public bool IsPlayBGM(BGM_TYPE bgmType)
	{
		if (bgmType == BGM_TYPE.NONE)
		{
			// NONE asks whether any cue is recorded as playing.
			return m_PlayBgmCueName != null;
		}
		// Compares only the recorded cue name, so the result reflects the last request, not the
		// engine's actual playback state.
		return (m_AudioData[bgmType].CueName == m_PlayBgmCueName);
	}

	public string GetCueSheet(BGM_TYPE bgmType)
	{
		return m_AudioData[bgmType].CueSheet;
	}

	public bool IsPreInstall(string cuename, out Bgm.BGM_TYPE type)
	{
		foreach (var bgm in m_AudioData)
		{
			var info = bgm.Value;
			// Returns the first match in dictionary enumeration order; only entries on the
			// preinstall sheet qualify.
			if (info.CueName == cuename && info.CueSheet == SoundMgr.PREINSTALL_CUESHEET)
			{
				type = bgm.Key;
				return true;
			}
		}

		type = BGM_TYPE.NONE;
		return false;
	}

    public void SetVolume(float Prm)
    {
        CriAtomExCategory.SetVolume(CATEGORY_NAME, Prm);
        m_volume = Prm;
    }
    public void Mute(bool isMute)
    {
        CriAtomExCategory.Mute(CATEGORY_NAME, isMute);
        m_isMuted = isMute;
    }
    public float GetVolume()
    {
        return m_volume;
    }
    public bool IsMuted()
    {
        return m_isMuted;
    }
}

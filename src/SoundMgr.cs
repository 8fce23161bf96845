using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The game's sound front: SE, BGM, environment sounds and voices, each over Cute.AudioManager.
/// Cue sheets are registered with AudioManager when loaded and removed when unloaded; the volumes
/// and mute are kept in PlayerPrefsWrapper.
/// </summary>
public partial class SoundMgr
{
	partial void CreateVoice();

	partial void MuteVoice(bool isMute);

	//! 常駐キューシート.
	public const string PREINSTALL_CUESHEET = "preinstall";

	private const string SE_PREFIX = "se_";
	private const string BGM_PREFIX = "bgm_";
	private const string BGM_FOLDER = "b/";
	private const string VOICE_FOLDER = "v/";
	private const float DEFAULT_BGM_FADE_OUT = 0.5f;

	private Se _se;
	private Bgm _bgm;
	private readonly HashSet<string> _loadedCueSheets = new HashSet<string>();

	private AudioManager Audio
	{
		get { return Toolbox.AudioManager; }
	}

	//! キュー情報の準備: the SE, BGM and voice players.
	public void SetCueInfo()
	{
		_se = new Se();
		_bgm = new Bgm();
		CreateVoice();
		Audio.AddCueSheet(PREINSTALL_CUESHEET, PREINSTALL_CUESHEET + AudioManager.ACB_EXTENSION, AudioManager.STR_SUBFOLDER_SE);
	}

	//! 全SE種別にキュー名を割り当てる ("se_" and the type name).
	public void AssignSe()
	{
		foreach (Se.TYPE type in Enum.GetValues(typeof(Se.TYPE)))
		{
			if (type != Se.TYPE.NONE)
			{
				_se.Load(type, SE_PREFIX + type.ToString().ToLowerInvariant());
			}
		}
	}

	//! 全BGM種別を登録する ("bgm_" and the type name, each its own cue sheet).
	public void CreateBGMList()
	{
		foreach (Bgm.BGM_TYPE type in Enum.GetValues(typeof(Bgm.BGM_TYPE)))
		{
			if (type != Bgm.BGM_TYPE.NONE && type != Bgm.BGM_TYPE.MAX)
			{
				_bgm.AddList(type, BgmCueName(type));
			}
		}
	}

	private static string BgmCueName(Bgm.BGM_TYPE type)
	{
		return BGM_PREFIX + type.ToString().ToLowerInvariant();
	}

	private bool AddCueSheet(string name, string subFolder)
	{
		if (_loadedCueSheets.Contains(name))
		{
			return true;
		}
		bool isAdded = Audio.AddCueSheet(name, string.Format(AudioManager.ACB_EXTENSION_WITHPARAM, name), subFolder, string.Format(AudioManager.AWB_EXTENSION_WITHPARAM, name));
		if (isAdded)
		{
			_loadedCueSheets.Add(name);
		}
		return isAdded;
	}

	private void RemoveCueSheet(string name)
	{
		if (_loadedCueSheets.Remove(name))
		{
			Audio.RemoveCueSheet(name);
		}
	}

	// ---------------------------------------------------------------- SE

	/// <summary>Loads an SE cue sheet and returns its name, the key that unloads it again.</summary>
	public string LoadSe(string cueSheet, Action onFinish = null)
	{
		AddCueSheet(cueSheet, AudioManager.STR_SUBFOLDER_SE);
		onFinish.Call();
		return cueSheet;
	}

	public void UnloadSe(string cueSheet)
	{
		RemoveCueSheet(cueSheet);
	}

	public void PlaySe(Se.TYPE type, bool isSeSysSummonLandingDuplicateCheck = false, bool isLoop = false)
	{
		if (!IsRejectNewSound())
		{
			if (isLoop)
			{
				_se.PlayLoop(type);
			}
			else
			{
				_se.Play(type, isSeSysSummonLandingDuplicateCheck);
			}
		}
	}

	void SoundManager.PlaySe(Se.TYPE type, bool isSeSysSummonLandingDuplicateCheck)
	{
		PlaySe(type, false, isSeSysSummonLandingDuplicateCheck);
	}

	//! キュー名で鳴らす (its cue sheet defaults to the sheet of the same name, as LoadSe loads it).
	public void PlaySeByStr(string seName, string cueSheet = null, float fadeInTime = 0f, long startTime = 0)
	{
		cueSheet = cueSheet ?? seName;
		if (!IsRejectNewSound())
		{
			_se.PlayByStr(seName, cueSheet, fadeInTime, startTime);
		}
	}

	//! キュー名で鳴らす: the cue sheet of the same name, faded in over fadeInTime from startTime (ms).
	public void PlaySeByStr(string seName, float fadeInTime, long startTime = 0)
	{
		PlaySeByStr(seName, null, fadeInTime, startTime);
	}

	public void SetAisac(Se.TYPE type, string param, float value)
	{
		_se.SetAisac(type, param, value);
	}

	public void PlayLoopSe(Se.TYPE type)
	{
		_se.PlayLoop(type);
	}

	//! トグルのSE (on or off).
	public void PlayToggleSe(bool isOn)
	{
		PlaySe(isOn ? Se.TYPE.SYS_BTN_DECIDE : Se.TYPE.SYS_BTN_CANCEL);
	}

	public void StopSe(Se.TYPE type, float fadeOutTime = 0f)
	{
		_se.Stop(type, fadeOutTime);
	}

	public void StopSe(string cueName, float fadeOutTime = 0f)
	{
		_se.Stop(cueName, fadeOutTime);
	}

	public void StopSeAll(float fadeOutTime = 0f)
	{
		_se.StopAll(fadeOutTime);
	}

	//! 環境音 (a looping SE named by its cue).
	public void PlayEnvSound(string cueName, float fadeInTime = 0f, long startTime = 0)
	{
		_se.PlayLoopByStr(cueName, fadeInTime, startTime);
	}

	public void StopEnvSound(string cueName, float fadeOutTime = 0f, bool isSkip = false)
	{
		_se.Stop(cueName, isSkip ? 0f : fadeOutTime);
	}

	// ---------------------------------------------------------------- BGM

	public void LoadBGM(Bgm.BGM_TYPE type, Action onFinish = null)
	{
		Bgm.BGM_TYPE preinstalled;
		if (type != Bgm.BGM_TYPE.NONE && !_bgm.IsPreInstall(BgmCueName(type), out preinstalled))
		{
			AddCueSheet(_bgm.GetCueSheet(type), BGM_FOLDER);
		}
		onFinish.Call();
	}

	public void UnloadBGM(Bgm.BGM_TYPE type)
	{
		if (type != Bgm.BGM_TYPE.NONE)
		{
			RemoveCueSheet(_bgm.GetCueSheet(type));
		}
	}

	public void UnloadBGM(string cueSheet)
	{
		RemoveCueSheet(cueSheet);
	}

	public void PlayBGM(Bgm.BGM_TYPE type, float fadeInTime = 0f, long startTime = 0)
	{
		LoadBGM(type);
		_bgm.Play(type, fadeInTime, startTime);
	}

	public void PlayBGM(string cueName, float fadeInTime = 0f, long startTime = 0)
	{
		AddCueSheet(cueName, BGM_FOLDER);
		_bgm.Play(cueName, fadeInTime, startTime);
	}

	public void PlayCrossFadeBGM(string cueName, float fadeOutTime, float fadeInTime, long startTime = 0)
	{
		AddCueSheet(cueName, BGM_FOLDER);
		_bgm.PlayCrossFade(cueName, fadeOutTime, fadeInTime, startTime);
	}

	//! 今のBGMを止めてから次を流す (after delay seconds).
	public void Stop_Play_BGM(Bgm.BGM_TYPE type, Action onPlay = null, float delay = 0f)
	{
		_bgm.Stop(delay, () =>
		{
			PlayBGM(type);
			onPlay.Call();
		});
	}

	public void StopBGM(Action onStopped = null, float fadeOutTime = DEFAULT_BGM_FADE_OUT)
	{
		_bgm.Stop(fadeOutTime, onStopped);
	}

	public void StopAllBGM(float fadeOutTime)
	{
		_bgm.StopAll(fadeOutTime);
	}

	public bool IsPlayBGM(Bgm.BGM_TYPE type)
	{
		return _bgm.IsPlayBGM(type);
	}

	// ---------------------------------------------------------------- Voice

	//! ボイスのアセットパス.
	public string GetVoiceLoadPath(string voiceName)
	{
		return VOICE_FOLDER + voiceName + AudioManager.ACB_EXTENSION;
	}

	public void LoadVoice(string cueSheet, Action onFinish = null)
	{
		AddCueSheet(cueSheet, VOICE_FOLDER);
		onFinish.Call();
	}

	public void UnloadVoice(string cueSheet)
	{
		RemoveCueSheet(cueSheet);
	}

	// ---------------------------------------------------------------- Volume

	public void SetBgmVolume(float volume)
	{
		_bgm.SetVolume(volume);
	}

	public float GetBgmVolume()
	{
		return _bgm.GetVolume();
	}

	public void SetSeVolume(float volume)
	{
		_se.SetVolume(volume);
	}

	public float GetSeVolume()
	{
		return _se.GetVolume();
	}

	public void SetMovieVolume(float volume)
	{
		MovieManager movieManager = Toolbox.MovieManager;
		if (movieManager != null)
		{
			movieManager.SetVolume(volume);
		}
	}

	//! 全消音.
	public void AllMute(bool isMute)
	{
		_se.Mute(isMute);
		_bgm.Mute(isMute);
		MuteVoice(isMute);
	}

	//! 新しい音を鳴らさない時 (the app in the background; a mute only silences the categories, its sounds still play).
	public bool IsRejectNewSound()
	{
		UIManager manager = UIManager.GetInstance();
		return manager != null && !manager.ApplicationHasFocus;
	}
}

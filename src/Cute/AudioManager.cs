/*
 * Plays and tracks sound through three pools of CriAtomSource children: BGM, SE and voice. Start
 * collects the pools from the configured parent objects and attaches a fader to every player, so
 * all other calls assume Start has run. Cue sheets are registered through AddCueSheet before
 * playback. BGM and voice calls pick a source by index, while SE calls take the first idle slot.
 * Shared fields remember the current BGM (name, cue id, playback handle) to skip repeat requests
 * and read its position, and _playingSe mirrors the SE slots for status queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CriWare;
using Cute;

namespace Cute {
/// <summary>
/// One SE request. PlaySeFromId(ref SoundData) plays _cueName from sheet _acbName and stores the
/// struct in _playingSe at the slot index, where IsPlaySe and IsPrepSe later match it.
/// </summary>
public struct SoundData {
	public string _acbName;
	public string _cueName;
	public int _cueId;

	public SoundData( string acbName , string cueName , int cueId ) {
		_acbName = acbName;
		_cueName = cueName;
		_cueId = cueId;
	}
};

//=================================================
// 音管理
//=================================================
public class AudioManager : MonoBehaviour, IManager {
	//決められた音の読み込み
	private readonly string[]	STR_PREINSTALL_FILENAME = new string[]{ "preinstall" };

	[SerializeField]
	private GameObject			_bgmParent = null;
	[SerializeField]
	private CriAtomSource[]	_bgm = null;
	/// <summary>
	/// Set in Start from the number of children found. Most loops stop at this count.
	/// </summary>
	private int				_bgmSourceCount;
	/// <summary>
	/// Cue name last started by PlayBgmFromName. StopBgm clears it, so the same cue can only be
	/// restarted after a stop.
	/// </summary>
	private string			_bgmName = "";
	/// <summary>
	/// PlayBgmFromId compares this and _bgmCue with its arguments, and skips the request when both
	/// match.
	/// </summary>
	private int				_cueId = -1;
	/// <summary>
	/// Written here only through the bgmCue property. PlayBgmFromId resets it to empty after each
	/// play.
	/// </summary>
	private string			_bgmCue = "";

	[SerializeField]
	private GameObject			_seParent = null;
	[SerializeField]
	private CriAtomSource[]	_se = null;
	private int				_seSourceCount;
	/// <summary>
	/// Parallel to _se: entry i is the SoundData last started on slot i by PlaySeFromId(ref).
	/// Entries are never cleared, so queries also check the live status of the slot.
	/// </summary>
	private SoundData [] _playingSe;
	[SerializeField]
	private GameObject		_voiceParent = null;
	[SerializeField]
	private CriAtomSource[]	_voice = null;
	private int				_voiceSourceCount;

	/// <summary>
	/// True only if the last PauseAllBgm(true) found a BGM source preparing or playing. It decides
	/// whether PauseAllBgm(false) resumes anything.
	/// </summary>
	private bool			_bgmPlaySuspend = false;

	/// <summary>
	/// Milliseconds, passed straight to SetFadeOutTime. SE_FADE_TIME is in seconds and is
	/// multiplied by 1000 where it is used.
	/// </summary>
	const int				BGM_FADEOUT_TIME = 500;
	const int				SONG_PREVIEW_FADE_TIME = 500;
	const int				SONG_PREVIEW_FADE_SPACE_TIME = 1500;
	const float			SE_FADE_TIME = 0.5f;

	public const int DELAY_TIME_OFFSET = -4;
	const float VOULMN_BOOST_FACTOR = 1.5f;

	public bool isDownloadVoiceUse = true;

	// ------------------------------------
	// ACB/AWB拡張子文字列
	// ------------------------------------
	public const string ACB_EXTENSION_WITHPARAM = "{0}.acb";
	/// <summary>
	/// Stripped from names to get sheet names, and appended to bare ACB names in PlayBgmFromName.
	/// </summary>
	public const string ACB_EXTENSION = ".acb";
	public const string AWB_EXTENSION_WITHPARAM = "{0}.awb";
	public const string AWB_EXTENSION = ".awb";
	
	/// <summary>
	/// AddCueSheet prepends these folder prefixes to file names. RemoveCueSheet strips only the SE
	/// and BGM ones.
	/// </summary>
	private const string	STR_SUBFOLDER_BGM		= "b/";
	public 	 const string 	STR_SUBFOLDER_SE		= "s/";
	private const string	STR_SUBFOLDER_SONG		= "l/";
	private const string	STR_SUBFOLDER_VOICE		= "v/";
	private const string	STR_SUBFOLDER_STORY		= "c/";
	private const string STR_SUBFOLDER_ROOM = "r/";

	protected bool _isRedy = false;
	/// <summary>
	/// When true, FindSe returns null, so PlaySeFromId(ref) plays nothing. ResetSoundMode clears
	/// it.
	/// </summary>
	private bool _noSeMode = false;

	private CriAtomExPlayback _playback;
	/// <summary>
	/// Handle from the most recent BGM Play, whichever bgmId was used. GetSampleTime reads it, and
	/// Volume_Bgm pushes volume changes to it.
	/// </summary>
	private CriAtomExPlayback _bgmPlayback;
	/// <summary>
	/// Last successful position in seconds. It is returned again when the sample query fails.
	/// </summary>
	private float	_sampleTime = 0.0f;

	/// <summary>
	/// Each ACB held here is disposed in OnDestroy.
	/// </summary>
	private Dictionary<string, CriAtomExAcb> _acbDictionary = new Dictionary<string, CriAtomExAcb>();

	private int _delayTime;

	private int _criDelayTime = 0;
	private int _criInitializeCount = 0;

	//リトライ回数を3回に設定しました
	const int CRI_RETRY_COUNT = 3;

	public const float			VOICE_MASTER_VOLUME = 0.8f;


	public bool isRedy
	{
		get { return _isRedy; }
	}

	public int delayTime
	{
		set { _delayTime = value; }
		get { return _delayTime; }
	}
	public string bgmName
	{
		set { _bgmName = value; }
		get { return _bgmName; }
	}
	public int cueId
	{
		set { _cueId = value; }
		get { return _cueId; }
	}
	public string bgmCue
	{
		set { _bgmCue = value; }
		get { return _bgmCue; }
	}

    void Awake()
    {
    }

	/// <summary>
	/// Runs to completion in its first step. GetComponentsInChildren also returns a CriAtomSource
	/// on the parent itself.
	/// </summary>
	IEnumerator Start() {
		//BGM
		_bgm = _bgmParent.GetComponentsInChildren<CriAtomSource>();
		_bgmSourceCount = _bgm.Length;

		for (int i = 0; i < _bgmSourceCount; i++) {
            CriAtomExPlayer atomSrc = _bgm[i].player;
			// The fader must be attached before the fade-in and fade-out setters used elsewhere in
			// this class can affect playback.
			atomSrc.AttachFader();
			atomSrc.ResetFaderParameters();
			// Gives every BGM Stop a 500 ms fade by default. StopFadeBgm overrides this per call.
			atomSrc.SetFadeOutTime(BGM_FADEOUT_TIME);
		}

		//SE
		_se = _seParent.GetComponentsInChildren<CriAtomSource>();
		_seSourceCount = _se.Length;
		// Sized to the SE pool so that slot indices map one to one.
		_playingSe = new SoundData[ _seSourceCount ];
		for( int i = 0 ; i < _seSourceCount ; i++ ){
			CriAtomExPlayer atomSrc = _se[i].player;
			atomSrc.AttachFader();
			atomSrc.ResetFaderParameters();
		}

		//Voice
		_voice = _voiceParent.GetComponentsInChildren<CriAtomSource>();
		_voiceSourceCount = _voice.Length;

		for (int i = 0; i < _voiceSourceCount; i++) {
            CriAtomExPlayer atomSrc = _voice[i].player;
			atomSrc.AttachFader();
			atomSrc.ResetFaderParameters();
		}

		// Published only after all three pools are filled.
		Toolbox.AudioManager = this;

		yield break;
	}

	//=================================================
	// サウンド初期設定のリセット
	//=================================================
	public void ResetSoundMode()
	{
		_noSeMode = false;
	}

	void Update() {
	}

	// ----------------------------------------------------
	// 再生していたBGMのポーズ
	// ----------------------------------------------------
	public void PauseAllBgm(bool pauseStatus)
	{
		// Pausing affects only active sources and remembers whether any were paused. Resuming then
		// calls Pause(false) on every BGM source, including ones paused individually.
		if (pauseStatus)
		{
			//いったん全部ポーズ、そして再生中だったらポーズさせておく
			_bgmPlaySuspend = false;
			for (int i = 0; i < _bgmSourceCount; i++)
			{
				if (_bgm[i].status == CriAtomSource.Status.Prep
				|| _bgm[i].status == CriAtomSource.Status.Playing)
				{
					_bgm[i].Pause(true);
					_bgmPlaySuspend = true;
				}
			}
		}
		else
		{
			if (_bgmPlaySuspend)
			{
				for (int i = 0; i < _bgmSourceCount; i++)
				{
					_bgm[i].Pause(false);
				}
			}
		}
	}

	/// <summary>
	/// Reads cue index 0 of the named ACB. Returns -1 if the ACB is not found or has no cue info.
	/// </summary>
	public long GetMusicLength(string acbName)
	{
		CriAtomExAcb cri = CriAtom.GetAcb(acbName);
		if (cri != null)
		{
			CriAtomEx.CueInfo cueInfo;
			if ( cri.GetCueInfo(0, out cueInfo) )
			{
				return cueInfo.length;
			}
		}
		return -1;
	}

	// ----------------------------------------------------
	// CueSheetの有無を調べる
	// ----------------------------------------------------
	public bool IsAvailableCueSheet(string cueName)
	{
		// Needs the sheet to be registered and its ACB loaded. Every SE play method uses this as
		// its gate.
		CriAtomCueSheet cueSheetData = CriAtom.GetCueSheet(cueName);

		if (cueSheetData != null && cueSheetData.acb != null)
		{
			return true;
		}
		
		return false;
	}

	// ----------------------------------------------------
	// Cueシートの登録
	// ----------------------------------------------------
	public bool AddCueSheet(string _name, string acbFile, string subFolderPath, string awbname = "")
	{
		// Replace removes every ".acb", so "foo.acb" and "foo" register as the same sheet.
		_name = _name.Replace( ACB_EXTENSION , "" );

		// A sheet already registered under the trimmed name or the raw acbFile counts as success,
		// and nothing is loaded again.
		if (CriAtom.GetCueSheet(_name) != null || CriAtom.GetCueSheet(acbFile) != null)
		{
			//既に登録されているので、登録する必要はなし
			return true;
		}

		bool isPreInstall = false;
		int len = STR_PREINSTALL_FILENAME.Length;
		for( int i = 0 ; i < len ; i++ ){
			// Exact, case-sensitive match against the preinstall list.
			if( string.Compare( _name , STR_PREINSTALL_FILENAME[i] ) == 0 ){
				isPreInstall = true;
				break;
			}
		}
		//-----------------------------------------------------
		//登録されている以外のものの登録
		//-----------------------------------------------------
		if (isPreInstall) {
			// Preinstall files keep a path relative to the subfolder: "x.acb" with
			// STR_SUBFOLDER_BGM becomes "b/x.acb". Other files get persistentDataPath + "/" +
			// "b/x.acb". An empty awbname still gets the prefix, so it is passed as the bare
			// folder path.
			acbFile = string.Format("{0}{1}",subFolderPath,acbFile);
			awbname = string.Format("{0}{1}",subFolderPath,awbname);
		} else {
			acbFile = string.Format("{0}{1}{2}{3}", Application.persistentDataPath, "/", subFolderPath, acbFile);
			awbname = string.Format("{0}{1}{2}{3}",Application.persistentDataPath,"/",subFolderPath,awbname);
		}

		CriAtomCueSheet cueSheetData = CriAtom.AddCueSheet(_name, acbFile, awbname, null);
		
		if (cueSheetData == null)
		{
			return false;
		}
		if (cueSheetData.acb == null)
		{
			// The sheet exists but its ACB did not load. Removing it keeps the check above, and
			// IsAvailableCueSheet, from treating this entry as usable next time.
			RemoveCueSheet(_name);
			return false;
		}
		
		return true;
	}

	//議論したけど、デリート処理の期間直しきれていません、修正時に作ったものです
	public bool AddCueSheetFromFileName(string _name,string acbFile,string awbname)
	{
		// Same as AddCueSheet, except the file paths are used exactly as given and only the
		// trimmed name is checked for an existing sheet.
		_name = _name.Replace( ACB_EXTENSION , "" );
		bool isPreInstall = false;
		int len = STR_PREINSTALL_FILENAME.Length;
		for( int i = 0 ; i < len ; i++ ){
			if( string.Compare( _name , STR_PREINSTALL_FILENAME[i] ) == 0 ){
				isPreInstall = true;
				break;
			}
		}

		if (CriAtom.GetCueSheet(_name) != null)
		{
			//既に登録されているので、登録する必要はなし
			return true;
		}
		
		CriAtomCueSheet cueSheetData = CriAtom.AddCueSheet(_name, acbFile, awbname, null);
		
		if (cueSheetData == null)
		{
			return false;
		}
		if (cueSheetData.acb == null)
		{
			RemoveCueSheet(_name);
			return false;
		}
		
		return true;
	}

	public void RemoveCueSheet(string name)
	{
		// Turns a file path into a sheet name, for example "s/foo.acb" into "foo". Prefixes of
		// other subfolders are left in place.
		name = name.Replace( AWB_EXTENSION , "" );
		name = name.Replace( ACB_EXTENSION , "" );
		name = name.Replace( STR_SUBFOLDER_SE , "" );
		name = name.Replace( STR_SUBFOLDER_BGM , "" );
		CriAtom.RemoveCueSheet(name);
	}

	// ----------------------------------------------------
	// Cueシートの削除！
	// ----------------------------------------------------
	public void RemoveCueSheet(List<string> nameList)
	{
		int count = nameList.Count;
		for (int i = 0; i < count; i++)
		{
			RemoveCueSheet(nameList[i]);
		}
	}

	public float GetSampleTime()
	{
		long sample;
		int rate;
		// Seconds = samples / rate. For example, 441000 samples at 44100 Hz gives 10.0.
		if ( _bgmPlayback.GetNumPlayedSamples(out sample, out rate) )
		{
			_sampleTime = (float)sample / (float)rate;
		}
		return _sampleTime;
	}

	void OnDestroy() {
		foreach (KeyValuePair<string, CriAtomExAcb> pair in _acbDictionary) {
			pair.Value.Dispose();
		}
	}

	public int GetDelayTimeFromCRI()
	{
		int _delaytime_from_cri = 0;

		// Once the count reaches CRI_RETRY_COUNT the result is 0. Otherwise the delay is divided
		// by 10 with integer division, so 47 gives 4.
		if (_criInitializeCount >= CRI_RETRY_COUNT)
		{
			return _delaytime_from_cri;
		}

		_delaytime_from_cri = _criDelayTime / 10;

		return _delaytime_from_cri;
	}

	/// <summary>
	/// BGM再生用CriAtomSourceを取得
	/// ロンチャー用
	/// </summary>
	/// <param name="bgmId"></param>
	/// <returns></returns>
	public CriAtomSource GetBgmSource(int bgmId)
	{
		// bgmId must lie between 0 and GetBgmMaxCount() - 1.
		return _bgm[bgmId];
	}

    public int GetBgmMaxCount(){
        return _bgmSourceCount;
    }

	/// <summary>
	/// BGMのボリューム設定
	/// </summary>
	/// <param name="level"></param>
	/// <param name="mute"></param>
	/// <param name="bgmId">設定するBGM番号、-1で全部</param>
	public void VolumeUpdate_Bgm( int level , bool mute , int bgmId = -1)
	{
		// level is on a 0–10 scale and becomes 0–1, so 7 gives 0.7. A negative bgmId applies the
		// level to every BGM source.
		if(bgmId < 0 )
		{
			CriAtomSource[] bgms = _bgm;
			for( int i = 0, cnt = bgms.Length; i < cnt; i++ ) {
				Volume_Bgm( level*0.1f, mute, i);
			}
		}
		else{
			Volume_Bgm( level*0.1f, mute, bgmId);
		}
	}

	public void Volume_Bgm( float level , bool mute , int bgmId = -1)
	{
		if( mute )
		{
			level = 0.0f;
		}

		if(bgmId < 0 )
		{
			CriAtomSource[] bgms = _bgm;
			for( int i = 0, cnt = bgms.Length; i < cnt; i++ ) {
				_bgm[i].volume = level;
				// Applies the new volume to the latest BGM playback handle, not to one that
				// belongs to source i.
				_bgm[i].player.Update(_bgmPlayback);
			}
		}
		else{
			_bgm[bgmId].volume = level;
			_bgm[bgmId].player.Update(_bgmPlayback);
		}

	}

	// ----------------------------------------------------
	// BGMの再生中チェック
	// ----------------------------------------------------
	public bool IsPlayBgm(int bgmId = 0)
	{
		// Prep counts as playing, so a cue that has just been started reports true.
		if (_bgm[bgmId].status == CriAtomSource.Status.Prep
			|| _bgm[bgmId].status == CriAtomSource.Status.Playing)
		{
			return true;
		}

		return false;
	}

	// ----------------------------------------------------
	// BGM再生名前指定
	// ----------------------------------------------------
	public int PlayBgmFromName(string cueSheet, string cueName,string acbName,string awbName = "", int bgmId = 0, bool loop = true,float FadeInfime = 0.0f, float OffsetTime = 0.0f,long startTime = 0)
	{
		// Asking again for the cue that is already playing returns -1 without restarting it.
		if (this._bgmName == cueName)
		{
			return -1;
		}

		string acbFile = "";
		string awbFile = "";
		// An empty name leaves the file name empty. This only matters when the sheet is not
		// registered yet.
		if ( acbName.CompareTo( "" ) != 0 )
		{ 
			acbFile = acbName + AudioManager.ACB_EXTENSION;
		}
		if ( awbName.CompareTo( "" ) != 0 )
		{
			awbFile = awbName + AudioManager.AWB_EXTENSION;
		}

		//Acb/Awbをデフォルトではなく、リスト指定によるロード
		if (AddCueSheet(cueSheet, acbFile, AudioManager.STR_SUBFOLDER_BGM, awbFile))
		{
			StopBgm(bgmId);
			_bgm[bgmId].cueSheet = cueSheet;
			_bgm[bgmId].cueName = cueName;
			// The fader is reset so settings from an earlier play do not carry over. Times in
			// seconds become milliseconds, so 1.5 gives 1500.
			_bgm[bgmId].player.ResetFaderParameters();
			_bgm[bgmId].player.SetStartTime(startTime);
			_bgm[bgmId].player.SetFadeInTime( (int)(FadeInfime*1000.0f) );
			_bgm[bgmId].player.SetFadeInStartOffset( (int)(OffsetTime*1000.0f) );			
			_bgm[bgmId].loop = loop;
			this._bgmPlayback = _bgm[bgmId].Play();
			this._bgmName = cueName;
			// Returns 0 on success. Both the skip and a failed registration return -1.
			return 0;
		}
		else
		{
			//失敗
			return -1;
		}
	}

	/// <summary>
	/// BGM再生(Cueシート指定) _cueIdがiosの再生データ
	/// </summary>
	/// <param name="cueSheet"></param>
	/// <param name="bgmId"></param>
	/// <param name="loop"></param>
	public int PlayBgmFromId(string cueSheet, int cueId, int bgmId = 0, bool loop = true,float FadeInfime = 0.0f, float OffsetTime = 0.0f,long startTime = 0)
	{
		//既に再生中の音楽を誘うと何も起こらないように
		if (this._bgmCue == cueSheet && cueId == this._cueId)
		{
			// Returns -1 when skipped, 0 when the sheet is not registered (this method never
			// registers one), and 1 when played. It does not update _bgmName.
			return -1;
		}

		if (CriAtom.GetCueSheet(cueSheet) != null)
		{
			StopBgm(bgmId);
			_bgm[bgmId].cueSheet = cueSheet;
			_bgm[bgmId].player.ResetFaderParameters();
			_bgm[bgmId].player.SetStartTime(startTime);
			_bgm[bgmId].player.SetFadeInTime( (int)(FadeInfime*1000.0f) );
			_bgm[bgmId].player.SetFadeInStartOffset( (int)(OffsetTime*1000.0f) );			
			_bgm[bgmId].loop = loop;
			this._bgmPlayback = _bgm[bgmId].Play(cueId);
			this._cueId = cueId;
			this._bgmCue = "";
		}
		else
		{
			return 0; 
		}

		return 1; //BGMが登録済みで再生に成功
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	/// <param name="bgmId"></param>
	public void StopBgm(int bgmId = 0)
	{
		// Clearing the name lets PlayBgmFromName start the same cue again. Stop uses whatever
		// fade-out time the player currently has.
		this._bgmName = "";
		_bgm[bgmId].Stop();
	}

	/// <summary>
	/// BGM一時停止、ポーズ
	/// </summary>
	/// <param name="bgmId"></param>
	public void PauseBgm(bool isPause, int bgmId = 0)
	{
		_bgm[bgmId].Pause(isPause);
	}

	/// <summary>
	/// BGMフェードアウトで停止
	/// </summary>
	/// <param name="bgmId"></param>
	/// <param name="time"></param>
	public void StopFadeBgm( int bgmId=0, float time=SE_FADE_TIME )
	{
		// The fade-out time set here stays on the player for later stops unless it is reset.
		this._bgm[bgmId].player.SetFadeOutTime((int)(time * 1000f));
		StopBgm(bgmId);
	}

	/// <summary>
	/// BGM音量
	/// </summary>
	public void SetBgmVolume(float volume)
	{
			// Forwards to another manager and leaves the sources here untouched.
			GameMgr.GetIns().GetSoundMgr().SetBgmVolume( volume );
	}

	//=================================================
	// コールバックで音を鳴らす
	//=================================================
	public void StartCoroutine_DelayMethod(float waitTime, System.Action process)
	{
		// Runs as a coroutine of this component, so it stops if this object is deactivated or
		// destroyed.
		StartCoroutine(Timer.DelayMethod(waitTime, process));
	}

	//=========================================================================
	// SE
	//=========================================================================
	// ----------------------------------------------------
	// SEボリューム設定
	// ----------------------------------------------------
	public void VolumeUpdate_Se(int level , bool mute)
	{
		Volume_Se( level*0.1f , mute );
	}

	public void Volume_Se( float level , bool mute )
	{
		if( mute )
		{
			level = 0.0f;
		}

		// Applies to every SE slot. There is no per-slot variant.
		for (int i = 0; i < _seSourceCount; i++)
		{
			_se[i].volume = level;
		}
	}

	/// <summary>
	/// Returns the slot index, or -1 when no slot is free or SE is suppressed. Plays by _cueName,
	/// ignores _cueId, and records seData so the IsPlaySe queries can find it.
	/// </summary>
	public int PlaySeFromId( ref SoundData seData, bool loop = false ) {
		int index = -1;
		CriAtomSource se = FindSe( ref seData , out index );
		if( se != null ){
			se.cueSheet = seData._acbName;
			se.loop = loop;
			CriAtomExPlayer player = se.player;
			player.ResetFaderParameters();
			// A zero fade-out makes a later plain Stop cut the sound at once. StopSe sets its own
			// fade before stopping.
			player.SetFadeOutTime(0);
			se.Play( seData._cueName );
			_playingSe[index] = seData;
			return index;
		}
		return index;
	}
	/// <summary>
	/// Plays by cue id on the first free slot. It neither checks _noSeMode nor records anything in
	/// _playingSe.
	/// </summary>
	public int PlaySeFromId(string cueName, int cueId, bool loop = false)
	{
		//SEが登録されていない場合は、登録されるまで再生しない
		if (!IsAvailableCueSheet(cueName))
		{
			return -1;
		}

		for (int i = 0; i < _seSourceCount; i++)
		{
			if (_se[i].status == CriAtomSource.Status.PlayEnd)
			{
				_se[i].Stop();
			}
			if (_se[i].status == CriAtomSource.Status.Stop)
			{
				_se[i].cueSheet = cueName;
				_se[i].loop = loop;
				_se[i].Play(cueId);
				return i;
			}
		}
		return -1;
	}
	private CriAtomSource FindSe( ref SoundData seData , out int index  ) {
		index = -1;
		if( _noSeMode == true ){
			return null;
		}

		//SEが登録されていない場合は、登録されるまで再生しない
		if (!IsAvailableCueSheet(seData._acbName))
		{
			Debug.LogError(string.Format("No Include Acb!!!:{0},{1}",seData._acbName,seData._cueName ));
			return null;
		}

		for (int i = 0; i < _seSourceCount; i++)
		{
			// A finished slot is stopped first so it reaches Stop and can be reused in the same
			// pass. Busy slots are never taken over, and if none is free the result is null.
			if (_se[i].status == CriAtomSource.Status.PlayEnd)
			{
				_se[i].Stop();
			}
			if (_se[i].status == CriAtomSource.Status.Stop)
			{
				index = i;
				return _se[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Same slot search as FindSe. Plays by cue id and records nothing in _playingSe.
	/// </summary>
	public int PlaySe(string cueName, int cueId, bool loop = false)
	{
		//SEが登録されていない場合は、登録されるまで再生しない
		if (!IsAvailableCueSheet(cueName))
		{
			return -1;
		}

		for (int i = 0; i < _seSourceCount; i++)
		{
			if (_se[i].status == CriAtomSource.Status.PlayEnd)
			{
				_se[i].Stop();
			}
			if (_se[i].status == CriAtomSource.Status.Stop)
			{
				_se[i].cueSheet = cueName;
				_se[i].loop = loop;
				_se[i].Play(cueId);
				return i;
			}
		}
		return -1;
	}

	public void StopSe(int index, float fadeout = SE_FADE_TIME) {
		// An out-of-range index is ignored, which lets StopSeAll pass every index without extra
		// checks.
		if (index < 0 || index >= _seSourceCount)
		{
			return;
		}
		// Clears the pause on a Playing slot before the fading stop.
		ResumeSe(index);
		_se[index].player.SetFadeOutTime((int)(fadeout * 1000.0f));
		_se[index].Stop();
	}

	/// <summary>
	/// SE停止
	/// </summary>
	/// <param name="cuename"></param>
	public void StopSe(string cuename, float fadeout = SE_FADE_TIME) {
		for (int i = 0; i < _se.Length; i++)
		{
			// Matches on the source's cueName. Slots started by cue id keep whatever cueName they
			// had before. Every matching slot is stopped.
			if (_se[i].cueName.CompareTo(cuename) == 0)
			{
				ResumeSe(i);
				_se[i].player.SetFadeOutTime((int)(fadeout * 1000.0f));
				_se[i].Stop();
			}
		}
	}

	public void StopSeAll(float fadeout = SE_FADE_TIME) {
		for (int i = 0; i < _seSourceCount; i++)
		{
			StopSe(i, fadeout);
		}
	}


	public void PauseSe(int index) {
		if ((index < 0 || index >= _seSourceCount))
		{
			return;
		}

		// Only a Playing or Prep slot is paused.
		if (_se[index].status != CriAtomSource.Status.Playing && _se[index].status != CriAtomSource.Status.Prep)
		{
			return;
		}
		_se[index].Pause(true);
	}

	public void ResumeSe(int index) {
		if ((index < 0 || index >= _seSourceCount))
		{
			return;
		}

		// Only a slot whose status is Playing is unpaused.
		if (_se[index].status != CriAtomSource.Status.Playing)
		{
			return;
		}
		_se[index].Pause(false);
	}

	//SE再生中チェック
	public bool IsPlaySe(string cueName, int cueId)
	{
		for (int i = 0; i < _seSourceCount; i++)
		{
			// Only records written by PlaySeFromId(ref) can match. Because records persist after a
			// stop, the status check decides the result.
			if(_playingSe[i]._cueName == cueName && _playingSe[i]._cueId == cueId ){
				if (_se[i].status == CriAtomSource.Status.Prep || _se[i].status == CriAtomSource.Status.Playing)
				{
					return true;
				}
			}
		}
		return false;
	}
	//再生中、またはPrepしているSEが何個あるのか
	public bool IsPlaySe(string cueSheetName, string cueName,out int number)
	{
		number = 0;
		for (int i = 0; i < _seSourceCount; i++)
		{
			if( _playingSe[i]._acbName == cueSheetName && _playingSe[i]._cueName == cueName){
				// Counts Playing slots only. IsPrepSe counts the Prep ones.
				if ( _se[i].status == CriAtomSource.Status.Playing)
				{
					number++;
				}
			}
		}
		if( number > 0 ){
			return true;
		}
		return false;
	}
	public bool IsPrepSe(string cueSheetName, string cueName,out int number)
	{
		number = 0;
		for (int i = 0; i < _seSourceCount; i++)
		{
			if( _playingSe[i]._acbName == cueSheetName && _playingSe[i]._cueName == cueName){
				if ( _se[i].status == CriAtomSource.Status.Prep)
				{
					number++;
				}
			}
		}
		if( number > 0 ){
			return true;
		}
		return false;
	}

	public void ResetSe()
	{
		for (int i = 0; i < _seSourceCount; i++)
		{
			// Stops each slot and then clears its pause, so no slot is left paused.
			_se[i].Stop();
			_se[i].Pause(false);
		}
	}

	public bool IsPlaySe(int index) {
		// index must be within the SE pool. There is no bounds check here.
		if (_se[index].status == CriAtomSource.Status.Prep || _se[index].status == CriAtomSource.Status.Playing)
		{
			return true;
		}

		return false;
	}

	// ----------------------------------------------------
	// パラメータ変更
	// ----------------------------------------------------
	public void SetAisac(string cuename, string param, float num)
	{
		for (int i = 0; i < _se.Length; i++)
		{
			// Matches slots by cueName, as StopSe(string) does.
			if (_se[i].cueName.CompareTo(cuename) == 0)
			{
				_se[i].SetAisacControl(param, num);
			}
		}
	}

	/// <summary>
	/// SE再生 名前指定
	/// </summary>
	/// <param name="acbName"></param>
	/// <param name="seName"></param>
	/// <param name="loop"></param>
	/// <param name="fadeInfime"></param>
	public int PlaySeFromName( string acbName , string seName, bool loop=false, float fadeInfime = 0.0f, long startTime=0)
	{
		//SEが登録されていない場合は、登録されるまで再生しない
		if (!IsAvailableCueSheet(acbName))
		{
			return -1;
		}

		for (int i = 0; i < _seSourceCount; i++)
		{
			if (_se[i].status == CriAtomSource.Status.PlayEnd)
			{
				_se[i].Stop();
			}
			if (_se[i].status == CriAtomSource.Status.Stop)
			{
				_se[i].cueSheet = acbName;
				// Setting cueName here lets StopSe(string) and SetAisac find this slot later. The
				// fade-in time is converted from seconds to milliseconds.
				_se[i].cueName = seName;
				_se[i].loop = loop;
				_se[i].player.ResetFaderParameters();
				_se[i].player.SetStartTime(startTime);
				_se[i].player.SetFadeInTime((int)(fadeInfime*1000.0f));
				_se[i].Play( seName );
				return i;
			}
		}

		return -1;
	}

	//=========================================================================
	// VOICE
	//=========================================================================
	public int GetVoiceSourceCount() {
		return _voiceSourceCount;
	}

	// ----------------------------------------------------
	// ボイスの音量設定
	// ----------------------------------------------------
	public void VolumeUpdate_Voice( int level, bool mute, int voiceId = -1 )
	{
		// level is on a 0–10 scale and becomes 0–1. A negative voiceId sets every voice source.
		Volume_Voice( level * 0.1f, mute, voiceId );
	}

	public void Volume_Voice( float level, bool mute, int voiceId = -1 )
	{
		if( mute )
		{
			level = 0.0f;
		}

		if( voiceId < 0 )
		{
			CriAtomSource[] voices = _voice;
			for( int i = 0, cnt = voices.Length; i < cnt; i++ ) {
				_voice[i].volume = level;
			}
		}
		else
		{
			_voice[voiceId].volume = level;
		}
	}

	public bool IsPlayVoice(int index)
	{
		if (_voice[index].status == CriAtomSource.Status.Prep
				|| _voice[index].status == CriAtomSource.Status.Playing)
		{
			return true;
		}

		return false;
	}

	public void PlayVoice(int voiceId, string acbFile, string cueSheet, string cueName)
	{
		// The registration result is ignored and no AWB name is given, so playback proceeds even
		// if loading failed.
		AddCueSheet(cueSheet, acbFile, AudioManager.STR_SUBFOLDER_VOICE);
		_voice[voiceId].Play(cueName);
	}
	public void PlayVoice(int voiceId, string cueName)
	{
		// The source must already hold a cue sheet from an earlier call.
		_voice[voiceId].Play(cueName);
	}

	public void StopVoice(int voiceId, float fadetout = 0.5f) {
		CriAtomSource voiceSrc = _voice[voiceId];
		if( voiceSrc != null && voiceSrc.player != null )
		{
			// Seconds become milliseconds, so the default 0.5 gives 500.
			voiceSrc.player.SetFadeOutTime( (int)(fadetout*1000.0f) );
			voiceSrc.Stop();
		}
	}
	
	private System.Action _callbackVoiseEnd;
}

}

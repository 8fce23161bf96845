/*
 * Control moves between a load phase and a step loop. The constructor starts LoadCoroutine on the
 * view, and IsValid turns true only once the tables, the individual file, the resource bundles and
 * the CommandController are all ready. Each Update then ticks the timers and the lip sync, runs a
 * step while State is EXEC and counts auto-message time while it is TRANSWAIT_CLICK. The view's
 * calls to OnEndMessage, OnClick and OnEndPlayMovie move the state on from the waits. The
 * definition dictionaries are filled once during loading and are only read after that, and Dispose
 * releases every bundle that was loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Scenario2.MasterData;
using Wizard.ScenarioCommand;
using Wizard.ScenarioData;

namespace Wizard
{
	/// <summary>
	/// The scenario system behind ScenarioUI: it loads one scenario's definitions, texts and
	/// resources, builds its commands and runs them a step at a time. A step runs until it waits:
	/// for the message to finish and a tap, a timer, a movie, a choice or an animation. The files
	/// share the individual param format of the scenario player (rows keyed by
	/// ScenarioFormat.DEF_GROUP, a count and that many equal entries).
	/// </summary>
	public class Scenario
	{
		/// <summary>
		/// Update acts only on EXEC and TRANSWAIT_CLICK. In this class only EXEC, TRANSWAIT_CLICK
		/// and END are ever set. The other waits are entered through the public SetState, and from
		/// them the scenario leaves only by a matching call such as OnEndMessage or OnEndPlayMovie.
		/// </summary>
		public enum STATE
		{
			NONE,
			EXEC,
			TRANSWAIT_END_MSG,
			TRANSWAIT_CLICK,
			TRANSWAIT_END_TIMER,
			TRANSWAIT_END_PLAYMOVIE,
			TRANSWAIT_CHOICES_CHOSEN,
			TRANSWAIT_END_ANIMATION,
			END,
		}

		private const string PARAM_PATH = "Story/Param/";
		private const string TEXT_PATH = "Storylang/Text/";
		private const string COMMON_ID = "common";
		private const string SWING_BG_ID = "swing_bg";
		private const string NAME_ID = "name";
		/// <summary>
		/// In ReadSwingBg a swing count equal to this text becomes int.MaxValue. For example, a row
		/// "x,-1,…" gives int.MaxValue and a row "x,3,…" gives 3.
		/// </summary>
		private const string INFINITE_TIMES = "-1";
		private const string ENV_SOUND_CATEGORY_NAME = "Sub_se";

		private readonly ScenarioUI _view;
		/// <summary>
		/// Every bundle name LoadAssetsCoroutine requests is recorded here, so that Dispose can
		/// remove the whole group in one call.
		/// </summary>
		private readonly List<string> _loadedAssets = new List<string>();
		private CommandController _controller;
		/// <summary>
		/// This flag is false until LoadCoroutine ends and false again after Dispose. Update does
		/// nothing while it is false, so steps never run against half-filled lists.
		/// </summary>
		private bool _isValid;
		private bool _isPause;
		private bool _isAutoMessage;
		private bool _isMessageEnd;
		/// <summary>
		/// Seconds spent in TRANSWAIT_CLICK while auto mode is on and no voice is playing. It is
		/// reset when the wait starts, when auto mode is switched and after each automatic advance.
		/// </summary>
		private float _autoMessageElapsed;
		/// <summary>
		/// Only PlayVoice sets this, not PlayLogVoice. A voice replayed from the log therefore
		/// moves no mouths and never fires OnEndVoiceCallback.
		/// </summary>
		private bool _isTalking;

		public STATE State { get; private set; } = STATE.NONE;
		public ScenarioOption Option { get; }
		public TimerMgr TimerMgr { get; } = new TimerMgr();

		public Dictionary<string, string> BgmList { get; } = new Dictionary<string, string>();
		public Dictionary<string, string> EnvSoundList { get; } = new Dictionary<string, string>();
		public Dictionary<string, BgData> BgList { get; } = new Dictionary<string, BgData>();
		public Dictionary<string, CharaData> CharaList { get; } = new Dictionary<string, CharaData>();
		public Dictionary<string, PrefabData> BgEffectList { get; } = new Dictionary<string, PrefabData>();
		public Dictionary<string, PrefabData> CharaEffectList { get; } = new Dictionary<string, PrefabData>();
		public Dictionary<string, _3dObjectData> _3dObjectList { get; } = new Dictionary<string, _3dObjectData>();
		public Dictionary<string, SwingBgData> SwingBgDataList { get; } = new Dictionary<string, SwingBgData>();
		public Dictionary<string, string> MovieSubtitlesList { get; } = new Dictionary<string, string>();
		public Dictionary<string, MessageData> MessageList { get; } = new Dictionary<string, MessageData>();
		public Dictionary<string, string> NameTextList { get; } = new Dictionary<string, string>();
		public Dictionary<string, string> IndividualTextList { get; } = new Dictionary<string, string>();

		public ScenarioMessageWindowData MessageWindowData { get; } = new ScenarioMessageWindowData();
		/// <summary>
		/// A new object is made for each step rather than clearing the old one. The object passed
		/// to the log view for an earlier step is therefore never changed by a later step.
		/// </summary>
		public ScenarioLogData LogData { get; private set; } = new ScenarioLogData();
		public List<CharaData> SpeakingCharaList { get; } = new List<CharaData>();

		public int MessageSpeed { get; private set; }
		public float BgmPlayTop_FadeInTime { get; private set; }
		public float BgmPlayMiddle_FadeInTime { get; private set; }
		public float BgmStop_FadeOutTime { get; private set; }
		public float BgmCrossFade_FadeOutTime { get; private set; }
		public float BgmCrossFade_FadeInTime { get; private set; }
		public float EnvSoundPlay_FadeInTime { get; private set; }
		public float EnvSoundStop_FadeOutTime { get; private set; }
		public float VoiceStop_FadeOutTime { get; private set; }
		public float SeStop_FadeOutTime { get; private set; }

		/// <summary>
		/// Run once when the current message has been shown in full.
		/// </summary>
		public Action OnEndMessageCallback { get; set; }

		/// <summary>
		/// Run once when the scenario moves on to the next step.
		/// </summary>
		public Action OnTransNextCallback { get; set; }

		/// <summary>
		/// Run once when the current voice ends.
		/// </summary>
		public Action OnEndVoiceCallback { get; set; }

		public ScenarioResultType Result { get; set; } = ScenarioResultType.None;
		public string ChosenUnlockChapterId { get; set; }

		/// <summary>
		/// The sound manager is looked up from GameMgr on every use.
		/// </summary>
		private static SoundMgr SoundMgr => GameMgr.GetIns().GetSoundMgr();

		/// <summary>
		/// The constructor returns before loading ends. Skip and GetSkipEndType use _controller, so
		/// they must wait until IsValid is true.
		/// </summary>
		public Scenario(ScenarioUI view, string scenarioId, ScenarioOption option)
		{
			_view = view;
			Option = option;
			_view.StartCoroutine(LoadCoroutine(scenarioId));
		}

		public bool IsValid()
		{
			return _isValid;
		}

		//--------------------------------------------------
		// Loading
		//--------------------------------------------------

		private IEnumerator LoadCoroutine(string scenarioId)
		{
			var resMgr = Toolbox.ResourcesManager;
			// The common, swing and text bundles load first because the individual file, read from
			// them, names the resource bundles that are loaded next.
			var textBundles = new List<string>
			{
				$"story_scenario_param_{COMMON_ID}.unity3d",
				$"story_scenario_param_{SWING_BG_ID}.unity3d",
				$"story_scenario_param_{scenarioId}.unity3d",
				$"storylang_scenario_text_{NAME_ID}.unity3d",
				$"storylang_scenario_text_{scenarioId}.unity3d",
			};
			yield return LoadAssetsCoroutine(textBundles);

			ReadCommon(LoadText(PARAM_PATH + ScenarioFormat.PARAM_PREFIX + COMMON_ID));
			ReadSwingBg(LoadText(PARAM_PATH + ScenarioFormat.PARAM_PREFIX + SWING_BG_ID));
			ReadTexts(LoadText(TEXT_PATH + ScenarioFormat.TEXT_PREFIX + NAME_ID), NameTextList);
			ReadTexts(LoadText(TEXT_PATH + ScenarioFormat.TEXT_PREFIX + scenarioId), IndividualTextList);

			var definitions = new Definitions();
			// ReadIndividual fills the sound, message and subtitle lists directly. It gathers the
			// resource definitions into definitions and returns only the command rows.
			var commandDatas = ReadIndividual(LoadText(PARAM_PATH + ScenarioFormat.PARAM_PREFIX + scenarioId), definitions);

			// The resource bundles must be loaded before CreateResources calls LoadObject on them.
			yield return LoadAssetsCoroutine(definitions.AssetBundles);
			CreateResources(definitions);

			_controller = new CommandController(_view, this, commandDatas);
			// This is set last, so Update starts running steps only once the controller exists.
			_isValid = true;
		}

		private IEnumerator LoadAssetsCoroutine(List<string> bundles)
		{
			// Duplicate names within one call are requested once. For example, two characters that
			// share a file give a single "story_…" bundle.
			var newBundles = bundles.Distinct().ToList();
			_loadedAssets.AddRange(newBundles);
			yield return Toolbox.ResourcesManager.LoadAssetGroupAsync(newBundles);
		}

		private static string LoadText(string objectPath)
		{
			var asset = Toolbox.ResourcesManager.LoadObject<TextAsset>(objectPath);
			// When the asset is missing, the reader gets an empty text instead of null.
			return asset != null ? asset.text : string.Empty;
		}

		private static IEnumerable<string[]> Rows(string text)
		{
			foreach (ArrayList line in Cute.Utility.ConvertCSV(text, true))
			{
				// Each CSV row arrives as an ArrayList and is copied into a string array for the
				// readers.
				yield return (string[])line.ToArray(typeof(string));
			}
		}

		private void ReadCommon(string text)
		{
			foreach (var values in Rows(text))
			{
				// For a one-column row, value is null, and the Parse for a known key then throws.
				// Keys that no case matches are ignored.
				var value = values.Length > 1 ? values[1] : null;
				switch ((ScenarioFormat.COMMON_KEY)int.Parse(values[0]))
				{
					case ScenarioFormat.COMMON_KEY.メッセージ_スピード: MessageSpeed = int.Parse(value); break;
					case ScenarioFormat.COMMON_KEY.BGM_最初から再生_フェードイン時間: BgmPlayTop_FadeInTime = float.Parse(value); break;
					case ScenarioFormat.COMMON_KEY.BGM_途中から再生_フェードイン時間: BgmPlayMiddle_FadeInTime = float.Parse(value); break;
					case ScenarioFormat.COMMON_KEY.BGM_停止_フェードアウト時間: BgmStop_FadeOutTime = float.Parse(value); break;
					case ScenarioFormat.COMMON_KEY.BGM_クロスフェード_フェードアウト時間: BgmCrossFade_FadeOutTime = float.Parse(value); break;
					case ScenarioFormat.COMMON_KEY.BGM_クロスフェード_フェードイン時間: BgmCrossFade_FadeInTime = float.Parse(value); break;
					case ScenarioFormat.COMMON_KEY.環境音_再生_フェードイン時間: EnvSoundPlay_FadeInTime = float.Parse(value); break;
					case ScenarioFormat.COMMON_KEY.環境音_停止_フェードアウト時間: EnvSoundStop_FadeOutTime = float.Parse(value); break;
					case ScenarioFormat.COMMON_KEY.ボイス_停止_フェードアウト時間: VoiceStop_FadeOutTime = float.Parse(value); break;
					case ScenarioFormat.COMMON_KEY.SE_停止_フェードアウト時間: SeStop_FadeOutTime = float.Parse(value); break;
				}
			}
		}

		/// <summary>
		/// The first row names the table; each further row is id, times ("-1" for endless), cycle
		/// time and the swing vector.
		/// </summary>
		private void ReadSwingBg(string text)
		{
			foreach (var values in Rows(text).Skip(1))
			{
				// Add throws if a swing id appears twice.
				var times = values[1] == INFINITE_TIMES ? int.MaxValue : int.Parse(values[1]);
				SwingBgDataList.Add(values[0], new SwingBgData(times, float.Parse(values[2]), float.Parse(values[3]), float.Parse(values[4])));
			}
		}

		private static void ReadTexts(string text, Dictionary<string, string> texts)
		{
			foreach (var values in Rows(text))
			{
				// The first column is the id and the second is the text. A duplicate id throws at
				// Add.
				texts.Add(values[0], values[1]);
			}
		}

		/// <summary>
		/// The definitions that need resources, kept until their asset bundles are loaded.
		/// </summary>
		private class Definitions
		{
			public readonly List<BackgroundDefineData> Backgrounds = new List<BackgroundDefineData>();
			public readonly List<CharacterDefineData> Characters = new List<CharacterDefineData>();
			public readonly List<EnvironmentEffectDefineData> BgEffects = new List<EnvironmentEffectDefineData>();
			public readonly List<CharacterEffectDefineData> CharaEffects = new List<CharacterEffectDefineData>();
			public readonly List<_3dEffectDefineData> _3dObjects = new List<_3dEffectDefineData>();
			public readonly List<string> AssetBundles = new List<string>();
		}

		private List<string[]> ReadIndividual(string text, Definitions definitions)
		{
			var commandDatas = new List<string[]>();

			foreach (var row in Rows(text))
			{
				// The group number is dropped here. That leaves values[0] as the entry count that
				// EntryValues expects, except in the Prefab group, where values[0] is the kind.
				var values = row.Skip(1).ToArray();
				switch ((ScenarioFormat.DEF_GROUP)int.Parse(row[0]))
				{
					case ScenarioFormat.DEF_GROUP.BGM定義:
						foreach (var x in Entries(values, v => new BgmDefineData(v))) BgmList.Add(x.Id, x.FileName);
						break;
					case ScenarioFormat.DEF_GROUP.環境音定義:
						foreach (var x in Entries(values, v => new EnvironmentSoundDefineData(v))) EnvSoundList.Add(x.Id, x.FileName);
						break;
					case ScenarioFormat.DEF_GROUP.背景定義:
						definitions.Backgrounds.AddRange(Entries(values, v => new BackgroundDefineData(v)));
						break;
					case ScenarioFormat.DEF_GROUP.キャラ定義:
						definitions.Characters.AddRange(Entries(values, v => new CharacterDefineData(v)));
						break;
					case ScenarioFormat.DEF_GROUP.Prefab定義:
						// The first value tells the kind: 0 for background effects, else character
						// effects.
						if (int.Parse(values[0]) == 0)
						{
							// Skip(1) removes the kind, so the entry count leads again.
							definitions.BgEffects.AddRange(Entries(values.Skip(1).ToArray(), v => new EnvironmentEffectDefineData(v)));
						}
						else
						{
							definitions.CharaEffects.AddRange(Entries(values.Skip(1).ToArray(), v => new CharacterEffectDefineData(v)));
						}
						break;
					case ScenarioFormat.DEF_GROUP.メッセージ定義:
						foreach (var v in EntryValues(values))
						{
							MessageList.Add(v[0], new MessageData((ScenarioFormat.NAME_DISP_POS)int.Parse(v[1]), v[2], v[3]));
						}
						break;
					case ScenarioFormat.DEF_GROUP.シナリオ定義:
						// Scenario rows are kept whole and in file order, and the
						// CommandController runs them in that order.
						commandDatas.Add(values);
						break;
					case ScenarioFormat.DEF_GROUP.シナリオ定義区切り:
						// A null entry stands in the list for each シナリオ定義区切り row.
						commandDatas.Add(null);
						break;
					case ScenarioFormat.DEF_GROUP.動画定義:
						foreach (var x in Entries(values, v => new MovieDefineData(v)))
						{
							// The indexer is used instead of Add, so a movie listed twice keeps
							// one subtitle text without throwing.
							MovieSubtitlesList[x.FileName] = LoadText("Storylang/MovieSubtitles/" + ScenarioFormat.MOVIE_SUBTITLES_FILE_PREFIX + x.FileName);
						}
						break;
					case ScenarioFormat.DEF_GROUP._3Dオブジェクト定義:
						definitions._3dObjects.AddRange(Entries(values, v => new _3dEffectDefineData(v)));
						break;
				}
			}

			// Each background adds up to two bundles, and a null layer name adds none. For
			// example, BackFileName "b1" with FrontFileName null gives only "story_b1.unity3d".
			definitions.AssetBundles.AddRange(definitions.Backgrounds.SelectMany(x => new[] { x.BackFileName, x.FrontFileName }).Where(x => x != null).Select(x => $"story_{x}.unity3d"));
			definitions.AssetBundles.AddRange(definitions.Characters.Select(x => $"story_{x.FileName}.unity3d"));
			definitions.AssetBundles.AddRange(definitions.BgEffects.Select(x => $"effect_{x.FileName}.unity3d"));
			definitions.AssetBundles.AddRange(definitions.CharaEffects.Select(x => $"effect_{x.FileName}.unity3d"));
			definitions.AssetBundles.AddRange(definitions._3dObjects.Select(x => $"effect_{x.FileName}.unity3d"));
			return commandDatas;
		}

		/// <summary>
		/// values[0] is the entry count and the rest splits evenly among the entries.
		/// </summary>
		private static IEnumerable<string[]> EntryValues(string[] values)
		{
			var entryCount = int.Parse(values[0]);
			// Example: values ["2","a","1","x","b","0","y"] give width (7−1)/2 = 3, which yields
			// ["a","1","x"] and ["b","0","y"]. A count of 0 throws at the division. Leftover
			// values beyond count×width are dropped.
			var width = (values.Length - 1) / entryCount;
			for (var i = 0; i < entryCount; i++)
			{
				yield return values.Skip(1 + i * width).Take(width).ToArray();
			}
		}

		private static IEnumerable<T> Entries<T>(string[] values, Func<string[], T> create)
		{
			// ToList makes every entry at once, so a bad row throws while the file is being read.
			return EntryValues(values).Select(create).ToList();
		}

		private void CreateResources(Definitions definitions)
		{
			var resMgr = Toolbox.ResourcesManager;

			foreach (var x in definitions.Backgrounds)
			{
				// A background whose layer has no file name keeps that layer's sprite null.
				var back = x.BackFileName != null ? resMgr.LoadObject<Sprite>("Story/Background/" + x.BackFileName) : null;
				var front = x.FrontFileName != null ? resMgr.LoadObject<Sprite>("Story/Background/" + x.FrontFileName) : null;
				BgList.Add(x.Id, new BgData(back, front, null));
			}

			foreach (var x in definitions.Characters)
			{
				var obj = _view.AddCharaPrefab(resMgr.LoadObject<GameObject>("Story/Character/" + x.FileName));
				CharaList.Add(x.Id, new CharaData(_view, x.Id, obj, x.GroupId));
			}

			foreach (var x in definitions.BgEffects)
			{
				var obj = _view.AddCharaEffectPrefab(resMgr.LoadObject<GameObject>("Effect/Effects/" + x.FileName));
				BgEffectList.Add(x.Id, new PrefabData(_view, x.Id, obj, ScenarioFormat.PREFAB_TYPE.背景エフェクト, x.FadeOutTime));
			}

			foreach (var x in definitions.CharaEffects)
			{
				// Both kinds of effect prefab go through AddCharaEffectPrefab, while characters
				// and 3D objects have their own view methods.
				var obj = _view.AddCharaEffectPrefab(resMgr.LoadObject<GameObject>("Effect/Effects/" + x.FileName));
				CharaEffectList.Add(x.Id, new PrefabData(_view, x.Id, obj, ScenarioFormat.PREFAB_TYPE.キャラエフェクト, x.FadeOutTime));
			}

			foreach (var x in definitions._3dObjects)
			{
				var obj = _view.Add3dObjectPrefab(resMgr.LoadObject<GameObject>("Effect/Effects/" + x.FileName));
				_3dObjectList.Add(x.Id, new _3dObjectData(_view, x.Id, obj, x.FadeOutTime));
			}
		}

		public void Dispose()
		{
			TimerMgr.Dispose();
			// Character callbacks are cleared before the bundles they came from are removed.
			foreach (var chara in CharaList.Values)
			{
				chara.ClearCallback();
			}
			Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssets);
			_loadedAssets.Clear();
			_controller = null;
			// With this flag false, Update stops at once. Start and Skip would then find
			// _controller null.
			_isValid = false;
		}

		//--------------------------------------------------
		// Running
		//--------------------------------------------------

		public void Start()
		{
			SetState(STATE.EXEC);
		}

		public void SetState(STATE state)
		{
			State = state;
		}

		public void SetPause(bool isPause)
		{
			_isPause = isPause;
		}

		public void SetAutoMessageMode(bool isAutoMessage)
		{
			_isAutoMessage = isAutoMessage;
			_autoMessageElapsed = 0f;
		}

		/// <summary>
		/// Runs the action after delay seconds, or at once for no delay. A cancelable delayed action
		/// runs at once while skipping.
		/// </summary>
		public void Exec(float delay, Action action, bool isCancel)
		{
			// A zero or negative delay runs the action at once. A delay of 1.5 with isCancel true
			// also runs at once while skipping. Without isCancel, even a skip waits for the timer.
			if (delay <= 0f || (isCancel && _controller != null && _controller.IsSkipMode))
			{
				action();
				return;
			}

			// The timer advances only in Update, which returns while paused, so a pause holds
			// delayed actions too. Skip flushes them.
			TimerMgr.Add(new Timer(delay, () => action()));
		}

		public void Update()
		{
			if (!_isValid || _isPause)
			{
				return;
			}

			// Timers tick before the step, so an action due in this frame runs before the next
			// commands.
			TimerMgr.Update();
			UpdateLipSync();

			switch (State)
			{
				case STATE.EXEC:
					ExecuteStep();
					break;
				case STATE.TRANSWAIT_CLICK:
					UpdateAutoMessage();
					break;
			}
		}

		private void ExecuteStep()
		{
			// Reaching EXEC after the last step, for example after a tap, ends the scenario here.
			if (_controller.IsEnd)
			{
				Finish();
				return;
			}

			// The step-transition callback fires at the start of every new step. It is cleared
			// before it runs, so it fires only once.
			CallOnce(() => OnTransNextCallback, x => OnTransNextCallback = x);
			SpeakingCharaList.Clear();
			MessageWindowData.Clear();
			LogData = new ScenarioLogData();
			_isMessageEnd = false;

			// The commands of this step fill MessageWindowData, LogData and SpeakingCharaList, and
			// may set a wait state.
			_controller.ExecuteStep();

			if (!MessageWindowData.IsEmpty)
			{
				_view.UpdateMessageWindow(MessageWindowData);
				_view.LogsManager.AddLogData(LogData);
				if (_controller.IsSkipMode)
				{
					// In skip mode the typewriter is finished at once rather than typing the line
					// out.
					_view.FinishMessageTypewriter();
				}
			}
			else
			{
				// A step that shows no message counts as having shown its line, so a
				// TRANSWAIT_END_MSG wait goes straight to the tap wait below.
				_isMessageEnd = true;
			}

			// A step that set no wait goes on at the next update (or ends the scenario); a step
			// waiting for a line that is already shown waits for a tap at once.
			if (State == STATE.EXEC && _controller.IsEnd)
			{
				Finish();
			}
			else if (State == STATE.TRANSWAIT_END_MSG && _isMessageEnd)
			{
				WaitClick();
			}
		}

		/// <summary>
		/// The last step is over: the screen shows the end icon and a tap leaves the scene.
		/// </summary>
		private void Finish()
		{
			SetState(STATE.END);
			_view.OnAllEnd();
		}

		private void WaitClick()
		{
			// After the last step there is no tap wait; the scenario ends instead.
			if (_controller.IsEnd)
			{
				Finish();
				return;
			}

			SetState(STATE.TRANSWAIT_CLICK);
			_view.SetActiveMessageEndIcon(true);
			_autoMessageElapsed = 0f;
		}

		/// <summary>
		/// The message window reports that the line is shown in full.
		/// </summary>
		public void OnEndMessage()
		{
			_isMessageEnd = true;
			CallOnce(() => OnEndMessageCallback, x => OnEndMessageCallback = x);

			if (State == STATE.TRANSWAIT_END_MSG)
			{
				WaitClick();
			}
		}

		/// <summary>
		/// A tap finishes the typing line, or moves on when the line is shown.
		/// </summary>
		public void OnClick()
		{
			if (_isPause)
			{
				return;
			}

			// The first tap on a typing line only completes it. Advancing needs a second tap once
			// TRANSWAIT_CLICK is reached through OnEndMessage.
			if (State == STATE.TRANSWAIT_END_MSG && !_isMessageEnd)
			{
				_view.FinishMessageTypewriter();
			}
			else if (State == STATE.TRANSWAIT_CLICK)
			{
				GoNext();
			}
		}

		private void GoNext()
		{
			_view.SetActiveMessageEndIcon(false);
			SoundMgr.PlaySe(Se.TYPE.SYS_FEED_TEXT, false);
			SetState(STATE.EXEC);
		}

		private void UpdateAutoMessage()
		{
			// Auto mode does not count while a voice plays. With a 2-second interval, the advance
			// comes about 2 seconds of frames after the voice ends.
			if (!_isAutoMessage || SoundMgr.IsVoicePlaying())
			{
				return;
			}

			_autoMessageElapsed += Time.deltaTime;
			if (_autoMessageElapsed >= _view.GetIntervalOnAutoMessageMode())
			{
				_autoMessageElapsed = 0f;
				GoNext();
			}
		}

		public ScenarioSkipEndType GetSkipEndType()
		{
			return _controller.GetSkipEndType();
		}

		/// <summary>
		/// Runs steps in skip mode until one holds a skip end point, a choice or the scenario's
		/// end.
		/// </summary>
		public void Skip()
		{
			_view.FinishMessageTypewriter();
			_view.SetActiveMessageEndIcon(false);
			SoundMgr.StopVoiceAll(VoiceStop_FadeOutTime);
			_controller.SwitchSkipMode();

			// Each pass forces EXEC so that a step which set a wait still runs the next one. The
			// loop stops at a choice, at the end, or when the controller leaves skip mode.
			while (_controller.IsSkipMode && !_controller.IsEnd && State != STATE.TRANSWAIT_CHOICES_CHOSEN)
			{
				SetState(STATE.EXEC);
				ExecuteStep();
				// Waits and delayed work of the skipped step end at once.
				TimerMgr.Flush();
			}
		}

		public void End()
		{
			SetState(STATE.END);
			TimerMgr.Dispose();
		}

		//--------------------------------------------------
		// Sound and movies
		//--------------------------------------------------

		public void PlaySe(string seName, float fadeInTimeSec, float startTimeSec)
		{
			// The start time is given to the sound manager in milliseconds. For example, 1.25 s
			// becomes 1250.
			SoundMgr.PlaySeByStr(seName, null, fadeInTimeSec, (long)(startTimeSec * 1000));
		}

		public void StopSe(string seName, float fadeOutTimeSec)
		{
			SoundMgr.StopSe(seName, fadeOutTimeSec);
		}

		public void SetBgmVolume(float volume)
		{
			SoundMgr.SetBgmVolume(volume);
		}

		/// <summary>
		/// Environment sounds play in their own sound category, as in the scenario player.
		/// </summary>
		public void SetEnvSoundVolume(float volume)
		{
			CriWare.CriAtom.SetCategoryVolume(ENV_SOUND_CATEGORY_NAME, volume);
		}

		public void PlayVoice(string voiceId)
		{
			SoundMgr.PlayVoiceScenario(voiceId, VoiceStop_FadeOutTime);
			_isTalking = true;
		}

		public void PlayLogVoice(string voiceId)
		{
			SoundMgr.PlayVoiceScenario(voiceId, VoiceStop_FadeOutTime);
		}

		public void StopLogVoice()
		{
			SoundMgr.StopVoiceAll(VoiceStop_FadeOutTime);
		}

		/// <summary>
		/// Speakers open their mouths while the voice is heard; when it ends the voice callbacks run
		/// once.
		/// </summary>
		private void UpdateLipSync()
		{
			if (!_isTalking)
			{
				return;
			}

			var isPlaying = SoundMgr.IsVoicePlaying();
			foreach (var chara in SpeakingCharaList)
			{
				chara.SetSpeakFace(isPlaying);
			}

			// The voice callback fires only once the voice has stopped, and lip sync then stays
			// idle until the next PlayVoice.
			if (!isPlaying)
			{
				_isTalking = false;
				CallOnce(() => OnEndVoiceCallback, x => OnEndVoiceCallback = x);
			}
		}

		public void OnEndPlayMovie()
		{
			// A movie ending outside its wait state changes nothing.
			if (State == STATE.TRANSWAIT_END_PLAYMOVIE)
			{
				SetState(STATE.EXEC);
			}
		}

		public void SkipMovie()
		{
			Toolbox.MovieManager.Stop();
			OnEndPlayMovie();
		}

		private static void CallOnce(Func<Action> get, Action<Action> set)
		{
			// The property is cleared before the action runs. The action can then set a new
			// callback for next time without it being wiped, and the old one runs only once.
			var action = get();
			set(null);
			action.Call();
		}
	}
}

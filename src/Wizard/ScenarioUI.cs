/*
 * Plays one story scenario inside a view. Opening the view snapshots the selected story into
 * ScenarioInfo, downloads temporary voice data if there is any, and resets cameras and UI. It then
 * creates a Scenario and a ScenarioSummary, waits until both report valid, and starts playback
 * once the UI manager says the view is ready. After that, Update drives the Scenario every frame,
 * and the Scenario calls back into the public helpers to place prefabs, fade, fill the message
 * window and switch the UI type. Dialogs pause the scenario while they are open and resume it when
 * they close. End runs once per playthrough: it passes the results to end processing, then either
 * leaves for another view or disposes everything and reopens this view to play the next part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
	using static Cute.Toolbox;
	public class ScenarioUI : UIBase
	{
		[SerializeField] private GameObject m_objRoot;

		[SerializeField] private Camera m_cameraBackUi;

		[SerializeField] private Camera _camera3d;

		[SerializeField] private Camera _cameraChara;

		[SerializeField] public ScenarioBackground Background;

		[SerializeField] private GameObject m_objCharaRoot;

		[SerializeField] private GameObject m_objCharaEffectRoot;

		[SerializeField] private GameObject _obj3dObjectRoot;

		[SerializeField] private GameObject _animationRoot;

		[SerializeField] private Transform m_transAnchorBL;

		[SerializeField] private Transform m_transAnchorTR;

		/// <summary>
		/// Returned unchanged by GetIntervalOnAutoMessageMode, so the Scenario reads its
		/// auto-message interval from this field.
		/// </summary>
		[SerializeField] private float m_autoModeWaitTime = 1f;

		/// <summary>
		/// Delay passed to Timer.DelayMethod in OnAllEnd before the end icon appears and a
		/// background tap is allowed to leave the scene.
		/// </summary>
		[SerializeField] private float m_endIconWaitTime = 0.4f;

		[SerializeField] private GameObject m_objFadeBlack;

		[SerializeField] private GameObject m_objFadeWhite;

		/// <summary>
		/// SetHideUiMode toggles every entry here together with the message window, so each entry
		/// must be non-null.
		/// </summary>
		[SerializeField] private GameObject[] m_objHideUiList;

		/// <summary>
		/// Set inactive while the UI type is DISP_UI_TYPE.アニメーション and active again when that type
		/// is left.
		/// </summary>
		[SerializeField] private GameObject[] _hideUiListOnAnimation;

		/// <summary>
		/// Set inactive while the UI type is DISP_UI_TYPE.動画; the movie skip button is toggled the
		/// opposite way.
		/// </summary>
		[SerializeField] private GameObject[] m_objHideUiListOnPlayMovie;

		[SerializeField] private ScenarioMessageWindow _messageWindow;

		[SerializeField] private GameObject m_objSettingBtn;

		[SerializeField] private GameObject m_objLogBtn;

		[SerializeField] private GameObject m_objSkipBtn;

		[SerializeField] private GameObject m_objSkipMovieBtn;

		[SerializeField] private GameObject m_objHideUiBtn;

		[SerializeField] private UILabel m_labelSettingBtn;

		[SerializeField] private UILabel m_labelLogBtn;

		[SerializeField] private UILabel m_labelSkipBtn;

		[SerializeField] private ScenarioLogsManager _logsManager;

		[SerializeField] private ScenarioChoicesManager _choicesManager;

		[SerializeField] public float m_thresholdPeakLevelOpenMouth = 0.03f;

		[SerializeField] public float m_thresholdVoiceVolOpenMouth = 0.3f;

		/// <summary>
		/// The three constants are used only by GetCharaStillScale; 1170 / 720 = 1.625, so the
		/// aspect value is the ratio of the other two.
		/// </summary>
		private const float CHARA_STILL_WIDTH = 1170f;

		private const float CHARA_STILL_HEIGHT = 720f;

		private const float CHARA_STILL_ASPECT = 1.625f;

		private const float VOICE_FADEOUT_TIME = 1f;

		private const float SE_FADEOUT_TIME = 1f;

		private ScenarioSummary m_scenarioSummary;

		private Scenario m_scenario;

		/// <summary>
		/// True while the UI is hidden, whether by the hide button or by the 非表示 UI type; OnClickBg
		/// reads it to decide whether a tap restores the UI.
		/// </summary>
		private bool m_isHideUiMode;

		/// <summary>
		/// Set by OnAllEnd, immediately or after the end-icon delay; once it is true, a background
		/// tap calls End instead of advancing the scenario.
		/// </summary>
		private bool m_isPossibleTransitNextScene;

		private ScenarioFormat.DISP_UI_TYPE m_dispUiType;

		/// <summary>
		/// Handle of the delayed end-icon coroutine, kept so DisposeScenario can stop it if the
		/// scenario is torn down before the delay runs out.
		/// </summary>
		private Coroutine m_allEndCoroutine;

		/// <summary>
		/// Makes End run only once per playthrough; InitVariable clears it when the view reopens
		/// for another part.
		/// </summary>
		private bool _isProcessingEnd;

		private ScenarioInfo _scenarioInfo;

		/// <summary>
		/// ログ
		/// </summary>
		public ScenarioLogsManager LogsManager => _logsManager;

		/// <summary>
		/// 選択肢
		/// </summary>
		public ScenarioChoicesManager ChoicesManager => _choicesManager;

		/// <summary>
		/// Read through Data on every access, so changes such as SetPart made in GetNextScene are
		/// seen by later calls.
		/// </summary>
		private Story.SelectedStoryInfo SelectedStoryInfo => Data.SelectedStoryInfo;

		private UIManager.ViewScene ChapterSelectionView => SelectedStoryInfo.ChapterSelectionView;

		/// <summary>
		/// 選択肢により解放したチャプターID一覧
		/// </summary>
		public IReadOnlyList<string> UnlockedChaptersByChoice => _scenarioInfo.UnlockedChaptersByChoice;

		/// <summary>
		/// Event wiring and label text happen only on the first start. A later reopen through
		/// onOpen reuses these handlers.
		/// </summary>
		public override void onFirstStart()
		{
			base.onFirstStart();
			Background.GetColliderEventListener().onClick = OnClickBg;
			UIEventListener.Get(m_objSettingBtn).onClick = OnClickSettingBtn;
			UIEventListener.Get(m_objLogBtn).onClick = OnClickLogBtn;
			UIEventListener.Get(m_objSkipBtn).onClick = OnClickSkipBtn;
			UIEventListener.Get(m_objSkipMovieBtn).onClick = OnClickSkipMovieBtn;
			UIEventListener.Get(m_objHideUiBtn).onClick = OnClickHideUiBtn;
			// When the typewriter effect finishes, OnEndMessage runs, and it forwards to the
			// Scenario only while one exists.
			_messageWindow.SetMessageTypewriterEffectFinishCallback(new EventDelegate(OnEndMessage));
			var systemText = Data.SystemText;
			m_labelSettingBtn.text = systemText.Get("Scenario_0001");
			m_labelLogBtn.text = systemText.Get("Scenario_0002");
			m_labelSkipBtn.text = systemText.Get("Scenario_0003");
		}

		protected override void onOpen()
		{
			base.onOpen();
			// Init is a coroutine because the voice download and scenario creation take several
			// frames. ChangeNextScene calls onOpen again to play the second half.
			StartCoroutine(Init());
		}

		protected override void onClose()
		{
			base.onClose();
		}

		private IEnumerator Init()
		{
			// GetScenarioInfoCoroutine runs the callback before it yields, so _scenarioInfo is
			// already set on the next statement.
			yield return GetScenarioInfoCoroutine(result => _scenarioInfo = result);
			var temporaryVoiceDownloadInfo = _scenarioInfo.TemporaryVoiceDownlaodInfo;
			if (temporaryVoiceDownloadInfo != null)
			{
				yield return ScenarioTemporaryVoice.DownloadCoroutine(temporaryVoiceDownloadInfo);
			}
			// Per-run state is cleared after the download, so every step that follows starts from
			// null scenario objects and a cleared end guard.
			InitVariable();

			_camera3d.gameObject.SetActive(false);
			_camera3d.transform.localPosition = Vector3.zero;
			// The 3D camera is reset to the local origin with no rotation, so a previous run's
			// camera moves do not carry over.
			_camera3d.transform.localRotation = Quaternion.Euler(Vector3.zero);
			_cameraChara.gameObject.SetActive(false);

			_messageWindow.Init();
			// Passing false for the sound flag restores the UI silently; the hide/show SE is meant
			// only for player actions.
			SetHideUiMode(false, false);
			// The change is forced so that any animation, movie or hidden UI left from a previous
			// run is undone, even if the stored type is already 通常.
			ChangeDispUiType(ScenarioFormat.DISP_UI_TYPE.通常, true);
			SetCameraBgColor(Color.black);
			// A zero time sets both fade overlays straight to alpha 0, so the scene starts with no
			// black or white cover.
			FadeIn_Black(0f);
			FadeIn_White(0f);

			yield return StartCoroutine(CreateScenario());
			// The background needs the scenario's BgList, so it can only be set up after
			// CreateScenario has finished.
			Background.Init(m_cameraBackUi, m_scenario.BgList);
			// Called once the Scenario exists so that the saved auto-message setting reaches it as
			// well as the label.
			ChangeAutoMessageMode();
			AddBeforeSummaryToMessageLog();

			// Playback is held back until the view manager reports the view ready, so the scenario
			// does not start behind a loading screen.
			UIManager.GetInstance().OnReadyViewScene(true, delegate { m_scenario.Start(); });
		}

		/// <summary>
		/// Finishes in its first step: it builds ScenarioInfo from the current selected story,
		/// hands it to the callback, then ends.
		/// </summary>
		private IEnumerator GetScenarioInfoCoroutine(Action<ScenarioInfo> finishCallback)
		{
			finishCallback.Call(new ScenarioInfo(SelectedStoryInfo));
			yield break;
		}

		/// <summary>
		/// m_dispUiType is not cleared here; Init resets it through the forced ChangeDispUiType
		/// call instead.
		/// </summary>
		private void InitVariable()
		{
			m_scenario = null;
			m_scenarioSummary = null;
			m_isHideUiMode = false;
			m_isPossibleTransitNextScene = false;
			m_allEndCoroutine = null;
			_isProcessingEnd = false;
		}

		/// <summary>
		/// Both objects are polled once per frame until each reports valid. There is no timeout, so
		/// Init waits at this point for as long as that takes.
		/// </summary>
		private IEnumerator CreateScenario()
		{
			m_scenarioSummary = new ScenarioSummary(_scenarioInfo.SectionId, _scenarioInfo.SectionClassId);
			m_scenario = new Scenario(this, _scenarioInfo.ScenarioId, _scenarioInfo.Option);
			while (!m_scenarioSummary.IsValid || !m_scenario.IsValid())
			{
				yield return null;
			}
		}

		/// <summary>
		/// Called from two places: the fade callback that reopens the view for the next part, and
		/// the StopBGM callback when leaving for another view. Nulling m_scenario stops Update from
		/// driving it.
		/// </summary>
		private void DisposeScenario()
		{
			m_scenarioSummary.Dispose();
			m_scenarioSummary = null;
			m_scenario.Dispose();
			m_scenario = null;
			NGUITools.DestroyChildren(m_objCharaRoot.transform);
			NGUITools.DestroyChildren(m_objCharaEffectRoot.transform);
			NGUITools.DestroyChildren(_obj3dObjectRoot.transform);
			// Animations go through DestroyAnimations rather than DestroyChildren, so each one
			// unloads its resources before it is destroyed.
			DestroyAnimations();
			Background.Destroy();
			_logsManager.Dispose();
			_choicesManager.Dispose();
			if (m_allEndCoroutine != null)
			{
				StopCoroutine(m_allEndCoroutine);
				m_allEndCoroutine = null;
			}
		}

		private void Update()
		{
			// m_scenario is null before CreateScenario completes and after DisposeScenario, so the
			// guard skips those frames.
			if (m_scenario != null)
			{
				m_scenario.Update();
			}
		}

		private void OnClickBg(GameObject g)
		{
			// While the hide-UI button has hidden the UI, a tap on the background brings it back
			// and resumes the scenario. After the scene has ended, a tap leaves the scene instead
			// of going to the next message.
			if (m_isHideUiMode && m_dispUiType != ScenarioFormat.DISP_UI_TYPE.非表示)
			{
				SetHideUiMode(false);
				m_scenario.SetPause(false);
			}
			else if (m_isPossibleTransitNextScene)
			{
				End(ScenarioEndType.Normal);
			}
			else
			{
				m_scenario.OnClick();
			}
		}

		private void OnEndMessage()
		{
			if (m_scenario != null)
			{
				m_scenario.OnEndMessage();
			}
		}

		private void OnClickSettingBtn(GameObject g)
		{
			ShowSettingDialog();
		}

		/// <summary>
		/// The OnClose handler resumes playback no matter which button closed the dialog. Pausing
		/// comes last, after the dialog and its callbacks are in place.
		/// </summary>
		private void ShowSettingDialog()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			var systemText = Data.SystemText;
			var dialog = Wizard.Dialog.Setting.SettingBase.CreateDialog(Wizard.Dialog.Setting.SettingBase.Type.SCENARIO);
			dialog.SetTitleLabel(systemText.Get("Scenario_0001"));
			// Tutorial runs get only a close button, so they cannot be retired from this dialog.
			if (_scenarioInfo.IsTutorial)
			{
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			}
			else
			{
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_RedBtn);
				dialog.SetButtonText(systemText.Get("Scenario_0008"), systemText.Get("Scenario_0007"));
				// The second button retires the scenario; End then sends the player back to the
				// chapter selection view.
				dialog.onPushButton2 += delegate
				{
					End(ScenarioEndType.Retired);
				};
			}
			dialog.OnClose += delegate
			{
				m_scenario.SetPause(false);
			};

			var settingElement = dialog.GetComponentInChildren<Wizard.Dialog.Setting.SettingBase>();
			// When the auto-message item changes, the saved preference is read again and applied
			// to both the label and the Scenario.
			settingElement.FindItem(Wizard.Dialog.Setting.SettingBase.ID.AUTO_MESSAGE).AddChangeCallback(delegate
			{
				ChangeAutoMessageMode();
			});

			m_scenario.SetPause(true);
		}

		private void OnClickLogBtn(GameObject g)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			var logsUI = _logsManager.CreateLogsUI();
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("Scenario_0002"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			dialog.SetObj(logsUI.gameObject);
			dialog.AttachScrollView(logsUI.ScrollView, logsUI.ScrollStartValue);
			dialog.OnClose += delegate
			{
				// Any voice started from the log is stopped before playback resumes, so it does
				// not overlap the scenario's own audio.
				m_scenario.StopLogVoice();
				m_scenario.SetPause(false);
			};
			m_scenario.SetPause(true);
		}

		private void OnClickSkipBtn(GameObject g)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			// Pause is set before the dialog opens, and OnClose undoes it whichever way the dialog
			// closes.
			m_scenario.SetPause(true);
			var dialog = OpenSkipConfirmDialog();
			dialog.OnClose += delegate
			{
				m_scenario.SetPause(false);
			};
		}

		private DialogBase OpenSkipConfirmDialog()
		{
			// Which confirmation dialog opens depends on where the Scenario says a skip would
			// land. Any other value throws NotImplementedException.
			switch (m_scenario.GetSkipEndType())
			{
				case ScenarioSkipEndType.Last:
					return OpenSkipConfirmDialog_ToLast();
				case ScenarioSkipEndType.Choices:
					return OpenSkipConfirmDialog_ToChoices();
				case ScenarioSkipEndType.EndMark:
					return OpenSkipConfirmDialog_ToEndMark();
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Skipping to the last point ends the scenario as Normal. The title is prefixed with the
		/// route name when there is one: RouteName "A" and Title "B" give "A B". The summary text
		/// is the before-summary in the first half and the after-summary otherwise.
		/// </summary>
		private DialogBase OpenSkipConfirmDialog_ToLast()
		{
			var data = m_scenarioSummary.GetData(_scenarioInfo.ChapterId, _scenarioInfo.SubChapterId);
			var title = _scenarioInfo.RouteName != null ? _scenarioInfo.RouteName + " " + data.Title : data.Title;

			var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetTitleLabel(title);
			dialog.SetText(_scenarioInfo.IsFirstHalf ? data.BeforeSummary : data.AfterSummary, true);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Scenario_0004"));
			// The confirm button plays no SE of its own; End later plays the transition SE for a
			// Normal end through PlaySeOnChangeNextScene.
			dialog.ClickSe_Btn1 = Se.TYPE.NONE;
			dialog.onPushButton1 += delegate
			{
				End(ScenarioEndType.Normal);
			};
			return dialog;
		}

		/// <summary>
		/// Skipping to a choice keeps the scenario running: confirming unpauses it and calls Skip,
		/// and the OnClose handler from OnClickSkipBtn also unpauses.
		/// </summary>
		private DialogBase OpenSkipConfirmDialog_ToChoices()
		{
			var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetTitleLabel(Data.SystemText.Get("Scenario_0011"));
			dialog.SetText(Data.SystemText.Get("Scenario_0012"), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Scenario_0013"));
			dialog.onPushButton1 += delegate
			{
				m_scenario.SetPause(false);
				m_scenario.Skip();
			};
			return dialog;
		}

		/// <summary>
		/// Shows the same title and summary as the skip-to-last dialog, but confirming calls Skip
		/// instead of ending, and the button keeps its default SE.
		/// </summary>
		private DialogBase OpenSkipConfirmDialog_ToEndMark()
		{
			var data = m_scenarioSummary.GetData(_scenarioInfo.ChapterId, _scenarioInfo.SubChapterId);
			var title = _scenarioInfo.RouteName != null ? _scenarioInfo.RouteName + " " + data.Title : data.Title;

			var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetTitleLabel(title);
			dialog.SetText(_scenarioInfo.IsFirstHalf ? data.BeforeSummary : data.AfterSummary, true);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Scenario_0004"));
			dialog.onPushButton1 += delegate
			{
				m_scenario.SetPause(false);
				m_scenario.Skip();
			};
			return dialog;
		}

		/// <summary>
		/// Reentry is blocked by _isProcessingEnd, so a tap and a dialog button landing together
		/// still end the scenario only once.
		/// </summary>
		public void End(ScenarioEndType endType)
		{
			if (_isProcessingEnd)
			{
				return;
			}

			_isProcessingEnd = true;

			// SceneStates.Scenario.End()呼び出しは終了を伝えるのに必要であるためコルーチン終了を待たずに呼び出しておく
			m_scenario.End();

			// SE、ボイスを終了させる
			GameMgr.GetIns().GetSoundMgr().StopVoiceAll(1f);

			// 終了時処理
			var parameter = new Wizard.ScenarioEndProcessing.EndProcessingParameter(SelectedStoryInfo, GameMgr.GetIns().GetDataMgr().SkipStorySpecialBattleResult, endType, m_scenario.Result, m_scenario.ChosenUnlockChapterId);

			// 失敗か途中退場時は解放処理を行なわない
			if (endType != ScenarioEndType.Retired && m_scenario.Result == ScenarioResultType.Success)
			{
				SelectedStoryInfo.ChosenUnlockChapterId = m_scenario.ChosenUnlockChapterId;
			}

			// 失敗でノーマルか隠しからチュートリアル戦闘に遷移させないための処理
			if (m_scenario.Result == ScenarioResultType.Failure)
			{
				SelectedStoryInfo.IsFailure = true;
			}

			var endProcessing = new Wizard.ScenarioEndProcessing.EndProcessingController();
			// The completion lambda reads m_scenario.Result again, so m_scenario must stay alive
			// until end processing finishes; disposal happens only later, in ChangeNextScene's
			// paths.
			StartCoroutine(endProcessing.ExecuteCoroutine(parameter, () => ChangeNextScene(endType, m_scenario.Result)));
		}

		/// <summary>
		/// Picks the next view and either leaves this scene or reopens it. A Scenario target fades
		/// out, disposes and calls onOpen, which plays the part set by SetPart in GetNextScene. Any
		/// other target opens without destroying the current view, and StopSoundOnChangeNextScene
		/// disposes it after the BGM stops.
		/// </summary>
		public void ChangeNextScene(ScenarioEndType endType, ScenarioResultType result)
		{
			var uiMgr = UIManager.GetInstance();
			var param = new UIManager.ChangeViewSceneParam();
			object sceneParam;
			var nextScene = GetNextScene(endType, result, param, out sceneParam);

			// When the tutorial step is 31, the main download is stopped and the predownload list
			// is calculated. Depending on whether that list is empty, the scene either fades and
			// downloads before moving to nextScene, or changes view directly.
			if (SelectedStoryInfo.IsTutorial && Data.Load.data._userTutorial.tutorial_step == 31)
			{
				UIManager.GetInstance().LoadingViewManager.DestroyBackgroundDownloadInfo();
				ResourcesManager.RequestDownloadStopForMainDownload();
				var assetDownloader = new Title.ResourceDownloader(uiMgr);
				UIManager.GetInstance().createInSceneCenterLoading(false, false, true, Data.SystemText.Get("System_0057"));
				assetDownloader.CalculatePredownloadList(delegate (List<string> normalResourceDownloadList, List<string> smallResourceDownloadList)
				{
					// The list is chosen by the normal or small resource preference, so only the
					// set this device uses decides whether a download is needed.
					var downloadList = CustomPreference.IsNormalResource ? normalResourceDownloadList : smallResourceDownloadList;
					UIManager.GetInstance().closeInSceneCenterLoading();
					if (downloadList.Count > 0)
					{
						uiMgr.CreatFadeClose(delegate
						{
							// This view's object is deactivated once the fade has closed, then the
							// downloader takes over and moves to nextScene.
							gameObject.SetActive(false);
							assetDownloader.DownloadAssetList(nextScene);
						});
					}
					else
					{
						param.IsDestroy_CurrentView = false;
						uiMgr.ChangeViewScene(nextScene, param, sceneParam);
						uiMgr.Force_Increment_LockCountChangeView();
					}
					StopSoundOnChangeNextScene(nextScene);
					PlaySeOnChangeNextScene(endType);
				});
				return;
			}

			if (nextScene != UIManager.ViewScene.Scenario)
			{
				param.IsDestroy_CurrentView = false;
				uiMgr.ChangeViewScene(nextScene, param, sceneParam);
				// 無効にしていたロックを再度解除(myscrollerで画像の再取得は起こらないものとして除外する)
				uiMgr.Force_Increment_LockCountChangeView();
			}
			else
			{
				uiMgr.CreatFadeClose(delegate
				{
					DisposeScenario();
					onOpen();
				});
			}
			StopSoundOnChangeNextScene(nextScene);
			PlaySeOnChangeNextScene(endType);
		}

		/// <summary>
		/// 次シーンに遷移する際の音を停止処理
		/// </summary>
		/// <param name="nextScene">遷移先シーン</param>
		private void StopSoundOnChangeNextScene(UIManager.ViewScene nextScene)
		{
			var uiMgr = UIManager.GetInstance();
			var soundMgr = GameMgr.GetIns().GetSoundMgr();
			if (nextScene != UIManager.ViewScene.Scenario)
			{
				// BGM処理が載るため
				soundMgr.StopBGM(delegate
				{
					DisposeScenario();
					uiMgr.DestroyView(UIManager.ViewScene.Scenario);
					uiMgr.AssetBundleLeaveRemove(nextScene);
					uiMgr.Force_Decrement_LockCountChangeView();
				}, 2f);
			}
			else
			{
				soundMgr.StopBGM(null, 2f);
			}
			soundMgr.StopSeAll(1f);
		}

		/// <summary>
		/// 次シーンに遷移する際の音を鳴らす
		/// </summary>
		/// <param name="endType">終了情報</param>
		private void PlaySeOnChangeNextScene(ScenarioEndType endType)
		{
			Se.TYPE seType;
			switch (endType)
			{
				case ScenarioEndType.Normal:
					seType = Se.TYPE.SYS_BTN_DECIDE_TRANS;
					break;
				case ScenarioEndType.Retired:
					seType = Se.TYPE.SYS_BTN_CANCEL_TRANS;
					break;
				case ScenarioEndType.Forced:
					seType = Se.TYPE.NONE;
					break;
				default:
					throw new NotImplementedException();
			}
			if (seType != Se.TYPE.NONE)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(seType, false);
			}
		}

		/// <summary>
		/// Sets nextScene for the given tutorial step. Steps 1 and 11 go to Battle with their
		/// chapter's tutorial battle manager, or to AreaSelect when the battle is skipped. Step 21
		/// goes to AreaSelect. Step 31 destroys the AreaSelect view and goes to LoginBonus or
		/// Gacha. Any other step leaves nextScene at the caller's value, which is None.
		/// </summary>
		private void GetNextSceneByTutorialStep(int tutorialStep, ref UIManager.ChangeViewSceneParam param, ref UIManager.ViewScene nextScene)
		{
			var uiMgr = UIManager.GetInstance();
			switch (tutorialStep)
			{
				case 1: // 第1章
					if (SelectedStoryInfo.IsSkipBattle)
					{
						nextScene = UIManager.ViewScene.AreaSelect;
					}
					else
					{
						param.IsShow_CardIntroduction = true;
						GameMgr.GetIns().SetTutorialBattleManager(GameMgr.TutorialBattleType.Chapter1);
						nextScene = UIManager.ViewScene.Battle;
					}
					break;
				case 11: // 第2章
					if (SelectedStoryInfo.IsSkipBattle)
					{
						nextScene = UIManager.ViewScene.AreaSelect;
					}
					else
					{
						param.IsShow_CardIntroduction = true;
						GameMgr.GetIns().SetTutorialBattleManager(GameMgr.TutorialBattleType.Chapter2);
						nextScene = UIManager.ViewScene.Battle;
					}
					break;
				case 21: // 第3章
					nextScene = UIManager.ViewScene.AreaSelect;
					break;
				case 31: // 第4章
					uiMgr.DestroyView(UIManager.ViewScene.AreaSelect);
					uiMgr.setAssetBundleEnd(false);
					nextScene = Data.Load.data.IsExistLoginBonusData() ? UIManager.ViewScene.LoginBonus : UIManager.ViewScene.Gacha;
					break;
			}
		}

		/// <summary>
		/// A retired or failed run always returns to the chapter selection view. Otherwise the
		/// tutorial category branches on the tutorial step, a first half with a battle leads to
		/// Battle or, when the battle is skipped, back to Scenario, and all remaining cases take
		/// the after-battle target.
		/// </summary>
		private UIManager.ViewScene GetNextScene(
			ScenarioEndType endType,
			ScenarioResultType result,
			UIManager.ChangeViewSceneParam param,
			out object sceneParam)
		{
			sceneParam = null;
			if (endType == ScenarioEndType.Retired || result == ScenarioResultType.Failure)
			{
				return ChapterSelectionView;
			}

			UIManager.ViewScene nextScene = UIManager.ViewScene.None;
			if (SelectedStoryInfo.IsTutorialCategory)
			{
				// チュートリアルカテゴリはStoryValidityやitemを参照していないので分岐させる
				if (SelectedStoryInfo.IsTutorialReplay)
				{
					// Replays use tutorial_replay_step instead of tutorial_step, so a replay
					// follows its own step, not the player's progress.
					GetNextSceneByTutorialStep(Data.Load.data._userTutorial.tutorial_replay_step, ref param, ref nextScene);
				}
				else
				{
					GetNextSceneByTutorialStep(Data.Load.data._userTutorial.tutorial_step, ref param, ref nextScene);
				}
			}
			else if (SelectedStoryInfo.IsFirstHalf)
			{
				if (!SelectedStoryInfo.ExistsBattle)
				{
					nextScene = GetNextScene_ScenarioAfterBattle();
				}
				else if (SelectedStoryInfo.IsSkipBattle)
				{
					// Skipping the battle switches the story to its second half and returns
					// Scenario, so ChangeNextScene reopens this view to play that part.
					SelectedStoryInfo.SetPart(ScenarioPart.SecondHalf);
					nextScene = UIManager.ViewScene.Scenario;
				}
				else
				{
					param.IsShow_CardIntroduction = true;
					nextScene = UIManager.ViewScene.Battle;
					if (SelectedStoryInfo.IsClassTutorial)
					{
						// チュートリアル用のバトルマネージャに切り替え
						var clanType = (CardBasePrm.ClanType)SelectedStoryInfo.ChapterClassId.Value;
						GameMgr.GetIns().SetClassTutorialBattleManager(clanType);
					}
				}
			}
			else
			{
				nextScene = GetNextScene_ScenarioAfterBattle();
			}

			if (nextScene == UIManager.ViewScene.ClassSelectionPage)
			{
				// ClassSelectionPageに遷移する場合は処理を分岐する
				sceneParam = ClassSelectionPageParam.CreateStorySelect();
				Data.StoryInfo.IsPreBuildDeck = false;
			}

			return nextScene;
		}

		/// <summary>
		/// Uses the back scene from StoryChapterSelectionUtility when a last-chapter clear text
		/// exists or NextChapterId is "0"; otherwise it uses the chapter selection view.
		/// </summary>
		private UIManager.ViewScene GetNextScene_ScenarioAfterBattle()
		{
			if (SelectedStoryInfo.LastChapterClearTextId != null || SelectedStoryInfo.NextChapterId == "0")
			{
				return Wizard.Story.ChapterSelection.StoryChapterSelectionUtility.GetBackScene(SelectedStoryInfo);
			}
			return ChapterSelectionView;
		}

		private void OnClickSkipMovieBtn(GameObject g)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			m_scenario.SkipMovie();
		}

		private void OnClickHideUiBtn(GameObject g)
		{
			// Hides the UI and pauses the scenario; the first branch of OnClickBg undoes both with
			// a single tap.
			SetHideUiMode(true);
			m_scenario.SetPause(true);
		}

		private void ChangeAutoMessageMode()
		{
			// The label is updated even before the Scenario exists. In that case Init calls this
			// method again once the Scenario has been created.
			var isAutoMessage = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_MESSAGE);
			_messageWindow.SetActiveAutoPlayingLabel(isAutoMessage);
			if (m_scenario != null)
			{
				m_scenario.SetAutoMessageMode(isAutoMessage);
			}
		}

		/// <summary>
		/// Plays the tap SE when hiding and the back SE when showing, unless isPlaySe is false;
		/// Init and ChangeDispUiType pass false. The message window follows the same active state.
		/// </summary>
		private void SetHideUiMode(bool isHideUiMode, bool isPlaySe = true)
		{
			if (isPlaySe)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(isHideUiMode ? Se.TYPE.SYS_SHORT_TAP : Se.TYPE.SYS_SHORT_BACK, false);
			}

			m_isHideUiMode = isHideUiMode;
			var isActive = !isHideUiMode;
			for (var index = 0; index < m_objHideUiList.Length; index++)
			{
				m_objHideUiList[index].SetActive(isActive);
			}
			_messageWindow.SetActive(isActive);
		}

		public GameObject GetRootObj()
		{
			return m_objRoot;
		}

		public GameObject AddCharaPrefab(GameObject prefab)
		{
			return NGUITools.AddChild(m_objCharaRoot, prefab);
		}

		public GameObject AddCharaEffectPrefab(GameObject prefab)
		{
			return NGUITools.AddChild(m_objCharaEffectRoot, prefab);
		}

		public GameObject Add3dObjectPrefab(GameObject prefab)
		{
			var obj = NGUITools.AddChild(_obj3dObjectRoot, prefab);
			// The new object is put on the 3D camera's layer, so it shares that camera's layer
			// with the rest of the 3D scene.
			obj.SetLayer(_camera3d.gameObject.layer);
			return obj;
		}

		public void SetCharaLayer(int layer)
		{
			foreach (Transform child in m_objCharaRoot.transform)
			{
				child.gameObject.SetLayer(layer);
			}
		}

		public void SetCharaEffectLayer(int layer)
		{
			foreach (Transform child in m_objCharaEffectRoot.transform)
			{
				child.gameObject.SetLayer(layer);
			}
		}

		public void SetFilterLayer(int layer)
		{
			Background.SetFilterLayer(layer);
		}

		public void SetCameraBgColor(Color color)
		{
			m_cameraBackUi.backgroundColor = color;
		}

		public Color GetCamraBgColor()
		{
			return m_cameraBackUi.backgroundColor;
		}

		public Camera GetBackUiCamera()
		{
			return m_cameraBackUi;
		}

		public Camera Get3dCamera()
		{
			return _camera3d;
		}

		public Camera GetCharaCamera()
		{
			return _cameraChara;
		}

		/// <summary>
		/// The still scale follows the height below the 1.625 aspect and the width above it. With a
		/// manualHeight of 720 at 4:3 (aspect 1.333), the scale is 720 / 720 = 1. At 16:9 (aspect
		/// 1.778) it is 720 × 1.778 / 1170 ≈ 1.094.
		/// </summary>
		public float GetCharaStillScale()
		{
			var aspect = (float)Screen.width / Screen.height;
			if (aspect < CHARA_STILL_ASPECT)
			{
				return UIManager.GetInstance().UIManagerRoot.manualHeight / CHARA_STILL_HEIGHT;
			}
			return UIManager.GetInstance().UIManagerRoot.manualHeight * aspect / CHARA_STILL_WIDTH;
		}
		public void FadeIn_Black(float time)
		{
			// The zero-duration call first sets the start alpha, then the second call tweens to
			// the end alpha over the given time; a time of 0 makes the change immediate.
			TweenAlpha.Begin(m_objFadeBlack, 0f, 1f);
			TweenAlpha.Begin(m_objFadeBlack, time, 0f);
		}

		public void FadeOut_Black(float time)
		{
			TweenAlpha.Begin(m_objFadeBlack, 0f, 0f);
			TweenAlpha.Begin(m_objFadeBlack, time, 1f);
		}

		public void FadeIn_White(float time)
		{
			TweenAlpha.Begin(m_objFadeWhite, 0f, 1f);
			TweenAlpha.Begin(m_objFadeWhite, time, 0f);
		}

		public void FadeOut_White(float time)
		{
			TweenAlpha.Begin(m_objFadeWhite, 0f, 0f);
			TweenAlpha.Begin(m_objFadeWhite, time, 1f);
		}

		public float GetIntervalOnAutoMessageMode()
		{
			return m_autoModeWaitTime;
		}

		/// <summary>
		/// Adds the previous summary as the first log entry. A tutorial chapter "1" adds nothing,
		/// and other tutorial chapters use the chapter before: "3" uses "2", and int.Parse throws
		/// on a non-numeric id. A non-tutorial first half adds nothing, while a second half uses
		/// its own chapter's before-summary.
		/// </summary>
		private void AddBeforeSummaryToMessageLog()
		{
			string chapterId;
			var nowChapterId = _scenarioInfo.ChapterId;
			if (_scenarioInfo.IsTutorialCategory)
			{
				if (nowChapterId == "1")
				{
					return;
				}
				chapterId = (int.Parse(nowChapterId) - 1).ToString();
			}
			else if (_scenarioInfo.IsFirstHalf)
			{
				return;
			}
			else
			{
				chapterId = nowChapterId;
			}
			var beforeSummary = m_scenarioSummary.GetData(chapterId, _scenarioInfo.SubChapterId).BeforeSummary;
			var log = new ScenarioLogData();
			log.SetName(Data.SystemText.Get("Scenario_0006"));
			log.SetMessage("BeforeSummary_TextId", beforeSummary);
			_logsManager.AddLogData(log);
		}

		public void UpdateMessageWindow(ScenarioMessageWindowData data)
		{
			// The data is applied before the typewriter starts; when the typewriter finishes,
			// OnEndMessage runs through the callback registered in onFirstStart.
			_messageWindow.UpdateMessageWindow(data);
			_messageWindow.BeginMessageTypewriterEffect();
		}

		public void FinishMessageTypewriter()
		{
			_messageWindow.FinishMessageTypewriterEffect();
		}

		public void SetActiveMessageEndIcon(bool flag)
		{
			_messageWindow.SetActiveMessageEndIcon(flag);
		}

		/// <summary>
		/// In the 非表示 UI type no end icon can be seen, so leaving is allowed at once. Otherwise,
		/// after m_endIconWaitTime the end icon is shown and leaving is allowed.
		/// </summary>
		public void OnAllEnd()
		{
			if (m_dispUiType == ScenarioFormat.DISP_UI_TYPE.非表示)
			{
				m_isPossibleTransitNextScene = true;
			}
			else
			{
				m_allEndCoroutine = StartCoroutine(Timer.DelayMethod(m_endIconWaitTime, delegate
				{
					_messageWindow.SetActiveScenarioEndIcon(true);
					m_isPossibleTransitNextScene = true;
					m_allEndCoroutine = null;
				}));
			}
		}

		/// <summary>
		/// 表示上の座標を取得 画面中央起点で 1 が指定されると画面端
		/// </summary>
		public Vector3 ConvAbsolutePos(float relativePosX, float relativePosY, float posZ)
		{
			// With the bottom-left anchor at (-2, -1) and the top-right anchor at (2, 1), the
			// center is (0, 0), and a relative position of (0.5, -1) becomes (1, -1). Values
			// beyond ±1 place the point past the anchors.
			var left = m_transAnchorBL.position.x;
			var right = m_transAnchorTR.position.x;
			var bottom = m_transAnchorBL.position.y;
			var upper = m_transAnchorTR.position.y;
			var _centerX = (left + right) / 2;
			var _centerY = (bottom + upper) / 2;
			var posX = _centerX + (right - _centerX) * relativePosX;
			var posY = _centerY + (upper - _centerY) * relativePosY;
			return new Vector3(posX, posY, posZ);
		}

		/// <summary>
		/// 画面サイズの半分のサイズを取得
		/// </summary>
		public Vector2 GetAbsoluteSize()
		{
			// Abs makes the result independent of anchor order; the same anchors give (2, 1).
			var width = Mathf.Abs(m_transAnchorBL.position.x - m_transAnchorTR.position.x) * 0.5f;
			var height = Mathf.Abs(m_transAnchorBL.position.y - m_transAnchorTR.position.y) * 0.5f;
			return new Vector2(width, height);
		}

		public void OnEndFadeoutPrefab(GameObject prefab)
		{
			prefab.SetActive(false);
		}

		public ScenarioAnimation.AnimationBase CreateAnimation(string prefabName)
		{
			// Loads the prefab from Resources by name and parents it under _animationRoot so that
			// DestroyAnimations can find it later. LoadResources here is paired with
			// UnloadResources there.
			var prefab = Resources.Load("UI/LayoutParts/Scenario/Animation/" + prefabName) as GameObject;
			var component = NGUITools.AddChild(_animationRoot, prefab).GetComponent<ScenarioAnimation.AnimationBase>();
			component.LoadResources();
			return component;
		}

		private void DestroyAnimations()
		{
			// Passing true includes inactive children, so hidden animations also unload their
			// resources before the children are destroyed.
			var components = _animationRoot.GetComponentsInChildren<ScenarioAnimation.AnimationBase>(true);
			foreach (var component in components)
			{
				component.UnloadResources();
			}
			NGUITools.DestroyChildren(_animationRoot.transform);
		}

		/// <summary>
		/// 表示UIの種類を変更する
		/// </summary>
		/// <param name="isForceChange">同じタイプでも変更を発行する場合true</param>
		public void ChangeDispUiType(ScenarioFormat.DISP_UI_TYPE type, bool isForceChange = false)
		{
			// Works in two phases: first the current type's UI is undone, then the new type is
			// applied. The 通常 type needs neither phase.
			if (m_dispUiType == type && !isForceChange) return;

			// 現在のUI表示を終了する
			switch (m_dispUiType)
			{
				case ScenarioFormat.DISP_UI_TYPE.非表示:
					SetHideUiMode(false, false);
					break;
				case ScenarioFormat.DISP_UI_TYPE.アニメーション:
					SetActiveAnimationUi(false);
					break;
				case ScenarioFormat.DISP_UI_TYPE.動画:
					SetActiveMovieUi(false);
					break;
			}

			m_dispUiType = type;

			// 変更したUIタイプの反映
			switch (m_dispUiType)
			{
				case ScenarioFormat.DISP_UI_TYPE.通常:
					// 何もしない
					break;
				case ScenarioFormat.DISP_UI_TYPE.非表示:
					SetHideUiMode(true, false);
					break;
				case ScenarioFormat.DISP_UI_TYPE.アニメーション:
					SetActiveAnimationUi(true);
					break;
				case ScenarioFormat.DISP_UI_TYPE.動画:
					SetActiveMovieUi(true);
					break;
			}
		}

		private void SetActiveAnimationUi(bool isActive)
		{
			// 表示すると非表示になるUI
			for (var i = 0; i < _hideUiListOnAnimation.Length; i++)
			{
				_hideUiListOnAnimation[i].SetActive(!isActive);
			}
		}

		private void SetActiveMovieUi(bool isActive)
		{
			// 表示すると非表示になるUI
			for (var i = 0; i < m_objHideUiListOnPlayMovie.Length; i++)
			{
				m_objHideUiListOnPlayMovie[i].SetActive(!isActive);
			}
			// 表示する動画用UI
			m_objSkipMovieBtn.SetActive(isActive);
		}

		/// <summary>
		/// メッセージウィンドウの表示、非表示
		/// </summary>
		/// <param name="isActive">メッセージウィンドウを表示するならtrue、非表示ならfalse</param>
		public void SetActiveMessageWindow(bool isActive)
		{
			_messageWindow.SetActive(isActive);
		}

		/// <summary>
		/// An immutable snapshot of the selected story taken when Init runs. Later changes, such as
		/// SetPart, reach it only when the view reopens and a new snapshot is built.
		/// </summary>
		private class ScenarioInfo
		{
			public string ScenarioId { get; }

			public int SectionId { get; }

			public int? SectionClassId { get; }

			public int? ChapterClassId { get; }

			public string ChapterId { get; }

			public int? SubChapterId { get; }

			public string RouteName { get; }

			public ScenarioOption Option { get; }

			public ScenarioTemporaryVoice.DownloadInfo TemporaryVoiceDownlaodInfo { get; }

			public bool IsFirstHalf { get; }

			public bool IsSecondHalf { get; }

			public bool IsTutorialCategory { get; }

			public bool IsTutorial { get; }

			public IReadOnlyList<string> UnlockedChaptersByChoice { get; }

			public ScenarioInfo(Story.SelectedStoryInfo storyInfo)
			{
				// The id is computed from the story's Part among other fields, so after SetPart
				// and a reopen it is computed for the new part.
				ScenarioId = Wizard.ScenarioId.GetScenarioId(storyInfo.SectionId, storyInfo.ChapterClassId, storyInfo.ChapterId, storyInfo.SubChapterId, storyInfo.Part);
				SectionId = storyInfo.SectionId;
				SectionClassId = storyInfo.SectionClassId;
				ChapterClassId = storyInfo.ChapterClassId;
				ChapterId = storyInfo.ChapterId;
				SubChapterId = storyInfo.SubChapterId;
				RouteName = storyInfo.RouteName;
				Option = storyInfo.Option;
				TemporaryVoiceDownlaodInfo = storyInfo.TemporaryVoiceDownloadInfo;
				IsFirstHalf = storyInfo.IsFirstHalf;
				IsSecondHalf = storyInfo.IsSecondHalf;
				IsTutorialCategory = storyInfo.IsTutorialCategory;
				IsTutorial = storyInfo.IsTutorial;
				UnlockedChaptersByChoice = storyInfo.UnlockedSelections;
			}
		}
	}
}

/*
 * Runs the title-screen startup steps, each an ITitleProc that is kicked off with Start and
 * reports only through its IsFinished and IsCanceled flags. Callbacks and coroutines set those
 * flags, often several hops after Start returns. ResourceDownloader reads the asset manifest and
 * builds download lists for normal and small resource quality. It asks the user before downloading
 * the list that matches the quality preference, wrapping the download in start and finish network
 * tasks, and in the tutorial case it can go on into a background download. RoomRecovery and
 * StoryRecovery restore an interrupted room battle or story selection from server data. The
 * remaining steps do one action and finish. The background-download state is static, so it
 * outlives any one ResourceDownloader instance.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Wizard.Title
{
	public class ResourceDownloader : ITitleProc
	{
		public bool IsFinished { get; private set; }
		public bool IsCanceled { get; private set; }
		public bool IsCheckedManifest { get; private set; }
		/// <summary>
		/// Null lists count as nothing to download. The lists are null before the manifest check
		/// and again after a finished download nulls them.
		/// </summary>
		public bool IsNeedDownload { get { return SelectedDownloadList != null && SelectedDownloadList.Count > 0; } }
		public bool IsDownloaded { get; private set; }

		private const float TRANSITIONAL_BGM_DELAY_TIME = 0.5f;

		/// <summary>
		/// バックグラウンドでアセットのダウンロードに失敗した時にリトライするまでの時間
		/// </summary>
		private const float WAIT_BEFORE_RETRY_BACKGROUND_DOWNLOAD = 5f;

		/// <summary>
		/// Only the tutorial background dialog sets this: true from its first button, and false
		/// from its second button or from closing without a choice. It is read after the foreground
		/// download, or after start runs in ShowDialogAndStartDownload, to decide whether a
		/// background download follows.
		/// </summary>
		public static bool IsBackgroundDownload = false;

		/// <summary>
		/// Filled by CheckManifest or CalculatePredownloadList, and reset to null once a download
		/// completes.
		/// </summary>
		private List<string> _normalResourceDownloadList = null;
		private List<string> _smallResourceDownloadList = null;

		private readonly MonoBehaviour m_coroutineObj;

		/// <summary>
		/// The preference is read on every access, so which list this returns can change between
		/// calls if CustomPreference.IsNormalResource changes.
		/// </summary>
		public List<string> SelectedDownloadList =>
			Cute.CustomPreference.IsNormalResource
				? _normalResourceDownloadList
				: _smallResourceDownloadList;

		/// <summary>
		/// Set by ShowTutorialBgDownloadDialog before StartBackgroundDownload reads it; that method
		/// and any later retries reuse the same list.
		/// </summary>
		private static List<string> _bgDownloadList = null;
		/// <summary>
		/// Reset to 0 by Start, then set to the size shown in the background-download dialog when
		/// that dialog appears.
		/// </summary>
		public static float BgDownloadSize { get; private set; }
		/// <summary>
		/// True when the user tutorial's NeedAllResource flag is false. It picks the tutorial
		/// download lists in CheckManifest and gates the background-download dialog and the
		/// background download itself.
		/// </summary>
		private static bool IsTutorial => Data.Load.data._userTutorial.NeedAllResource == false;

		public ResourceDownloader(MonoBehaviour coroutineObj)
		{
			m_coroutineObj = coroutineObj;
		}

		/// <summary>
		/// Chains CheckManifest, then SelectUseSmallResource, then CheckAndStartNeedDownload, each
		/// started from the previous step's callback. Once IsCheckedManifest is set, a later Start
		/// skips the manifest work.
		/// </summary>
		public void Start()
		{
			IsCanceled = false;
			IsDownloaded = false;
			BgDownloadSize = 0;
			CheckManifest(m_coroutineObj, () =>
			{
				SelectUseSmallResource(() =>
				{
					CheckAndStartNeedDownload();
				});
			});
		}

		/// <summary>
		/// Calls onFinish at once and does nothing else, so Start goes straight from the manifest
		/// check to CheckAndStartNeedDownload.
		/// </summary>
		void SelectUseSmallResource(System.Action onFinish)
		{
			onFinish.Call();
		}

		/// <summary>
		/// Has three outcomes. During battle recovery it finishes at once. With nothing to
		/// download, it runs the font change first, and in the tutorial case it also shows the
		/// background dialog before finishing. Otherwise it asks for confirmation and downloads, or
		/// downloads without asking right after an automatic cache clear.
		/// </summary>
		private void CheckAndStartNeedDownload()
		{
			// バトル中に回線切れたら一旦戻る
			if (UIManager.GetInstance().isBattleRecovery)
			{
				IsFinished = true;
				return;
			}

			if (IsNeedDownload == false)
			{
				// Here IsFinished is set only after FontChange completes, and on the tutorial path
				// only after the background dialog's start callback runs.
				m_coroutineObj.StartCoroutine(FontChanger.FontChange(() =>
				{
					if (IsTutorial)
					{
						ShowDialogAndStartDownload(() =>
						{
							IsFinished = true;
						});
					}
					else
					{
						IsFinished = true;
					}
				}));
				return;
			}

			// Only one download skips the dialog after an automatic cache clear, because the flag
			// is reset to false in the else branch before downloading.
			if (UIManager.GetInstance().IsAutoCacheClearAfter == false)
			{
				// ローディングを閉じるかの引数はfalseだとシーンにローディングがいた場合下からローディングが開いてちらつくのでtrueにしておく
				UIManager.GetInstance().closeInSceneLoading(true);

				DialogBase dialog = ResourceDownloadDialog.Create(IsTutorial);
				// Both decline paths set IsCanceled and leave IsFinished false.
				dialog.onCloseWithoutSelect = delegate ()
				{
					IsCanceled = true;
				};
				dialog.onPushButton2 = delegate ()
				{
					IsCanceled = true;
				};
				// The += adds to any handler already on onPushButton1 instead of replacing it,
				// unlike the other handlers here, which are assigned.
				dialog.onPushButton1 += delegate ()
				{
					UIManager.GetInstance().StartCoroutine(Delay1Frame(() =>
					{
						if (IsTutorial)
						{
							// In the tutorial case the background dialog comes first and the
							// foreground download runs as its start callback. A background
							// download, if chosen, begins only after that foreground download
							// finishes.
							ShowTutorialBgDownloadDialog(StartResourceDownload);
						}
						else
						{
							StartResourceDownload();
						}
					}));
				};
				// Runs whichever way the dialog closes, so the fade opens on both accept and
				// cancel.
				dialog.OnClose = delegate ()
				{
					UIManager.GetInstance().CreatFadeOpen();
				};
			}
			else
			{
				UIManager.GetInstance().IsAutoCacheClearAfter = false;
				StartResourceDownload();
			}
		}

		/// <summary>
		/// Steps run in this order: make sure title BGM plays, keep the screen awake, clear
		/// battle-recovery status and file, send DownloadStartTask, then download the selected
		/// list. On completion it sends DownloadFinishTask, plays the start SE, fades out, cleans
		/// up, runs the font change, and optionally starts the background download.
		/// </summary>
		private void StartResourceDownload()
		{
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			// Starts the title track only when it is not already playing, so a playing track is
			// not restarted.
			if (soundMgr.IsPlayBGM(Bgm.BGM_TYPE.TITLE) == false)
			{
				soundMgr.Stop_Play_BGM(Bgm.BGM_TYPE.TITLE, null, TRANSITIONAL_BGM_DELAY_TIME);
			}

			// The screen stays awake for the whole download and returns to
			// SleepTimeout.SystemSetting in the fade-close callback.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			Data.Load.data.InitRecoveryStatus();

			Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();

			DownloadStartTask downloadStartTask = new DownloadStartTask();
			UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(downloadStartTask, resultCode =>
			{
				// The list is captured once the start task returns, and the same instance is
				// cleared after the download completes.
				List<string> downloadList = SelectedDownloadList;
				UIManager.GetInstance().LoadingViewManager.CreateResourceDownload(downloadStartTask.LoadingDownLoadImageType);
				m_coroutineObj.StartCoroutine(Cute.Toolbox.ResourcesManager.DownloadAssetGroup(downloadList, () =>
				{
					DownloadFinishTask donwloadFinishTask = new DownloadFinishTask();
					// The finish task is started without waiting for its result; IsDownloaded is
					// set right after.
					UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(donwloadFinishTask, null, null, null, true, false, true, true));
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TITLE_START);
					IsDownloaded = true;
					UIManager.GetInstance().LoadingViewManager.FadeOutResourceDownload();
					UIManager.GetInstance().CreatFadeClose(() =>
					{
						UIManager.GetInstance().createInSceneLoading(false);
						UIManager.GetInstance().LoadingViewManager.CloseResourceDownload();
						Screen.sleepTimeout = SleepTimeout.SystemSetting;
						// Clears the captured list instance, then nulls both fields so
						// IsNeedDownload reads false afterwards.
						downloadList.Clear();
						_normalResourceDownloadList = null;
						_smallResourceDownloadList = null;
						m_coroutineObj.StartCoroutine(FontChanger.FontChange(() =>
						{
							IsFinished = true;
						}));
						// The load count is cleared first, then StartBackgroundDownloadWhenReady
						// polls until the resource manager allows a background start.
						if (IsBackgroundDownload)
						{
							Cute.Toolbox.ResourcesManager.ClearLoadCount();
							UIManager.GetInstance().StartCoroutine(StartBackgroundDownloadWhenReady());
						}
					});
				}, true, true));
			}));

		}

		/// <summary>
		/// Yielding null waits exactly one frame before running action.
		/// </summary>
		private IEnumerator Delay1Frame(System.Action action)
		{
			yield return null;
			action.Call();
		}

		/// <summary>
		/// After the first success, calls onFinished directly. Otherwise it initializes the
		/// manifest; the last argument passes whether tutorial_step differs from TUTORIAL_END. The
		/// tutorial path takes both tutorial lists synchronously (true for the normal list, false
		/// for the small one). The other path computes the lists under a center loading view. Both
		/// paths clear the load count and set IsCheckedManifest before onFinished.
		/// </summary>
		private void CheckManifest(MonoBehaviour coroutineObj, System.Action onFinished)
		{
			if (IsCheckedManifest == true)
			{
				onFinished.Call();
				return;
			}

			System.Action afterGetDownloadList = () =>
			{
				Cute.Toolbox.ResourcesManager.ClearLoadCount();
				IsCheckedManifest = true;
				onFinished.Call();
			};

			coroutineObj.StartCoroutine(Cute.Toolbox.AssetManager.InitializeManifest(() =>
			{
				if (IsTutorial)
				{
					_normalResourceDownloadList = Cute.Toolbox.AssetManager.GetTutorialDownloadList(true);
					_smallResourceDownloadList = Cute.Toolbox.AssetManager.GetTutorialDownloadList(false);

					afterGetDownloadList.Call();
				}
				else
				{
					UIManager.GetInstance().createInSceneCenterLoading(false, false, true, Data.SystemText.Get("System_0054"));
					// The callback arguments go unused because CalculatePredownloadList has
					// already stored both lists in the fields.
					CalculatePredownloadList((normalResourceDownloadList, smallResourceDownloadList) =>
					{
						UIManager.GetInstance().closeInSceneCenterLoading(true, false);
						afterGetDownloadList.Call();
					});
				}

			}, Data.Load.data._userTutorial.tutorial_step != UserTutorial.TUTORIAL_END));
		}

		/// <summary>
		/// Confirmation entry outside the Start chain. Accepting runs DownloadAsset and then
		/// changes to nextScene; declining or closing the dialog resets back to the title.
		/// </summary>
		public void DownloadAssetList(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param = null)
		{
			DialogBase dialog = ResourceDownloadDialog.Create(false);
			dialog.onCloseWithoutSelect = delegate ()
			{
				BackToTitle();
			};
			dialog.onPushButton1 = delegate ()
			{
				DownloadAsset(nextScene, param);
			};
			dialog.onPushButton2 = delegate ()
			{
				BackToTitle();
			};
		}

		/// <summary>
		/// 未取得のアセット一覧を取得する(アセットのダウンロードにも使用)
		/// </summary>
		/// <param name="onFinish">上から、優先度の高い順にリストアップしたアセットリスト, 優先度の低い順にリストアップしたアセットリスト </param>
		public void CalculatePredownloadList(System.Action<List<string>, List<string>> onFinish)
		{
			// Both fields are stored before onFinish runs, so SelectedDownloadList already returns
			// the new list inside the callback.
			m_coroutineObj.StartCoroutine(Cute.Toolbox.AssetManager.PreDownloadListCoroutine((normalResourceDownloadList, smallResourceDownloadList) =>
			{
				_normalResourceDownloadList = normalResourceDownloadList;
				_smallResourceDownloadList = smallResourceDownloadList;
				onFinish.Call(normalResourceDownloadList, smallResourceDownloadList);
			}));
		}

		/// <summary>
		/// リソース取得ラッパー(チュートリアル対応外を想定)
		/// </summary>
		/// <param name="onFinish">通常画質、小画質、通常画質容量、小画質容量</param>
		private static void CalculatePredownloadListNoTutorial(System.Action<List<string>, List<string>, float, float> onFinish)
		{
			// This method is static, so the coroutine is driven by the UIManager instance.
			UIManager.GetInstance().StartCoroutine(Cute.Toolbox.AssetManager.PreDownloadListCoroutine((normalResourceDownloadList, smallResourceDownloadList, size, smallResourceSize) =>
			{
				// Unlike CalculatePredownloadList, this leaves the instance fields untouched. The
				// lists and their sizes go only to onFinish, and the trailing false is passed to
				// PreDownloadListCoroutine.
				onFinish.Call(normalResourceDownloadList, smallResourceDownloadList, size, smallResourceSize);
			}, false));
		}

		private void BackToTitle()
		{
			Cute.SoftwareResetBase.SoftwareReset();
		}

		/// <summary>
		/// Follows the same start-task, download, finish-task sequence as StartResourceDownload. It
		/// differs in four ways: it always plays title BGM, opens a fade and clears the load count
		/// first, skips the recovery reset, and ends with a scene change instead of setting
		/// IsFinished.
		/// </summary>
		private void DownloadAsset(UIManager.ViewScene nextScene, UIManager.ChangeViewSceneParam param)
		{
			UIManager uiManager = UIManager.GetInstance();

			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.TITLE, TRANSITIONAL_BGM_DELAY_TIME);
			uiManager.CreatFadeOpen();
			Cute.Toolbox.ResourcesManager.ClearLoadCount();

			DownloadStartTask downloadStartTask = new DownloadStartTask();
			UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(downloadStartTask, resultCode =>
			{
				List<string> downloadList = SelectedDownloadList;
				UIManager.GetInstance().LoadingViewManager.CreateResourceDownload(downloadStartTask.LoadingDownLoadImageType);
				uiManager.StartCoroutine(Cute.Toolbox.ResourcesManager.DownloadAssetGroup(downloadList, () =>
				{
					DownloadFinishTask donwloadFinishTask = new DownloadFinishTask();
					UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(donwloadFinishTask, null, null, null, true, false, true, true));
					uiManager.LoadingViewManager.FadeOutResourceDownload();
					uiManager.CreatFadeClose(() =>
					{
						uiManager.createInSceneLoading(false, false, true, -1);
						uiManager.LoadingViewManager.CloseResourceDownload();

						Screen.sleepTimeout = SleepTimeout.SystemSetting;

						// Must run after downloadList is captured; it clears and nulls both
						// fields, one of which is that same list.
						ClearDownloadList();
						uiManager.ChangeViewScene(nextScene, param);
					});
				}, true, true));
			}));
		}

		/// <summary>
		/// Requires both fields to be non-null; both lists are emptied before the references are
		/// dropped.
		/// </summary>
		private void ClearDownloadList()
		{
			_normalResourceDownloadList.Clear();
			_smallResourceDownloadList.Clear();

			_normalResourceDownloadList = null;
			_smallResourceDownloadList = null;
		}

		/// <summary>
		/// Downloads only in the tutorial case with a non-empty list; otherwise it sets the state
		/// to None and returns. The state becomes Init before the start task. If the start task
		/// fails, WaitAndRetryBackgroundDownload calls this method again after 5 seconds, and
		/// repeats after each failure.
		/// </summary>
		private static void StartBackgroundDownload()
		{
			if (IsTutorial == false || _bgDownloadList.Count <= 0)
			{
				Cute.Toolbox.ResourcesManager.BgDownloadState = Cute.ResourcesManager.BackgroundDownloadState.None;
				return;
			}
			Cute.Toolbox.ResourcesManager.BgDownloadState = Cute.ResourcesManager.BackgroundDownloadState.Init;

			UIManager uiManager = UIManager.GetInstance();
			DownloadStartTask downloadStartTask = new DownloadStartTask();
			uiManager.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(downloadStartTask, resultCode =>
			{
				uiManager.LoadingViewManager.CreateBackgroundDownloadInfo();
				// Background mode is switched on before the group download, and the completion
				// handler below switches it off except in the WillStop case.
				Cute.Toolbox.AssetManager.SetDownloadAsBg(true);
				uiManager.StartCoroutine(Cute.Toolbox.ResourcesManager.DownloadAssetGroupBackground(_bgDownloadList, () =>
				{
					// ダウンロード完了通知
					var donwloadFinishTask = new DownloadFinishTask();
					uiManager.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(donwloadFinishTask, null, null, null, true, false, false, false));

					// バックグラウンド取得の終了処理
					var stopResult = Cute.Toolbox.ResourcesManager.Stop();
					// Finished clears background mode. WillStop removes the info view and restarts
					// once ready, leaving background mode on. Any other result removes the info
					// view and clears background mode.
					if (stopResult != Cute.ResourcesManager.StopResult.Finished)
					{
						uiManager.LoadingViewManager.DestroyBackgroundDownloadInfo();
						if (stopResult == Cute.ResourcesManager.StopResult.WillStop)
						{
							// 途中で止まっているので通信などが終わったらダウンロードを再開する
							uiManager.StartCoroutine(StartBackgroundDownloadWhenReady());
						}
						else
						{
							Cute.Toolbox.AssetManager.SetDownloadAsBg(false); // Stop自体が失敗しているので次回以降DLしないという事はない
						}
					}
					else
					{
						// バックグラウンド取得解除の指定は、ダウンロード終了後に。
						// 解除はStopResultによらない。フラグが下がっても止まっていなければダウンロード処理に影響なし。
						Cute.Toolbox.AssetManager.SetDownloadAsBg(false);
					}
				}, true, true));
			}, resultCode => // エラー時
			{
				// Error path of the start task; only this path schedules the timed retry.
				uiManager.StartCoroutine(WaitAndRetryBackgroundDownload());
			}, null, true, false, false, false));
		}

		/// <summary>
		/// バックグラウンドでアセットのダウンロードに失敗した時の
		/// ダウンロードのリトライ処理
		/// （ダウンロード失敗、容量不足、サーバーエラーなど）
		/// </summary>
		/// <returns></returns>
		private static IEnumerator WaitAndRetryBackgroundDownload()
		{
			yield return new WaitForSeconds(WAIT_BEFORE_RETRY_BACKGROUND_DOWNLOAD);
			StartBackgroundDownload();
		}

		/// <summary>
		/// Polls once per second with no limit, then starts the background download.
		/// </summary>
		private static IEnumerator StartBackgroundDownloadWhenReady()
		{
			while (!Cute.Toolbox.ResourcesManager.CanStartBgDownload())
			{
				yield return new WaitForSeconds(1f);
			}
			StartBackgroundDownload();
		}

		/// <summary>
		/// Computes the lists and sizes again through the non-tutorial path and picks the ones
		/// matching the quality preference. With an empty list or a zero size, it calls start with
		/// no dialog and leaves IsBackgroundDownload unchanged. Otherwise it stores the list and
		/// size in the statics, and the dialog runs start from OnClose.
		/// </summary>
		private static void ShowTutorialBgDownloadDialog(System.Action start)
		{
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true, Data.SystemText.Get("System_0054"));
			CalculatePredownloadListNoTutorial((normalResourceDownloadList, smallResourceDownloadList, normalResourceSize, smallResourceSize) =>
			{
				UIManager.GetInstance().closeInSceneCenterLoading(true, false);
				var downloadList = Cute.CustomPreference.IsNormalResource
					? normalResourceDownloadList
					: smallResourceDownloadList;
				var currentResourceSize = Cute.CustomPreference.IsNormalResource
					? normalResourceSize
					: smallResourceSize;
				if (downloadList.Count == 0 || currentResourceSize == 0)
				{
					start();
					return;
				}
				_bgDownloadList = downloadList;
				BgDownloadSize = currentResourceSize;
				var systemText = Data.SystemText;
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
				dialog.SetTitleLabel(systemText.Get("Title_0010"));
				// Title_0037 receives the size formatted by GetSuffixByDigit.
				dialog.SetText(systemText.Get("Title_0037", Cute.AssetManager.GetSuffixByDigit(currentResourceSize)), false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
				dialog.SetButtonText(systemText.Get("Title_0038"), systemText.Get("Title_0039"));
				// チュートリアル用なのでかなり奥なWindowの上に表示させてしまってもよい。
				dialog.SetPanelDepth(2000);
				dialog.onCloseWithoutSelect = () =>
				{
					IsBackgroundDownload = false;
				};
				dialog.onPushButton2 = () =>
				{
					IsBackgroundDownload = false;
				};
				dialog.onPushButton1 = () =>
				{
					IsBackgroundDownload = true;
				};
				dialog.OnClose = start;
			});
		}

		/// <summary>
		/// ダイアログを表示した上でアセットダウンロードを開始する
		/// </summary>
		/// <param name="start"></param>
		private static void ShowDialogAndStartDownload(System.Action start)
		{
			// Used when nothing needs a foreground download. Start runs first, and then a
			// background download follows if IsBackgroundDownload is set. In the tutorial
			// foreground path, the same start happens in StartResourceDownload after the download
			// instead.
			ShowTutorialBgDownloadDialog(() =>
			{
				start();
				if (IsBackgroundDownload)
				{
					// このタイミングでLoadCountをクリアするのは嫌だけど、描画と並行でダウンロードしても問題ないのでクリアしないとずっと描画回数オーバーが発生しメモリが圧迫される。
					Cute.Toolbox.ResourcesManager.ClearLoadCount();
					UIManager.GetInstance().StartCoroutine(StartBackgroundDownloadWhenReady());
				}
			});
		}
	}

	/// <summary>
	/// Offers to return to an interrupted room battle, or to abandon it, using the room recovery
	/// status loaded at title time.
	/// </summary>
	public class RoomRecovery : ITitleProc
	{
		public bool IsFinished { get; private set; }
		public bool IsCanceled { get; private set; }
		public const int STATUS_RECOVERY_NONE = 0;
		public const int STATUS_RECOVERY_ENABLE = 1;

		/// <summary>
		/// NONE or battle recovery finishes at once, and ENABLE opens the dialog. Any other status
		/// value sets neither flag.
		/// </summary>
		public void Start()
		{
			if (Data.Load.data.RoomRecoveryStatus == STATUS_RECOVERY_NONE)
			{
				IsFinished = true;
			}
			else if (UIManager.GetInstance().isBattleRecovery)
			{
				// バトル中に回線切れたら一旦戻る
				IsFinished = true;
			}
			else if (Data.Load.data.RoomRecoveryStatus == STATUS_RECOVERY_ENABLE)
			{
				RecoveryRoomStart();
			}
		}

		private void RecoveryRoomStart()
		{
			// Accepting sends the last trace log and recovers with isReturnRoom true. Declining
			// recovers with false. Closing without a choice sets IsCanceled.
			System.Action actOk = delegate ()
			{
				LocalLog.SendLastTraceLog(null);
				UIManager.GetInstance().StartCoroutine(RecoveryRoom(isReturnRoom: true));
			};
			System.Action actNg = delegate ()
			{
				UIManager.GetInstance().StartCoroutine(RecoveryRoom(isReturnRoom: false));
			};

			SystemText systemText = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetText(systemText.Get("RoomBattle_0115"), false);
			dialog.SetButtonText(systemText.Get("RoomBattle_0116"), systemText.Get("RoomBattle_0117"));
			// The sub text is a prefab loaded from Resources, instantiated and attached to the
			// dialog.
			GameObject subTextObject = Object.Instantiate(Resources.Load("UI/layoutParts/Dialog/DialogSubText")) as GameObject;
			dialog.SetObj(subTextObject);
			subTextObject.GetComponent<DialogSubText>().SetSubText(systemText.Get("Title_0035"));
			dialog.onPushButton1 = actOk;
			dialog.onPushButton2 = actNg;
			dialog.onCloseWithoutSelect = delegate ()
			{
				IsCanceled = true;
			};
		}

		private void ErrorFinish()
		{
			SoftwareReset.exec();
		}

		/// <summary>
		/// The recovery status is cleared first. Then status tracks the request: 0 while pending, 1
		/// on success, 2 on a game server error. Plain failure leaves it at 0.
		/// </summary>
		private IEnumerator RecoveryRoom(bool isReturnRoom)
		{
			Data.Load.data.InitRecoveryStatus();
			int status = 0;

			System.Action<Cute.NetworkTask.ResultCode> onSuccess = (Cute.NetworkTask.ResultCode r) =>
				{
					status = 1;
				};
			System.Action<Cute.NetworkTask.ResultCode> onFailure = (Cute.NetworkTask.ResultCode r) =>
				{
					// 何もしない
				};
			System.Action<int> onGameServerError = (int errorCode) =>
				{
					status = 2;
				};

			BaseTask task;

			if (isReturnRoom)
			{
				task = new OpenRoomBattleGetRecoveryParamTask();
			}
			else
			{
				task = new RoomAbortRecoveryTask();
			}

			yield return UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
				netWorkTask: task,
				onSuccess: onSuccess,
				onFailure: onFailure,
				onGameServerError: onGameServerError,
				isBlockInput: true,
				isSkipMessageUpdateReadTime: false,
				isDispErrorDialog: true,
				isUseCache: true
				));

			// 通信完了まで待機
			while (status == 0)
			{
				yield return null;
			}

			// ダイアログが閉じるまで待機
			while (UIManager.GetInstance().NowOpenDialog != null)
			{
				yield return null;
			}

			// A game server error resets the software.
			if (status == 2)
			{
				ErrorFinish();
				yield break; // 失敗
			}

			// 部屋に戻らないを選んだ場合
			if (!isReturnRoom)
			{
				Convention.Offline.IsConventionMode = false;
				SoftwareReset.exec();
				yield break;
			}

			// The cast holds because isReturnRoom true built an
			// OpenRoomBattleGetRecoveryParamTask.
			OpenRoomBattleGetRecoveryParamTask recoveryTask = (task as OpenRoomBattleGetRecoveryParamTask);
			// 戻る処理
			if (recoveryTask.ResultReason != 0)
			{
				ErrorFinish();
				yield break;
			}

			Wizard.RoomMatch.RoomConnectController.InitializeParameter roomConnectParam
				 = new Wizard.RoomMatch.RoomConnectController.InitializeParameter(
					recoveryTask.IsOwner ? Wizard.RoomMatch.RoomConnectController.PositionMode.OWNER : Wizard.RoomMatch.RoomConnectController.PositionMode.VISITOR,
					recoveryTask.BattleParameterInstance,
					recoveryTask.RoomID
				);

			if (recoveryTask.ConventionInfo != null)
			{
				roomConnectParam.IsEnableTurnSelect = recoveryTask.ConventionInfo.IsSelectableTurn;
				roomConnectParam.ConventionInfo = recoveryTask.ConventionInfo;
			}

			// Runs after the convention block, so a gathering forces turn select on. For example,
			// IsSelectableTurn false with a gathering present ends as true.
			if(recoveryTask.GatheringInfo != null)
			{
				roomConnectParam.IsEnableTurnSelect = true;
				roomConnectParam.IsGathering = true;
			}

			Wizard.RoomMatch.RoomConnectController room = new Wizard.RoomMatch.RoomConnectController(roomConnectParam);

			room.DisplayRoomID = recoveryTask.DisplayRoomID;
			room.FirstTurnType = recoveryTask.FirstTurnType;
			room.CanUseNonPossessionCard = recoveryTask.CanUseNonPossessionCard;
			// 初期化でサーバ接続先指定が必要なので、サーバからの指示をここで反映しておく
			room.InitPlayerController();
			Cute.CustomPreference.SetNodeServerURL(recoveryTask.NodeURL);

			yield return UIManager.GetInstance().StartCoroutine(room.ConnectRecoveryRoom(recoveryTask));
			// A failed connect ends the coroutine with IsFinished left false and no reset.
			if (room.ConnectRoomResultType != Wizard.RoomMatch.RoomConnectController.ConnectRoomResult.SUCCESS)
			{
				yield break; // 失敗
			}

			// The as cast yields null for other controller types, which skip RecoverRoomSuccess.
			Wizard.RoomMatch.PlayerControllerForOwn ownCtrl = (room.OwnCtrl as Wizard.RoomMatch.PlayerControllerForOwn);
			if (ownCtrl != null)
			{
				// 取得した値で各パラメータをセットする
				ownCtrl.RecoverRoomSuccess(recoveryTask);
			}

			// 正常にリカバリが完了したので完了ステップへ
			UIManager.GetInstance().IsRoomRecovery = true;
			IsFinished = true;
		}
	}

	/// <summary>
	/// The constructor ignores its argument. Start converts the stored stage id list and finishes
	/// synchronously.
	/// </summary>
	public class SaveDataFirstSetting : ITitleProc
	{
		public bool IsFinished { get; private set; }
		public bool IsCanceled { get { return false; } }

		public SaveDataFirstSetting(MonoBehaviour coroutineObj) {} // ふわっとさせる為に他に合わせて引数を用意

		public void Start()
		{
			// 一回消えた関数DatabaseUpdate_Client()からstageList(古バージョン参照先)へ
			PlayerPrefsWrapper.ConvertOldStageIdListToNewStageIdList();

			IsFinished = true;
		}
	}

	/// <summary>
	/// Finishes immediately in Start, with no other work.
	/// </summary>
	public class SocialAchievementSignIn : ITitleProc
	{
		public bool IsFinished { get; private set; }
		public bool IsCanceled { get { return false; } }

		public void Start()
		{
			IsFinished = true;
		}
	}

	/// <summary>
	/// Restores story selection state when the pending single-battle recovery is a Story battle.
	/// </summary>
	public class StoryRecovery : ITitleProc
	{
		public bool IsFinished { get; private set; }
		public bool IsCanceled { get { return false; } }

		private readonly UnityEngine.MonoBehaviour _coroutineObj;
		private readonly BattleRecovery _battleRecovery;

		public StoryRecovery(MonoBehaviour coroutineObj, BattleRecovery battleRecovery)
		{
			_coroutineObj = coroutineObj;
			_battleRecovery = battleRecovery;
		}

		public void Start()
		{
			var recoveryContentCreator = _battleRecovery.SingleBattleRecoveryContentsCreator;

			// With no single-battle recovery creator, or a non-Story battle type, there is nothing
			// to restore.
			if(recoveryContentCreator == null || recoveryContentCreator.RecoveryManager.BattleType != DataMgr.BattleType.Story)
			{
				IsFinished = true;
				return;
			}

			_coroutineObj.StartCoroutine(RecoveryCoroutine(recoveryContentCreator.GetSetupConditionInfo().StoryRecoveryData, () =>
			{
				IsFinished = true;
			}));
		}

		/// <summary>
		/// Replaces Data.SelectedStoryInfo first, then sets characters, voice and the other info.
		/// The section task runs before SetSection, and the story info task runs afterwards, before
		/// SetChapter.
		/// </summary>
		private System.Collections.IEnumerator RecoveryCoroutine(Wizard.Story.StoryRecoveryData recoveryData, System.Action finishCallback)
		{
			var selectedStoryInfo = new Wizard.Story.SelectedStoryInfo(recoveryData.StoryEntranceType);
			Data.SelectedStoryInfo = selectedStoryInfo;

			// 章データを先にセット
			selectedStoryInfo.SetSectionChara(recoveryData.SectionCharaId);
			selectedStoryInfo.SetChapterChara(recoveryData.ChapterCharaId);
			selectedStoryInfo.Option.IsPlayVoice = recoveryData.IsPlayVoice;
			selectedStoryInfo.SetOtherInfo(recoveryData.ReleasedChapterNum, recoveryData.ReplayChapterIndex, recoveryData.UnlockedSelections);

			// 章セクションデータ
			yield return StorySectionTaskCoroutine(selectedStoryInfo, () => selectedStoryInfo.SetSection(recoveryData.SectionId));

			// ストーリ全体データ
			yield return StoryInfoTaskCoroutine(selectedStoryInfo, () => selectedStoryInfo.SetChapter(recoveryData.ChapterId, recoveryData.SubChapterId));

			finishCallback.Call();
		}

		private static System.Collections.IEnumerator StorySectionTaskCoroutine(Wizard.Story.SelectedStoryInfo storyInfo, System.Action finishCallback)
		{
			var task = new StorySectionTask(storyInfo);
			task.SetParameter(true);
			yield return ConnectCoroutine(task);
			finishCallback();
		}

		private static System.Collections.IEnumerator StoryInfoTaskCoroutine(Wizard.Story.SelectedStoryInfo storyInfo, System.Action finishCallback)
		{
			var task = new StoryInfoTask(storyInfo);
			yield return ConnectCoroutine(task);
			finishCallback();
		}

		/// <summary>
		/// Waits until task.IsResultSuccess is true, with no timeout; a task that never succeeds
		/// keeps this coroutine waiting.
		/// </summary>
		private static IEnumerator ConnectCoroutine(BaseTask task)
		{
			yield return Cute.Toolbox.NetworkManager.Connect(
				 netWorkTask: task,
				 onSuccess: null,
				 onFailure: null,
				 onGameServerError: null,
				 isBlockInput: true,
				 isSkipMessageUpdateReadTime: false,
				 isDispErrorDialog: true,
				 isUseCache: true);

			while (!task.IsResultSuccess) { yield return null; }
		}
	}

	/// <summary>
	/// Clears temporary voice files only when no single-battle recovery file exists, then finishes.
	/// </summary>
	public class TemporaryAssetDeleter : ITitleProc
	{
		public bool IsFinished { get; private set; }
		public bool IsCanceled { get { return false; } }

		public void Start()
		{
			if(!Wizard.Battle.Recovery.RecoveryRecordManagerBase.IsExistsSingleRecoveryFile())
			{
				Cute.Toolbox.AssetManager.ClearTemporaryVoiceFile();
			}

			IsFinished = true;
		}
	}

	/// <summary>
	/// IsFinished is set only when SendClientInfoTraceLog invokes its callback.
	/// </summary>
	public class TraceLogSender : ITitleProc
	{
		public bool IsFinished { get; private set; }
		public bool IsCanceled { get { return false; } }

		public void Start()
		{
			LocalLog.SendClientInfoTraceLog(() =>
			{
				IsFinished = true;
			});
		}
	}
}

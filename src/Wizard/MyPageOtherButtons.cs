/*
 * Builds and drives a menu of miscellaneous buttons. Init moves a fixed set of buttons under a
 * grid, records them together with the profile, friend and ranking buttons, activates them, lays
 * the grid out once and binds three click handlers. Most public OnBtn handlers play the decide
 * sound and then open a dialog, a web view or another view scene, or start a network task whose
 * callback opens the next dialog. Code entry is split across three methods that share
 * _dialogCodeInput and _codeInput, so OnBtnCodeInput must run before the change and submit
 * handlers. Language switching, resource-setting changes and the return-to-title confirmation end
 * in SoftwareReset.exec.
 */
using System;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Wizard.Scripts.Network.Task.ItemAcquireHistory;
using Wizard.UI.Dialog;


namespace Wizard
{
	using static Cute.Toolbox;
	public class MyPageOtherButtons : UIBase
	{
		/// <summary>
		/// Prefabs below are instantiated on demand and placed as the body of a dialog created
		/// through UIManager.
		/// </summary>
		[SerializeField] private UnityEngine.GameObject _dialogNotificationMenu;
		[SerializeField] private UnityEngine.GameObject _dialogContactMenu;
		[SerializeField] private UnityEngine.GameObject _dialogRewardScroll;
		[SerializeField] private UnityEngine.GameObject _dialogUserTicketCountPrefab;

		[SerializeField] private UILabel _labelVideoHosting;
		/// <summary>
		/// Container the menu buttons come from; Init hides it once they have been moved into the
		/// grid.
		/// </summary>
		[SerializeField] private UnityEngine.GameObject _buttonPool;
		/// <summary>
		/// Grid that Init parents the menu buttons under; it is laid out once and then disabled.
		/// </summary>
		[SerializeField] private UIGrid _girdButtons;
		[SerializeField] private UIButton _btnProfile;
		[SerializeField] private UIButton _btnFriend;
		[SerializeField] private UIButton _btnRanking;
		[SerializeField] private UnityEngine.GameObject _achievementIcon;

		[SerializeField] private UnityEngine.GameObject _achievementIconAndroid;

		[SerializeField] private UIButton _btnSetting;
		[SerializeField] private UIButton _btnReplay;
		[SerializeField] private UIButton _btnHelp;
		[SerializeField] private UIButton _btnGameGuide;
		[SerializeField] private UIButton _btnItemsHistory;
		[SerializeField] private UIButton _btnAchievement;
		[SerializeField] private UIButton _btnData;

		[SerializeField] private UIButton _btnAccountConnect;
		[SerializeField] private UIButton _btnContact;
		[SerializeField] private UIButton _btnNotification;

		[SerializeField] private UIButton _btnSwitchLanguage;

		[SerializeField] private UIButton _btnVideoHosting;

		[SerializeField] private UIButton _btnCodeInput;

		[SerializeField] private UIButton _btnReturnTitle;
		[SerializeField] private UIButton _btnPortalSite;
		[SerializeField] private UIButton _btnOffcialSite;
		[SerializeField] private UIButton _btnSignInOut;

		[SerializeField] private UIButton _btnTicketCount;

		[SerializeField] private UIButton _informationButton;

		[SerializeField] private UnityEngine.GameObject _adjustSettingDialogPrefab;

		[SerializeField] private UIButton _btnAdjustSetting;

		[SerializeField] private UILabel _btnSignInOutLabel;

		/// <summary>
		/// Used as both numeric arguments to InputDialog.Create and as the length the code input
		/// must reach before the first dialog button is enabled.
		/// </summary>
		private const int CODE_NUMBER_MAX = 16;
		/// <summary>
		/// Null until OnBtnCodeInput runs; OnChangeCodeInput and ReturnCodeInput read it and its
		/// input without checking.
		/// </summary>
		private DialogBase _dialogCodeInput = null;
		private UIInput _codeInput;

		[SerializeField] private UILabel _friendBadgeLabel;

		[SerializeField] private UIButton _smallResourceButton;

		/// <summary>
		/// Rebuilt by every Init call: profile, friend and ranking first, then the 16 grid buttons
		/// in Init's order, 19 entries in all.
		/// </summary>
		public List<UIButton> _enableOtherButtons { get; private set; }

		public UIButton btnAchievement
		{
			get { return _btnAchievement; }
		}

		public UILabel FriendBadgeLabel
		{
			get { return _friendBadgeLabel; }
		}


		public UIButton FriendButton
		{
			get { return _btnFriend; }
		}

		void Start()
		{
			// Fills the video-hosting label from VideoHostingUtil once, when the component starts.
			_labelVideoHosting.text = VideoHostingUtil.GetVideoHostingSettingTitle();
		}

		public void Init()
		{
			// These 16 buttons are the ones moved into the grid; profile, friend and ranking are
			// only activated, not reparented.
			List<UIButton> buttons = new List<UIButton>
			{
				_btnSetting,
				_btnReplay,
				_btnHelp,
				_informationButton,
				_btnGameGuide,
				_btnTicketCount,
				_btnItemsHistory,
				_btnNotification,
				_btnData,
				_btnContact,
				_btnPortalSite,
				_btnOffcialSite,
				_btnSwitchLanguage,
				_btnCodeInput,
				_btnAdjustSetting,
				_btnReturnTitle,
			};

			// Reparenting has to happen before Reposition so the grid lays these buttons out as
			// its children.
			for (int i = 0; i < buttons.Count; ++i)
			{
				buttons[i].transform.parent = _girdButtons.transform;
			}

			// Created lazily and then cleared, so calling Init again does not add the buttons a
			// second time.
			if (_enableOtherButtons == null)
			{
				_enableOtherButtons = new List<UIButton>();
			}

			_enableOtherButtons.Clear();

			// アクティブなボタン
			_enableOtherButtons.Add(_btnProfile);
			_enableOtherButtons.Add(_btnFriend);
			_enableOtherButtons.Add(_btnRanking);
			_enableOtherButtons.AddRange(buttons);

			for (int i = 0; i < _enableOtherButtons.Count; ++i)
			{
				_enableOtherButtons[i].gameObject.SetActive(true);
			}

			gameObject.SetActive(true);

			_girdButtons.Reposition();
			// Disabling the grid right after Reposition leaves the positions just computed in
			// place.
			_girdButtons.enabled = false;
			_buttonPool.SetActive(false);

			// Each handler is cleared before it is added, so repeated Init calls leave exactly one
			// delegate per button.
			_btnAdjustSetting.onClick.Clear();
			_btnAdjustSetting.onClick.Add(new EventDelegate(delegate() { OnClickAdjustSetting(); }));

			_informationButton.onClick.Clear();
			_informationButton.onClick.Add(new EventDelegate(delegate() { OnClickInformation(); }));

			_smallResourceButton.onClick.Clear();
			_smallResourceButton.onClick.Add(new EventDelegate(delegate() { OnClickSmallResourceButton(); }));
		}

		/// <summary>
		/// Plays the sound, then reads the saved small-resource setting before opening the
		/// selection dialog, so the change callback can tell whether the user actually changed it.
		/// </summary>
		private void OnClickSmallResourceButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		  	int beforeSetting = PlayerPrefsCache.Instance.GetValue(PlayerPrefsWrapper.SMALL_RESOURCE_STATUS);
			
			Action onChange = () =>
			{
		  		int afterSetting = PlayerPrefsCache.Instance.GetValue(PlayerPrefsWrapper.SMALL_RESOURCE_STATUS);

		  		// Resets the software only when the value differs. For example, a value of 0
		  		// before and 1 after triggers a reset, and 0 before and 0 after does nothing.
		  		if (beforeSetting != afterSetting)
		  		{
		  			SoftwareReset.exec(null);
		  		}
			};

			// Cancelling the dialog leaves the setting and the running game untouched.
			Action onClickCancel = () => { }; // 何もしない

			SmallResourceSelectDialog.Create(onChange, onClickCancel);
		}

		private void OnClickInformation()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// The information web view opens in the completion callback whatever result code the
			// time-slip check returns.
			var task = new CheckTimeSlipRotationPeriodTask();

			StartCoroutine(NetworkManager.Connect(task,
				(resultCode) => { UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.INFO); }));
		}

		/// <summary>
		/// Shows the signed-in or signed-out caption depending on SocialServiceUtility's login
		/// state; does nothing if no label is assigned.
		/// </summary>
		private void UpdateSignInOutText()
		{
			if (_btnSignInOutLabel == null)
			{
				return;
			}

			SystemText text = Data.SystemText;

			if (SocialServiceUtility.Instance.IsLoggedIn)
			{
				_btnSignInOutLabel.text = text.Get("OtherTop_0036");
			}
			else
			{
				_btnSignInOutLabel.text = text.Get("OtherTop_0035");
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}


		// --------------------------------------------
		// 各ボタンの処理
		// --------------------------------------------
		public void OnBtnProfile()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Profile);
		}

		public void OnBtnFriend()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Friend);
		}

		public void OnBtnRanking()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Ranking);
		}

		public void OnBtnSetting()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			Dialog.Setting.SettingBase.CreateDialog(Dialog.Setting.SettingBase.Type.NORMAL);
		}

		public void OnBtnReplay()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			var task = new ReplayInfoTask();
			task.SetParameter();
			// The replay dialog is created in the callback without looking at the result code.
			StartCoroutine(NetworkManager.Connect(task, (NetworkTask.ResultCode r) => { ReplayDialog.Create(); }));
		}

		public void OnBtnHelp()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().WebViewHelper.OpenWebView(WebViewHelper.WebViewType.HELP);
		}

		public void OnBtnGameGuide()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().WebViewHelper.CreateOpenURLWindow(WebViewHelper.UrlType.GAME_GUIDE);
		}

		public void OnBtnUserTicketCount()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Builds a medium close-only dialog shell; the ticket-count prefab instance is given
			// the dialog through Init before it is set as the dialog body.
			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0062"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			var userTicketCountDialog =
				Instantiate(_dialogUserTicketCountPrefab).GetComponent<UserTicketCountDialog>();
			userTicketCountDialog.Init(dialog);
			dialog.SetObj(userTicketCountDialog.gameObject);
		}

		public void OnBtnItemHistory()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			var task = new ItemAcquireHistoryInfoTask();
			task.SetParameter();
			// On success, control passes to _DisplayItemHistory, which reads the histories this
			// task has loaded; failures go to BaseTask's shared handlers.
			StartCoroutine(NetworkManager.Connect(task, _DisplayItemHistory, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode));
		}

		public void OnBtnAchievement()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Achievements are shown only through the video-hosting check callback, and the
			// sign-in caption is refreshed whatever the success flag is.
			VideoHostingUtil.CheckVideoHostingAndShowAchievement(() =>
			{
				// アップデートしていたらそれで暗黙的に処理される
				// それ以外の場合はサイレントサインイン
				AchievementImpl.instance.ShowAchievements((success) => { this.UpdateSignInOutText(); });
			});
		}

		public void OnBtnData()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// While a recording or publish is in progress, the privacy dialog is shown instead of
			// the data-transfer flow.
			if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() ||
			    SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising())
			{
				VideoHostingUtil.CreateDialogPrivacyAccount();
			}
			else
			{
				CreateDataLinkDialog();
			}
		}

		/// <summary>
		/// Static, so other screens can open it without an instance. The blue button opens account
		/// transfer with the OTHER display type, and the cancel button gets no delegate.
		/// </summary>
		public static void CreateDataLinkDialog()
		{
			SystemText text = Data.SystemText;

			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

			var decid_delegate = new EventDelegate(() =>
			{
				UIManager.GetInstance().AccountTransferHelper.CreateAccountTransferDialog(
					AccountBase.DisplayType.OTHER,
					AccountBase.TransitionOriginalScreen.OTHER
				);
			});

			dialog.SetButtonDelegate(decid_delegate, null, null, null);
			dialog.SetTitleLabel(text.Get("Account_0001"));
			dialog.SetButtonText(text.Get("Account_0089"), null, null);

			string message = text.Get("Account_0098");

			dialog.SetText(message);
			dialog.SetSize(DialogBase.Size.M);
		}

		public void OnBtnAccountConnect()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Same recording and publishing check as OnBtnData, leading to the account-link flow
			// instead.
			if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() ||
			    SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising())
			{
				VideoHostingUtil.CreateDialogPrivacyAccount();
			}
			else
			{
				CreateDialogAccountLink();
			}
		}

		/// <summary>
		/// close_callback is handed to the account-transfer dialog opened by the blue button, not
		/// to this confirmation dialog.
		/// </summary>
		public static void CreateDialogAccountLink(System.Action close_callback = null)
		{
			SystemText text = Data.SystemText;

			var dialog = UIManager.GetInstance().CreateDialogClose(false);

			var decide_delegate = new EventDelegate(() =>
			{
				UIManager.GetInstance().AccountTransferHelper.CreateAccountTransferDialog(
					AccountBase.DisplayType.ACCOUNT_LINK,
					AccountBase.TransitionOriginalScreen.OTHER,
					close_callback
				);
			});

			dialog.SetTitleLabel(text.Get("Account_0087"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(text.Get("Account_0084"), null, null);
			dialog.SetButtonDelegate(decide_delegate, null, null, null);

			string message = text.Get("Account_0083");

			dialog.SetText(message);
			dialog.SetSize(DialogBase.Size.M);
		}

		public void OnBtnContactSupport()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("Con_Management_001_Title"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			// The contact menu instance receives the dialog reference before it becomes the dialog
			// body.
			var obj = Instantiate(_dialogContactMenu);
			obj.GetComponent<Wizard.UI.Dialog.DialogContactMenu>().SetDialog(dialog);
			dialog.SetObj(obj);
		}

		public void OnBtnNotification()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("OtherTop_0014"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			var obj = Instantiate(_dialogNotificationMenu);
			dialog.SetObj(obj);
		}

		public void OnBtnSwitchLanguage()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// The callback resets the software in every case; the language-change flag is saved as
			// the string TRUE only when the language actually changed.
			SwitchLanguage.Create(false, false, delegate(bool isChangeLanguage)
			{
				if (isChangeLanguage)
				{
					Cute.Toolbox.SavedataManager.SetString(Cute.SavedataManager.LANGUAGE_CHANGE, "TRUE");
				}

				SoftwareReset.exec(null);
			});
		}

		public void OnBtnReturnTitle()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			SystemText text = Data.SystemText;

			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(text.Get("OtherTop_0026"));
			dialog.SetText(text.Get("OtherTop_0027"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(text.Get("OtherTop_0028"), null, null);
			// Only the blue confirm button resets to the title; cancel just closes the dialog.
			dialog.onPushButton1 = () => { SoftwareReset.exec(null); };
		}


		public void OnBtnVideoHosting()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			ActivateVideoHosting();
		}

		private void ActivateVideoHosting()
		{
			// Opens the settings dialog when the manager reports support, otherwise a
			// not-supported dialog.
			if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsVideoHostingSupported())
			{
				VideoHostingUtil.CreateVideoHostingSetting();
			}
			else
			{
				VideoHostingUtil.CreateDialogNotSupported();
			}
		}

		public void OnBtnPortalSite()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.ShowDialogUrl(Data.SystemText.Get("OtherTop_0030"), Data.SystemText.Get("URL_0002"));
		}

		public void OnBtnOffcialSite()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			SystemText text = Data.SystemText;
			// The lookup key is built by appending a suffix to the base URL key before the text is
			// fetched.
			var url = "URL_0014";
			url += "_steam";
			UIManager.ShowDialogUrl(text.Get("OtherTop_0031"), text.Get(url));
		}

		public void OnBtnCodeInput()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Opens the code dialog and keeps it and its UIInput in fields so the change and
			// submit handlers can reach them.
			_dialogCodeInput = InputDialog.Create(MyPageOtherButtons.CODE_NUMBER_MAX,
				MyPageOtherButtons.CODE_NUMBER_MAX, UIInput.KeyboardType.Default);
			
			_dialogCodeInput.InputAreaObjs.labels[2].text = Data.SystemText.Get("OtherCode_0009");
			_dialogCodeInput.InputAreaObjs.labels[3].text = "";

			_dialogCodeInput.SetTitleLabel(Data.SystemText.Get("OtherCode_0005"));
			_dialogCodeInput.onPushButton1 = ReturnCodeInput;

			// The first button starts disabled because the input is empty.
			_dialogCodeInput.SetButtonDisable(true, false, false, false);

			_codeInput = _dialogCodeInput.GetComponentInChildren<UIInput>();
			_codeInput.onChange.Add(new EventDelegate(OnChangeCodeInput));
		}

		private void OnChangeCodeInput()
		{
			// Keeps the submit button disabled below CODE_NUMBER_MAX characters. For example, 15
			// characters stays disabled, while 16 enables it.
			_dialogCodeInput.SetButtonDisable((_codeInput.value.Length < CODE_NUMBER_MAX), false, false, false);
		}

		private void ReturnCodeInput()
		{
			// The code sent is read from the first label of the input area, not from
			// _codeInput.value.
			var inputText = _dialogCodeInput.InputAreaObjs.labels[0].text;

			var task = new MyPageCodeInputTask();
			task.SetParameter(inputText);
			// The lambda captures task so the result dialog can read IsComplete from the same
			// request.
			StartCoroutine(NetworkManager.Connect(task, errorCode => { OnSuccessCodeInput(errorCode, task); }));
		}

		/// <summary>
		/// IsComplete selects which message is shown. Pressing OK reloads the mail top data and
		/// then switches to the Mail view.
		/// </summary>
		private void OnSuccessCodeInput(NetworkTask.ResultCode errorcode, MyPageCodeInputTask inputTask)
		{
			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("OtherCode_0011"));

			if (inputTask.IsComplete)
			{
				dialog.SetText(Data.SystemText.Get("OtherCode_0012"));
			}
			else
			{
				dialog.SetText(Data.SystemText.Get("OtherCode_0010"));
			}

			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.onPushButton1 = () =>
			{
				MailTopTask task = GameMgr.GetIns().GetMailTopTask();
				task.SetParameter(false);
				StartCoroutine(NetworkManager.Connect(task,
					result => { UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mail); }));
			};
		}

		// ゲームを終了する
		public void OnBtnShutdown()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// Application.Quit has no effect when running inside the Unity editor.
			UnityEngine.Application.Quit();
			return;
		}

		public void OnBtnSignInOut()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			SystemText text = Data.SystemText;

			// Exceptions raised while starting sign-in or sign-out are logged to the trace log
			// instead of propagating.
			try
			{
				if (SocialServiceUtility.Instance.IsLoggedIn)
				{
					// After sign-out, the caption switches to the signed-out text and the saved
					// achievement sign-in flag is cleared.
					SocialServiceUtility.Instance.SignOut(() =>
					{
						_btnSignInOutLabel.text = text.Get("OtherTop_0035");
						PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SOCIAL_ACHIEVEMENT_SIGNIN, false);
					});
				}
				else
				{
					StartCoroutine(SocialServiceUtility.Instance.SignIn((success) =>
					{
						// A failed sign-in leaves both the caption and the saved flag as they
						// were.
						if (success)
						{
							_btnSignInOutLabel.text = text.Get("OtherTop_0036");
							PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SOCIAL_ACHIEVEMENT_SIGNIN, true);
						}
					}));
				}
			}
			catch (System.Exception e)
			{
				LocalLog.AccumulateTraceLog("サインイン・アウト処理失敗：" + e);
			}
		}

		private void _DisplayItemHistory(NetworkTask.ResultCode result)
		{
			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("Mail_0050"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			
			// Closes the in-scene loading indicator before the history list is built.
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			var obj = Instantiate(_dialogRewardScroll);
			dialog.SetObj(obj);
			var rewardScrollWrap = obj.GetComponent<DialogRewardScroll>();
			// AddMissingComponent reuses a ResourceHandler already on this object or adds one; the
			// scroll view loads its resources through it.
			var resourceHandler = gameObject.AddMissingComponent<ResourceHandler>();
			rewardScrollWrap.Handler = resourceHandler;
			rewardScrollWrap.CurrentList = Data.ItemAcquireHistoryInfo.Histories;
			rewardScrollWrap.resetScrollWrap();

			// Closing the dialog unloads everything the handler loaded and removes it, so the next
			// open starts with a fresh handler.
			dialog.OnClose = () =>
			{
				resourceHandler.UnloadAll();
				Destroy(resourceHandler);
			};
		}

		private void OnClickAdjustSetting()
		{
			// The new value is sent to the server, and the local user config is updated only in
			// the success callback so it follows the server state.
			var dialog = AdjustSendSettingDialog.Create(_adjustSettingDialogPrefab);
			dialog.OnChange = (enable) =>
			{
				//サーバー通信
				var task = new AdjustSettingUpdateTask();
				task.SetParameter(enable);
				StartCoroutine(NetworkManager.Connect(task, (_) =>
				{
					//成功時にデータを更新
					Data.Load.data._userConfig.SetArrowAdjustSend(enable);
				}));
			};
		}
	}
}

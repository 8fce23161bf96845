/*
 * Runs the home tab of the my page. It wires each menu button to a handler that plays a sound and
 * then opens mail, missions, guild, battle pass or the background dialog. It shows badge counts
 * for unread gifts and unclaimed mission rewards, capped at "99+". It switches between the default
 * home deck view and a custom background mode. SetHomeStatic must run before Show,
 * OnMyPageInfoReceive or the banner methods, because it creates the banners and initializes the
 * home deck. After page info arrives, banners and badges refresh, then announcements are checked
 * and then the home dialog.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using static Wizard.Data;

public class MyPageItemHome : MyPageItem
{
	private enum Notification
	{
		Info = 0,
		Max = 1
	}

	private const string TEXTURE_ROOM_CAMPAIGN = "campaign_banner_mypage";

	[SerializeField]
	private GameObject _bannerPrefab;

	[SerializeField]
	private GameObject _subBannerPrefab;

	private GameObject _bannerObject;

	private GameObject _subBannerObject;

	private MyPageBanner _banner;

	private MyPageSubBanner _subBanner;

	[SerializeField]
	private UIButton _giftButton;

	[SerializeField]
	private GameObject _giftNumberRoot;

	[SerializeField]
	private UILabel _giftNumber;

	/// <summary>
	/// Local copy of the server's unread mail count, so OnReadGift can lower the badge without a
	/// new request.
	/// </summary>
	private int _giftCount;

	[SerializeField]
	private UIButton _missionButton;

	[SerializeField]
	private UILabel _missionNumberLabel;

	[SerializeField]
	private UIButton _guildButton;

	[SerializeField]
	private UILabel _guildNotificationLabel;

	[SerializeField]
	private GameObject _cardDetailObj;

	[SerializeField]
	private GameObject _contentsRoot;

	[SerializeField]
	private UIButton _battlePassButton;

	[SerializeField]
	private GameObject _homeDialogPrefab;

	[SerializeField]
	private GameObject[] _customMyPageHideList;

	[SerializeField]
	private GameObject[] _customMyPageOnlyList;

	[SerializeField]
	private UIButton _bgCustomButton;

	[SerializeField]
	private UIButton _hideUIButton;

	[SerializeField]
	private GameObject[] _hideUIList;

	[SerializeField]
	private UIButton _restoreUIButton;

	public static readonly Vector3 TUTORIAL_OFFSET_FOOTER = new Vector3(0f, 19f, 0f);

	private MyPageHomeStatic _homeStatic;

	private const int GIFT_MAX_COUNT = 99;

	public const int MISSION_MAX_COUNT = 99;

	private bool _isFinishInitialize;

	/// <summary>
	/// Bit set of pending notices: CheckNotify sets bit 0, and ShowNextNotification clears the
	/// lowest set bit on each pass.
	/// </summary>
	private int _notificationMask;

	public GameObject ContentsRoot => _contentsRoot;

	/// <summary>
	/// Read fresh from data on every access, so any background type other than DefaultBG counts as
	/// custom as soon as the data changes.
	/// </summary>
	public bool IsCustomMyPage => Data.MyPage.data.BGInfo.BGType != MyPageDetail.BGType.DefaultBG;

	/// <summary>
	/// Calling this again would add a second pair of banner children under _contentsRoot, because
	/// CreateBanner always instantiates.
	/// </summary>
	public void SetHomeStatic(MyPageHomeStatic homeDeck)
	{
		_homeStatic = homeDeck;
		CreateBanner();
	}

	public override void Initialize(MyPageMenu parent)
	{
		base.Initialize(parent);
		_giftButton.onClick.Add(new EventDelegate(delegate
		{
			OnPushGiftButton();
		}));
		_missionButton.onClick.Add(new EventDelegate(delegate
		{
			OnPushMissionButton();
		}));
		_guildButton.onClick.Add(new EventDelegate(delegate
		{
			OnPushGuildButton();
		}));
		_battlePassButton.onClick.Add(new EventDelegate(delegate
		{
			OnPushBattlePassButton();
		}));
		_bgCustomButton.onClick.Add(new EventDelegate(delegate
		{
			OnPushBGCustomButton();
		}));
		_hideUIButton.onClick.Add(new EventDelegate(delegate
		{
			OnPushHideUIButton();
		}));
		_restoreUIButton.onClick.Add(new EventDelegate(delegate
		{
			OnPushRestoreUIButton();
		}));
		// Stays hidden until UpdateGuildNotification runs on page info receipt.
		_guildNotificationLabel.gameObject.SetActive(value: false);
	}

	public override void OnMyPageInfoReceive()
	{
		base.OnMyPageInfoReceive();
		_bannerObject.GetComponent<MyPageBanner>().CreateMyPageBanner();
		_subBanner.CreateMyPageBanner();
		UpdateGuildNotification();
		UpdateMissionNumber();
		// Stored before display so later OnReadGift calls count down from the server value.
		_giftCount = Data.MyPage.data.unread_mail_count;
		SetUnreadGiftCount(_giftCount);
		// Runs on the UIManager instance rather than on this component. CheckNotify returns
		// without calling its callback when the contents are hidden or the tutorial step is not
		// 100, so CheckHomeDialog is skipped in those cases.
		UIManager.GetInstance().StartCoroutine(WaitForTreasureBoxCpRewardDialogClosed(delegate
		{
			CheckNotify(delegate
			{
				CheckHomeDialog();
			});
		}));
		UpdateMaintenance();
	}

	/// <summary>
	/// Polls once per frame until the parent reports that the treasure box reward dialog has
	/// closed.
	/// </summary>
	private IEnumerator WaitForTreasureBoxCpRewardDialogClosed(Action onFinish)
	{
		while (!Parent._treasureBoxCpRewardDialogClosed)
		{
			yield return null;
		}
		onFinish.Call();
	}

	public override void Show(bool skipCardAnimation = false)
	{
		base.Show(skipCardAnimation);
		_contentsRoot.SetActive(value: true);
		if (!IsCustomMyPage)
		{
			_homeStatic.Show();
		}
		_hideUIButton.gameObject.SetActive(IsCustomMyPage);
		_restoreUIButton.gameObject.SetActive(value: false);
		// Both banners stay hidden while the first guide runs.
		_bannerObject.SetActive(!Parent.IsFirstGuid);
		_subBannerObject.SetActive(!Parent.IsFirstGuid);
		// Shown only if at least one background has been acquired.
		_bgCustomButton.gameObject.SetActive(Data.Load.data.AcquiredMyPageBGList.Count > 0);
		UpdateMaintenance();
		CheckShopTutorial();
		OnUpdateCustomMyPageEnable(isHomeActive: true);
	}

	/// <summary>
	/// In custom mode, hides _customMyPageHideList and shows _customMyPageOnlyList; the default
	/// mode does the reverse. The background effect is turned back on unless the home tab is active
	/// and custom. Null entries in either list are skipped.
	/// </summary>
	public void OnUpdateCustomMyPageEnable(bool isHomeActive)
	{
		_hideUIButton.gameObject.SetActive(IsCustomMyPage);
		if (isHomeActive && IsCustomMyPage)
		{
			_banner.Show();
			_subBanner.Show();
		}
		else
		{
			CommonBackGround.Instance.EffectVisible = true;
		}
		foreach (GameObject hideObject in _customMyPageHideList)
		{
			if (hideObject != null)
			{
				hideObject.SetActive(!IsCustomMyPage);
			}
		}
		foreach (GameObject onlyObject in _customMyPageOnlyList)
		{
			if (onlyObject != null)
			{
				onlyObject.SetActive(IsCustomMyPage);
			}
		}
		// The home deck is toggled only after its cards have loaded; before that its state is left
		// as is.
		if (_homeStatic != null && _homeStatic.CardLoadFinish)
		{
			_homeStatic.SetActive(!IsCustomMyPage && isHomeActive);
		}
		if (Parent.CustomBGControl != null)
		{
			Parent.CustomBGControl.SetEnable(IsCustomMyPage && isHomeActive);
			if (IsCustomMyPage && isHomeActive)
			{
				Parent.CustomBGControl.Show(delegate
				{
					// IsCustomMyPage is read again when the show finishes, so the effect stays
					// visible if the background switched to default in the meantime.
					if (isHomeActive && IsCustomMyPage)
					{
						CommonBackGround.Instance.EffectVisible = false;
					}
				});
			}
		}
	}

	/// <summary>
	/// Runs only at tutorial step 41. It greys every menu button and shows an OK-only dialog;
	/// closing the dialog points the guide at footer button index 5.
	/// </summary>
	private void CheckShopTutorial()
	{
		if (Data.Load.data._userTutorial.TutorialStep != 41)
		{
			return;
		}
		DialogBase dialogBase = MyPageMenu.CreateDialogForTutorial();
		dialogBase.SetText(Data.SystemText.Get("Tutorial_0012"));
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		Parent.SetGuideToOkOnlyDialog(dialogBase);
		UIManager.SetObjectToGrey(_giftButton.gameObject, grey: true);
		UIManager.SetObjectToGrey(_missionButton.gameObject, grey: true);
		UIManager.SetObjectToGrey(_guildButton.gameObject, grey: true);
		UIManager.SetObjectToGrey(_battlePassButton.gameObject, grey: true);
		UIManager.SetObjectToGrey(_bgCustomButton.gameObject, grey: true);
		_homeStatic.SetTutorialMode();
		dialogBase.OnClose = delegate
		{
			Footer footer = UIManager.GetInstance()._Footer;
			Parent.SetGuideEffect(footer._underButtons[5].transform, TUTORIAL_OFFSET_FOOTER, 180f);
		};
	}

	public override void Hide()
	{
		base.Hide();
		_homeStatic.Hide();
		// Keeps this object active and hides only _contentsRoot. CheckNotify tests
		// _contentsRoot.activeSelf, and Update only runs on an active object.
		base.gameObject.SetActive(value: true);
		_contentsRoot.SetActive(value: false);
	}

	private void UpdateMaintenance()
	{
		// Skipped during the first guide, so the grey states set by the tutorial methods are left
		// unchanged.
		if (Parent.IsFirstGuid)
		{
			return;
		}
		bool grey = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.GIFT_MAINTENANCE);
		bool grey2 = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.MISSION_MAINTENANCE);
		bool grey3 = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.GUILD_MAINTENANCE);
		UIManager.SetObjectToGrey(_giftButton.gameObject, grey);
		UIManager.SetObjectToGrey(_missionButton.gameObject, grey2);
		UIManager.SetObjectToGrey(_guildButton.gameObject, grey3);
		// Battle pass is greyed both under maintenance and outside its period.
		if (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.BATTLE_PASS) || !Data.IsBattlePassPeriod)
		{
			UIManager.SetObjectToGrey(_battlePassButton.gameObject, grey: true);
		}
		else
		{
			UIManager.SetObjectToGrey(_battlePassButton.gameObject, grey: false);
		}
	}

	public void OnReadGift()
	{
		_giftCount--;
		SetUnreadGiftCount(_giftCount);
	}

	/// <summary>
	/// Runs only when the contents are visible and the tutorial step is 100. An announcement newer
	/// than the stored AnnounceTime is recorded, sets bit 0 and starts the notice loop; otherwise
	/// onFinish runs at once.
	/// </summary>
	private void CheckNotify(Action onFinish)
	{
		if (!_contentsRoot.activeSelf)
		{
			return;
		}
		if (Data.Load.data._userTutorial.TutorialStep != 100)
		{
			return;
		}
		DateTime last_announce_time = Data.MyPage.data.last_announce_time;
		if (last_announce_time > GameMgr.GetIns().AnnounceTime)
		{
			GameMgr.GetIns().AnnounceTime = last_announce_time;
			_notificationMask |= 1;
			StartCoroutine(ShowNextNotification(onFinish));
		}
		else
		{
			onFinish.Call();
		}
	}

	private void CheckHomeDialog()
	{
		MyPageHomeDialogData myPageHomeDialogData = Data.MyPage.data.MyPageHomeDialogData;
		if (myPageHomeDialogData.IsEnable)
		{
			MyPageHomeDialog.Create(_homeDialogPrefab, myPageHomeDialogData);
		}
	}

	/// <summary>
	/// Waits until no fade or dialog is active. An empty mask ends without calling onFinish. With
	/// mask 0b101 the scan stops at i = 0 and the XOR leaves 0b100. The loop continues through a
	/// dialog's OnClose while bits remain and a dialog is set; otherwise onFinish is called.
	/// </summary>
	private IEnumerator ShowNextNotification(Action onFinish)
	{
		while (UIManager.GetInstance().isFading() || UIManager.GetInstance().isOpenDialog())
		{
			yield return null;
		}
		if (_notificationMask == 0)
		{
			yield break;
		}
		int i = 0;
		while ((_notificationMask & (1 << i)) == 0)
		{
			i++;
		}
		_notificationMask ^= 1 << i;
		DialogBase dialogBase = null;
		if (_notificationMask != 0 && dialogBase != null)
		{
			dialogBase.OnClose = delegate
			{
				StartCoroutine(ShowNextNotification(onFinish));
			};
		}
		else
		{
			onFinish.Call();
		}
	}

	public void OnMyPageFadeOpen(bool isHomeActive)
	{
		OnUpdateCustomMyPageEnable(isHomeActive);
		_restoreUIButton.gameObject.SetActive(value: false);
	}

	private void Update()
	{
		// One-shot: once the home deck cards load, the gift button's parent is switched off and
		// on, which fires OnDisable/OnEnable on its active children, and is then restored to its
		// previous active state.
		if (!_isFinishInitialize && _homeStatic.CardLoadFinish)
		{
			_isFinishInitialize = true;
			GameObject giftButtonParent = _giftButton.gameObject.transform.parent.gameObject;
			bool activeSelf = giftButtonParent.activeSelf;
			giftButtonParent.SetActive(value: false);
			giftButtonParent.SetActive(value: true);
			giftButtonParent.SetActive(activeSelf);
		}
	}

	private void OnPushGiftButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		MailTopTask mailTopTask = GameMgr.GetIns().GetMailTopTask();
		// The flag is true whenever the tutorial is not at step 100. OnRequestGift opens the Mail
		// scene whatever the result code.
		mailTopTask.SetParameter(Data.Load.data._userTutorial.TutorialStep != 100);
		StartCoroutine(Cute.Toolbox.NetworkManager.Connect(mailTopTask, OnRequestGift));
	}

	private void OnRequestGift(NetworkTask.ResultCode error)
	{
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mail);
	}

	private void OnPushMissionButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		MissionInfoTask missionInfoTask = GameMgr.GetIns().GetMissionInfoTask();
		missionInfoTask.SetParameter();
		StartCoroutine(Cute.Toolbox.NetworkManager.Connect(missionInfoTask, OpenMission));
	}

	private void OpenMission(NetworkTask.ResultCode error)
	{
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Mission);
	}

	/// <summary>
	/// The badge is hidden at zero. For example, 120 unclaimed rewards display as "99+" and 7 as
	/// "7".
	/// </summary>
	public void UpdateMissionNumber()
	{
		if (!(_missionNumberLabel.gameObject == null))
		{
			int unreceived_mission_reward_count = Data.MyPage.data.unreceived_mission_reward_count;
			_missionNumberLabel.gameObject.SetActive(unreceived_mission_reward_count > 0);
			_missionNumberLabel.text = unreceived_mission_reward_count.ToString();
			if (unreceived_mission_reward_count > MISSION_MAX_COUNT)
			{
				_missionNumberLabel.text = MISSION_MAX_COUNT + "+";
				return;
			}
			_missionNumberLabel.text = unreceived_mission_reward_count.ToString();
		}
	}

	private void OnPushBattlePassButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.BattlePass);
	}

	private void OnPushBGCustomButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		MyPageBGCustomDialog.Create(OnDecideMyPageBG);
	}

	private void OnPushHideUIButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		ToggleUIVisible(visible: false);
	}

	private void OnPushRestoreUIButton()
	{
		ToggleUIVisible(visible: true);
	}

	/// <summary>
	/// Shows or hides the listed objects, the top bar and the footer menu together. The restore
	/// button is visible only while the UI is hidden, so it is the way back.
	/// </summary>
	private void ToggleUIVisible(bool visible)
	{
		foreach (GameObject hideObject in _hideUIList)
		{
			if (hideObject != null)
			{
				hideObject.SetActive(visible);
			}
		}
		Parent.TopBar.gameObject.SetActive(visible);
		UIManager.GetInstance()._Footer.ShowFooterMenu(visible);
		_restoreUIButton.gameObject.SetActive(!visible);
	}

	public void OnDecideMyPageBG(MyPageDetail.BGType bgType, string selectId, List<string> randomIdList)
	{
		if (bgType == MyPageDetail.BGType.RandomBG)
		{
			selectId = DecideRandomBG(randomIdList);
		}
		Parent.ChangeMyPageBG(bgType, selectId);
	}

	/// <summary>
	/// Next's upper bound is exclusive, so each index from 0 to Count-1 can be picked. An empty
	/// list gives Next(0,0) = 0, and indexing it throws ArgumentOutOfRangeException.
	/// </summary>
	public static string DecideRandomBG(List<string> randomIdList)
	{
		System.Random random = new System.Random();
		return randomIdList[random.Next(0, randomIdList.Count)];
	}

	public void ShowBanner()
	{
		// Banners appear only once the tutorial has reached step 100.
		if (Data.Load.data._userTutorial.TutorialStep == 100)
		{
			_banner.Show();
			_subBanner.Show();
		}
	}

	public void HideBanner()
	{
		_banner.Hide();
		_subBanner.Hide();
	}

	/// <summary>
	/// Instantiates both banner prefabs under _contentsRoot and initializes the home deck between
	/// them. First-tips mode starts off; SetFirstTips turns it on.
	/// </summary>
	private void CreateBanner()
	{
		_bannerObject = NGUITools.AddChild(_contentsRoot, _bannerPrefab);
		_banner = _bannerObject.GetComponent<MyPageBanner>();
		_homeStatic.Initialize();
		_subBannerObject = NGUITools.AddChild(_contentsRoot, _subBannerPrefab);
		_subBanner = _subBannerObject.GetComponent<MyPageSubBanner>();
		_banner._isFirstTips = false;
		_subBanner._isFirstTips = false;
	}

	private void OnPushGuildButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Guild);
	}

	private void UpdateGuildNotification()
	{
		_guildNotificationLabel.gameObject?.SetActive(IsGuildNotification());
	}

	/// <summary>
	/// Without a guild, the badge follows the invitation flag. With a guild, it shows if the guild
	/// differs from the locally stored joining id, if a chat message id is newer than the last one
	/// read (for example 42 against 40), or if a join request is pending.
	/// </summary>
	private bool IsGuildNotification()
	{
		GuildNotification guildNotification = Data.MyPageNotifications.data.GuildNotification;
		if (!guildNotification.GuildId.HasValue)
		{
			return guildNotification.IsInvited;
		}
		if (guildNotification.GuildId != PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.JOINING_GUILD_ID))
		{
			return true;
		}
		if (guildNotification.GuildRoomMessageId.HasValue && guildNotification.GuildRoomMessageId > PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.READ_LATEST_GUILD_CHAT_MESSAGE_ID))
		{
			return true;
		}
		if (guildNotification.IsJoinRequest)
		{
			return true;
		}
		return false;
	}

	public void SetFirstTips()
	{
		_banner._isFirstTips = true;
		_banner.SetActive(false);
		_subBanner._isFirstTips = true;
		_subBanner.SetActive(false);
		_homeStatic.SetTutorialMode();
	}

	public void SetGuideEffectToGiftButton()
	{
		Parent.SetGuideEffect(_giftButton.transform, new Vector3(-14f, 0f, 0f), -90f);
	}

	public void SetGiftReceiveTutorialMode()
	{
		UIManager.SetObjectToGrey(_missionButton.gameObject, grey: true);
		UIManager.SetObjectToGrey(_guildButton.gameObject, grey: true);
		UIManager.SetObjectToGrey(_battlePassButton.gameObject, grey: true);
		UIManager.SetObjectToGrey(_bgCustomButton.gameObject, grey: true);
	}

	public void FinishFirstTips()
	{
		UIManager.SetObjectToGrey(_giftButton.gameObject, grey: false);
		UIManager.SetObjectToGrey(_missionButton.gameObject, grey: false);
		UIManager.SetObjectToGrey(_guildButton.gameObject, grey: false);
		UIManager.SetObjectToGrey(_battlePassButton.gameObject, grey: false);
		UIManager.SetObjectToGrey(_bgCustomButton.gameObject, grey: false);
		_homeStatic.FinishFirstTips();
	}

	/// <summary>
	/// Zero hides the badge; 150 displays as "99+".
	/// </summary>
	public void SetUnreadGiftCount(int count)
	{
		if (!(_giftNumberRoot.gameObject == null))
		{
			_giftNumberRoot.gameObject.SetActive(count > 0);
			if (count > GIFT_MAX_COUNT)
			{
				_giftNumber.text = GIFT_MAX_COUNT + "+";
			}
			else
			{
				_giftNumber.text = count.ToString();
			}
		}
	}

	public void HideAndRepositionSubBanner(string click)
	{
		_subBanner.HideAndRepositionBanner(click);
	}
}

/*
 * Builds the home-screen banner strip and decides what each banner does when tapped.
 * CreateMyPageBanner starts CreateBanner once on UIManager's coroutine runner; it waits for the
 * subclass's CreateBannerImage, which fills _bannerList and can call LoadBannerImage to download
 * the images. InitializeEventHandler gives each banner object its texture and a click handler
 * chosen from BannerInfo.Click. Most click values go to the static SceneChangeBySetting, which
 * opens dialogs, web views, network requests or scene changes. Visibility asked for before
 * creation ends is held in _isActive and applied afterwards, and OnDestroy releases downloaded
 * assets and stops creation that is still running.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Bingo;
using Wizard.Lottery;
using Wizard.UI.Dialog;
using NetworkTask = Cute.NetworkTask;
using static Cute.Toolbox;
// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; without using Cute the static using gives the manager)
// using NetworkManager = Cute.Toolbox.NetworkManager;  (an alias can't name Toolbox's field; without using Cute the static using gives the manager)

public abstract class MyPageBannerBase : MonoBehaviour
{
	/// <summary>
	/// バナーがクリックされた時のアクション
	/// </summary>
	/// <param name="click">クリックアクション</param>
	/// <param name="status">ステータス</param>
	public static void SceneChangeBySetting(string click, string status)
	{
		// Compares click against fixed keys in order, and the first match wins. A value that
		// matches no key and has no transition data does nothing. Most branches play the decide
		// sound here, but some helpers play their own, and data_link and account_link play none.
		if (click == "announce")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(status);
		}
		else if (click == "crystal")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			BuyCrystal.CreateBuyCrystal(false, status, false, null, null);
		}
		else if (click == "colosseum")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			OpenColosseumRound();
		}
		else if (click == "dialog_text")
		{
			OnClickDialogText(status);
		}
		else if (click == "lottery")
		{
			// status must be an integer string, or int.Parse throws before any sound plays.
			OnClickIncentiveCampaign(int.Parse(status));
		}
		else if (click == "beginner_mission")
		{
			OnClickBeginnerMission();
		}
		else if (click == "webview")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			string urlKey = status;
			UIManager.GetInstance().WebViewHelper.OpenWebviewWithPageId(urlKey);
		}
		else if (click == "webview_limited")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			string url = status;
			UIManager.GetInstance().WebViewHelper.OpenWebViewDirectly(url, true);
		}
		else if (click == "special_crystal")
		{
			OnClickLegendCrystal(status);
		}
		else if (click == "battle_pass_buy")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			BattlePassPurchaseDialog.Create();
		}
		else if (click == "browser")
		{
			OnClickOpenBrowser(status);
		}
		else if (click == "data_link")
		{
			MyPageOtherButtons.CreateDataLinkDialog();
		}
		else if (click == "account_link")
		{
			MyPageOtherButtons.CreateDialogAccountLink();
		}
		else if (click == "mypage_battle")
		{
			// With no MyPageMenu instance this branch does nothing at all, not even the sound.
			if (MyPageMenu.Instance != null)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				MyPageMenu.Instance.ChangeMenu((int)MyPageMenu.MENU.BATTLE, false);
			}
		}
		else if (click == "mypage_deck")
		{
			if (MyPageMenu.Instance != null)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				// The menu is switched to the deck tab before GoToCardDeck is called.
				MyPageMenu.Instance.ChangeMenu((int)MyPageMenu.MENU.DECK, false);
				MyPageMenu.Instance.GoToCardDeck();
			}
		}
		else if (click == "competition")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			OnClickCompetitionBanner();
		}
		else if (click == "bingo")
		{
			OnClickBingoEvent();
		}
		else if (click == "upgrade_treasure_box_cp_dialog")
		{
			OnClickTreasureBoxCpDialog();
		}
		else if (click == "red_ether")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RedEtherCampaignLobby);
		}
		else if (click == "ts_rotation_deck")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			DeckListUI.ChangeSceneToDeckList(Format.Rotation);
		}
		else if (click == "account_transition_with_two")
		{
			StartTransititonTask();
		}
		else if (click.StartsWith("speed_challenge"))
		{
			HandleSpeedChallenge(click, status);
		}
		else if (SceneTransition.TransitionData.HasTransitionData(click))
		{
			SceneTransition.TransitionData data = new SceneTransition.TransitionData(click);
			int stat;
			// status is optional here. For example, "12" sets Status to 12, while a non-numeric or
			// empty string leaves Status as the constructor set it.
			if (int.TryParse(status, out stat))
			{
				data.Status = stat;
			}
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			SceneTransition.ChangeScene(data);
		}
	}

	/// <summary>
	/// Only button 1 gets a handler, so the URL opens only from the first button.
	/// </summary>
	private static void OnClickOpenBrowser(string url)
	{
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
		SystemText txts = Data.SystemText;
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
		dialog.SetButtonText(txts.Get("Dia_Web_001_Button"), txts.Get("Common_0005"));
		dialog.SetText(txts.Get("Common_0208"), false);
		dialog.onPushButton1 = () => Application.OpenURL(url);
	}

	/// <summary>
	/// Banner image readyが終わってから
	/// </summary>
	/// <returns></returns>
	protected abstract IEnumerator CreateBannerImage();

	/// <summary> バナー生成が完了したか </summary>
	public bool IsCreateEnd { get { return _isCreateEnd; } }

	/// <summary>
	/// Instantiated by OnClickDialogInfo as the content of the image dialog.
	/// </summary>
	[SerializeField] BannerDialog _prefabDialogMypageBanner;
	/// <summary>
	/// Passed to DeckIntroduction.Create for the deck_intro_* click values.
	/// </summary>
	[SerializeField] GameObject _deckIntroductionPrefab;
	[SerializeField] protected GameObject _bannerImagePrefab;
	/// <summary> バナーのリスト </summary>
	protected List<BannerInfo> _bannerList;
	/// <summary>
	/// Paths whose asset group was loaded for the banners; OnDestroy releases them. Start resets it
	/// and LoadBannerImage replaces it.
	/// </summary>
	private List<string> _loadAssetList;
	/// <summary>
	/// Set true only after CreateBannerImage has completed; SetActive applies visibility only once
	/// this is true.
	/// </summary>
	private bool _isCreateEnd = false;

	// Scene変更の時にLobbyのBannerが表示されてしまう為
	// 表示・非表示の状態を保存しておく
	private bool _isActive = true;
	/// <summary>
	/// Keeps CreateMyPageBanner from starting a second creation coroutine on the same instance.
	/// </summary>
	private bool _isCreate = false;

	// 途中で消す可能性もあるので、生成処理を持っておこう
	private UnityEngine.Coroutine _createCoroutine = null;

	/// <summary>
	/// Applied to every banner UITexture in InitializeEventHandler.
	/// </summary>
	private const int BANNER_IMAGE_DEPTH = 5;

	/// <summary>
	/// One banner entry read from server JSON by Parse, plus the GameObject built for it.
	/// </summary>
	public class BannerInfo
	{
		public string ImageName;
		public string Click;
		public string Status;
		public List<string> ImagePaths;
		/// <summary>
		/// Kept at 5 seconds when the JSON has no change_time.
		/// </summary>
		public float _changeTime = 5.0f;
		public bool NeedBadge;

		public GameObject BannerGameObject { get; set; }

		/// <summary>
		/// Equality needs the exact same runtime type and compares ImageName, Click, Status,
		/// _changeTime and NeedBadge. ImagePaths and BannerGameObject are not compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;
			var info = obj as BannerInfo;
			if (ImageName == info.ImageName && Click == info.Click && Status == info.Status && _changeTime == info._changeTime && NeedBadge == info.NeedBadge)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			// XOR of the three string hashes. Objects that are equal share these strings, so they
			// get the same hash, as Equals requires.
			return ImageName.GetHashCode() ^ Click.GetHashCode() ^ Status.GetHashCode();
		}

		/// <summary>
		/// image_name, click and status are read without a key check; the other keys are checked
		/// with Keys.Contains first. ImagePaths is assigned only when image_paths is present,
		/// non-null and has at least one element.
		/// </summary>
		public void Parse(JsonData json)
		{
			ImageName = json["image_name"].ToString();
			Click = json["click"].ToString();
			Status = json["status"].ToString();
			if (json.Keys.Contains("image_paths") && json["image_paths"] != null && json["image_paths"].Count > 0)
			{
				ImagePaths = new List<string>();
				JsonData imagePathJson = (JsonData)json["image_paths"];
				for (int i = 0; i < imagePathJson.Count; i++)
				{
					ImagePaths.Add(imagePathJson[i].ToString());
				}
			}

			if (json.Keys.Contains("change_time"))
			{
				_changeTime = (float)json["change_time"].ToDouble();
			}
			if (json.Keys.Contains("has_reward"))
			{
				// Only the integer 1 turns the badge on; any other value sets it false.
				NeedBadge = json["has_reward"].ToInt() == 1;
			}
		}
	}

	/// <summary>
	/// バナー画像を生成を開始する
	/// </summary>
	public void CreateMyPageBanner()
	{
		if( !_isCreate )
		{
			// Runs on UIManager, not on this component, so the coroutine outlives the component,
			// and OnDestroy stops it through the stored handle.
			_createCoroutine = UIManager.GetInstance().StartCoroutine(CreateBanner());
			_isCreate = true;
		}
	}

	private IEnumerator CreateBanner()
	{
		yield return CreateBannerImage();
		// The handle is cleared on completion so OnDestroy won't try to stop a coroutine that has
		// already finished.
		_isCreateEnd = true;
		_createCoroutine = null;

		// With no banners, the stored visibility is not applied here.
		if(!IsEnableBanner) yield break;

		// バナーが作成終了した時にDestroyされた場合、
		// アクションだけは呼んでくれるが、bannerListがnullになってしまう為
		// count < 1にしておく
		if (_bannerList.Count > 0)
		{
			// Applies the visibility that callers asked for while the banners were still being
			// built.
			SetActive(_isActive);
		}
	}

	private void Start()
	{
		_loadAssetList = new List<string>();
	}

	public void Show()
	{
		if ( _isFirstTips )
		{
			return;
		}
		// Show and Hide do nothing while _isFirstTips is set; SetActive does not check that flag.
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		if ( _isFirstTips )
		{
			return;
		}
		gameObject.SetActive(false);
	}

	// 生成完了していない時に呼ばれた時には、SetActive用のbool変数をtrue/falseにしておく
	public void SetActive(bool inActive)
	{
		// Before creation ends this only records the request. For example, SetActive(false) during
		// loading stores false, and CreateBanner later applies it. After creation, an empty banner
		// list forces the object hidden whatever was asked.
		_isActive = inActive;

		if(_isCreateEnd) 
		{
			if(!IsEnableBanner)
			{
				gameObject.SetActive(false);
				_isActive = false;
				return;
			}

			gameObject.SetActive(inActive);
			_isActive = inActive;
		}
		else
		{
			_isActive = inActive;
		}
	}

	/// <summary>
	/// バナー画像をダウンロード
	/// </summary>
	/// <returns></returns>
	protected IEnumerator LoadBannerImage()
	{
		// _bannerList must already be filled by the subclass; with no entries nothing is
		// downloaded.
		if(!IsEnableBanner) yield break;

		_loadAssetList = new List<string>();

		var loadImagePath = new List<string>();
		for (int i = 0; i < _bannerList.Count; i++)
		{
			// One UiDownLoad path per banner, in list order. Duplicate image names give duplicate
			// paths.
			loadImagePath.Add(ResourcesManager.GetAssetTypePath(_bannerList[i].ImageName, Cute.ResourcesManager.AssetLoadPathType.UiDownLoad));
		}
		// バナーをダウンロード
		yield return UIManager.GetInstance().StartCoroutine(LoadBannerGroup(loadImagePath));
		// Paths are recorded only after the load completes. If the component was destroyed
		// meanwhile, LoadBannerGroup has already released them.
		_loadAssetList.AddRange(loadImagePath);
	}

	private IEnumerator LoadBannerGroup(List<string> paths)
	{
		yield return ResourcesManager.LoadAssetGroupAsync(paths);
		// 読み込み中にDestroyされていたらここで解放する
		if (this == null)
		{
			ResourcesManager.RemoveAssetGroup(paths);
		}
	}

	/// <summary>
	/// バナーがクリックされた時のアクションを作る 
	/// MyPageMenu, BattleMenu両方でこのメソッドを使っているので、
	/// 追加する場合には、コメント入れてください(分かりづらい)
	/// </summary>
	/// <param name="go">BannerのGameObject</param>
	protected void InitializeEventHandler(GameObject go, BannerInfo bannerInfo)
	{
		// go must carry a UITexture, and the image must already be loaded, as LoadBannerImage
		// does, because LoadObject is called synchronously here.
		var bannerTexture = go.GetComponent<UITexture>();

		bannerTexture.mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(bannerInfo.ImageName, Cute.ResourcesManager.AssetLoadPathType.UiDownLoad, true));

		bannerTexture.depth = BANNER_IMAGE_DEPTH;

		var txts = Data.SystemText;

		var click = bannerInfo.Click;

		// These four click values need instance members: the two serialized prefabs, or
		// StartCoroutine on this component. So they are handled here rather than in the static
		// SceneChangeBySetting.
		if (click == "dialog_info")
		{
			UIEventListener.Get(go).onClick = delegate (GameObject gameobject)
			{
				OnClickDialogInfo(bannerInfo);
			};
		}
		else if (click == "dialog")
		{
			UIEventListener.Get(go).onClick = delegate (GameObject gameobject)
			{
				OnClickDialog(bannerInfo);
			};
		}
		else if (click == "deck_intro_rotation")
		{
			UIEventListener.Get(go).onClick = delegate (GameObject gameobject)
			{
				OnClickDeckIntroduction(bannerInfo.Status, Format.Rotation);
			};
		}
		else if (click == "deck_intro_unlimited")
		{
			UIEventListener.Get(go).onClick = delegate (GameObject gameobject)
			{
				OnClickDeckIntroduction(bannerInfo.Status, Format.Unlimited);
			};
		}
		else
		{
			UIEventListener.Get(go).onClick = delegate (GameObject gameobject)
			{
				// bannerInfo is captured by reference, so Status is read when the banner is
				// tapped, not when the handler is set.
				SceneChangeBySetting(click, bannerInfo.Status);
			};
		}
	}

	/// <summary>
	/// kind is the full click string. Plain "speed_challenge" reuses the mypage_battle route,
	/// "_clear" shows an info dialog, and any other suffix shows a result dialog.
	/// </summary>
	private static void HandleSpeedChallenge(string kind, string status)
	{
		var txts = Data.SystemText;
		if (kind == "speed_challenge")
		{
			SceneChangeBySetting("mypage_battle", status);
		}
		else if (kind == "speed_challenge_clear")
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			var dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetTitleLabel(txts.Get("SpeedChallenge_0001"));
			dialog.SetSize(DialogBase.Size.M);
			GameObject prefab = UnityEngine.Object.Instantiate(Resources.Load("UI/layoutParts/Dialog/DialogSpeedChallenge")) as GameObject;
			dialog.SetObj(prefab);
			var comp = prefab.GetComponent<DialogSpeedChallenge>();
			var dialogText = txts.Get("SpeedChallenge_0003");
			if (Data.MyPage.data.SpeedChallengeInfo != null)
			{
				// The announce time is formatted into the text's placeholder; without
				// SpeedChallengeInfo the raw text is shown.
				var announceSet = ConvertTime.ToLocal(Data.MyPage.data.SpeedChallengeInfo.Announce, ConvertTime.FORMAT.TIME_DATE_LONG_SPECIAL);
				dialogText = string.Format(dialogText, announceSet);
			}
			comp.SetText(dialogText);
			comp.SetTexture("banner_000764");
		}
		else
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			var dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetTitleLabel(txts.Get("SpeedChallenge_0001"));
			dialog.SetSize(DialogBase.Size.M);
			GameObject prefab = UnityEngine.Object.Instantiate(Resources.Load("UI/layoutParts/Dialog/DialogSpeedChallengeResult")) as GameObject;
			dialog.SetObj(prefab);
			var comp = prefab.GetComponent<DialogSpeedChallengeResult>();
			// The lottery kind shows fixed rank text. Any other kind parses status as the rank, so
			// status "3" shows rank 3 and is also the format argument for Message.
			if (kind == "speed_challenge_lottery")
			{
				comp.SetRankText(txts.Get("Mission_0055"));
			}
			else
			{
				comp.SetRankWithNumber(int.Parse(status));
			}
			if (Data.MyPage.data.SpeedChallengeInfo != null)
			{
				if (Data.MyPage.data.SpeedChallengeInfo.Message != null)
				{
					if (kind == "speed_challenge_lottery")
					{
						comp.SetText(Data.MyPage.data.SpeedChallengeInfo.Message);
					}
					else
					{
						// Message is used as a format string with status as argument 0.
						var text = string.Format(Data.MyPage.data.SpeedChallengeInfo.Message, status);
						comp.SetText(text);
					}
				}
				if (Data.MyPage.data.SpeedChallengeInfo.ApplyUrl != null)
				{
					comp.SetUrl(Data.MyPage.data.SpeedChallengeInfo.ApplyUrl);
				}
			}
		}
	}

	private static void OpenColosseumRound()
	{
		var request = new ColosseumEntryInfoTask();
		// The entry info must be fetched first, because the callback routes on
		// Data.ArenaData.ColosseumData, which the request result is read from.
		UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(request, ColosseumEntryInfoConnectSuccess));
	}

	private static void ColosseumEntryInfoConnectSuccess(NetworkTask.ResultCode error)
	{
		// The result code is not checked. Under the two-pick rule, joining is enough; otherwise a
		// registered deck is also needed. Without an entry the player is sent to the competition
		// tab of the menu.
		bool isEntry = false;
		if (Data.ArenaData.ColosseumData.IsTwoPickRule)
		{
			isEntry = Data.ArenaData.ColosseumData.isJoin;
		}
		else
		{
			isEntry = (Data.ArenaData.ColosseumData.isJoin && Data.ArenaData.ColosseumData.IsDeckEntry);
		}

		if (isEntry)
		{
			ChangeScene(UIManager.ViewScene.Colosseum);
		}
		else
		{
			// This path calls MyPageMenu.Instance directly, so the menu must exist at this point.
			MyPageMenu.Instance.GoToColosseum(false);
			MyPageMenu.Instance.ChangeMenu((int)MyPageMenu.MENU.COMPETITION, true);
		}
	}

	private static void OnClickCompetitionBanner()
	{
		// The callback ignores the result and routes on Data.ArenaData.CompetitionData.
		UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(new CompetitionCheckPeriodTask(), (_) =>
		{
			GoToCompetition();
		}));
	}

	/// <summary>
	/// Go To Competition
	/// </summary>
	private static void GoToCompetition()
	{
		var competitionData = Data.ArenaData.CompetitionData;
		// With no competition data, the tap does nothing after the request.
		if (competitionData == null)
			return;

		// Two-pick rule: a completed deck (count above 0) goes to the lobby, no registered deck or
		// an ongoing battle goes to the two-pick scene, and anything else goes to the menu tab.
		// Other rules go to the lobby only when a free-battle deck is registered.
		if (competitionData.Rule == ArenaColosseum.eRule.TwoPick)
		{
			if (competitionData.IsCompletedTwoPickDeck > 0)
			{
				ChangeScene(UIManager.ViewScene.CompetitionLobby);
			}
			else if(competitionData.EntryStatus == ArenaCompetition.EntryStatusType.NotRegistDeck ||
				competitionData.EntryStatus == ArenaCompetition.EntryStatusType.InBattle)
			{
				ChangeScene(UIManager.ViewScene.Competition2Pick);
			}
			else
			{
				MyPageMenu.Instance.GoToCompetition();
				MyPageMenu.Instance.ChangeMenu((int)MyPageMenu.MENU.COMPETITION, true);
			}
		}
		else
		{
			if (competitionData.IsInFreeBattleRegistDeck)
			{
				ChangeScene(UIManager.ViewScene.CompetitionLobby);
			}
			else
			{
				MyPageMenu.Instance.GoToCompetition();
				MyPageMenu.Instance.ChangeMenu((int)MyPageMenu.MENU.COMPETITION, true);
			}
		}
	}

	/// <summary> クリックされたバナー デッキ紹介 </summary>
	private void OnClickDeckIntroduction(string status, Format format)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		// status must be an integer deck id; the view is parented under the home menu's contents
		// root.
		var id = int.Parse(status);

		DeckIntroduction.Create(_deckIntroductionPrefab, MyPageMenu.Instance.HomeMenu.ContentsRoot, id, format);
	}

	/// <summary> クリックされたバナー お宝箱CP うおォォァァアアアアアアァァァァ </summary>
	private static void OnClickTreasureBoxCpDialog()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

		TreasureBoxCpDialog.CreateDialog();
	}

	/// <summary> クリックされたバナー インセンティブキャンペーン </summary>
	private static void OnClickIncentiveCampaign(int no)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		LotteryPage.ChangeSceneLotteryPage(no);
	}

	/// <summary> クリックされたバナー ビンゴイベント </summary>
	private static void OnClickBingoEvent()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		BingoPage.ChangeSceneBingoPage();
	}

	/// <summary> クリックされたバナー 初心者ミッション </summary>
	private static void OnClickBeginnerMission()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		ChangeScene(UIManager.ViewScene.BeginnerMission);
	}

	/// <summary>
	/// Scene切り替え 対戦中の場合は、各場合に合わせて処理を行う
	/// </summary>
	/// <param name="scene"></param>
	private static void ChangeScene(UIManager.ViewScene scene)
	{
		// During a battle the target scene is handed to BattleEnd instead of being switched to
		// directly.
		if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle)
		{
			GameMgr.GetIns().GetBattleCtrl().BattleEnd(scene);
		}
		else
		{
			UIManager.GetInstance().ChangeViewScene(scene);
		}
	}

	/// <summary> バナーがクリックされた時に表示するダイアログ(バナーのみ) </summary>
	private void OnClickDialogInfo(BannerInfo bannerInfo)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		// ImagePaths must be set, since Parse leaves it unassigned without image_paths. The images
		// use the UiDownLoadInfo type, separate from the banner images, and load asynchronously.
		var listBannerName = bannerInfo.ImagePaths;
		var listImagePaths = new List<string>();

		for (int i = 0; i < listBannerName.Count; i++)
		{
			listImagePaths.Add(ResourcesManager.GetAssetTypePath(listBannerName[i], Cute.ResourcesManager.AssetLoadPathType.UiDownLoadInfo));
		}

		ResourcesManager.StartCoroutine_LoadAssetGroupAsync(listImagePaths, () =>
		{
			var dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.SystemText.Get("Common_0036"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetPanelDepth(0); // 画像が1 なので0 XL以上のサイズで設定する場合は加算すること
									 // 箱の解放を行う
			dialog.OnClose += () =>
			{
				ResourcesManager.RemoveAssetGroup(listImagePaths);
			};
			var prefab = Instantiate(_prefabDialogMypageBanner);
			dialog.SetObj(prefab.gameObject);
			var textureList = new List<Texture>();
			// Textures are built in the same order as ImagePaths, so the dialog shows them in
			// server order.
			for (int i = 0; i < listBannerName.Count; i++)
			{
				textureList.Add(ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(listBannerName[i], Cute.ResourcesManager.AssetLoadPathType.UiDownLoadInfo, true)) as Texture);
			}
			prefab.Init(textureList, null);
		}, true);
	}

	private void OnClickDialog(BannerInfo bannerInfo)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		// 投票ダイアログ出すの面倒だからここでやるお
		var request = new VoteDataTask();
		var voteId = int.Parse(bannerInfo.Status);
		request.SetParameter(voteId);
		StartCoroutine(NetworkManager.Connect(request, (r) =>
		{
			var dialog = UIManager.GetInstance().CreateDialogClose(true);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(Data.VoteInfo.title_text);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			dialog.SetFadeButtonEnabled(true);

			// If the player has already voted, only the result text is shown; otherwise a button
			// is built for each vote target.
			if (Data.VoteInfo.is_vote)
			{
				dialog.SetText(string.Format(Data.VoteInfo.after_content_text, Data.VoteInfo.vote_name), false);
			}
			else
			{
				GameMgr.GetIns().GetPrefabMgr().Load("UI/layoutParts/Dialog/DialogWinnerPost");
				var prefab = GameMgr.GetIns().GetPrefabMgr().Get("UI/layoutParts/Dialog/DialogWinnerPost");
				// objs[1] of the loaded template is the button template; objs[0] of the added copy
				// is the scroll panel the buttons go into.
				var postButtonPrefab = prefab.GetComponent<NguiObjs>().objs[1];

				// Called after a vote is sent: it closes the voting dialog and opens a small
				// confirmation dialog.
				System.Action OnFinishPost = () =>
				{
					dialog.Close();
					var d = UIManager.GetInstance().CreateDialogClose();
					d.SetSize(DialogBase.Size.S);
					d.SetPanelDepth(0); // OnSelectPostで2000が指定されているので、0に戻す
					d.SetTitleLabel(Data.VoteInfo.title_text);
					d.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					d.SetFadeButtonEnabled(true);
					d.SetText(Data.SystemText.Get("Dia_Vote_002"), false);
				};

				prefab = NGUITools.AddChild(dialog.gameObject, prefab);
				var nguiObjs = prefab.GetComponent<NguiObjs>();
				var panel = nguiObjs.objs[0];

				nguiObjs.labels[0].text = Data.VoteInfo.before_content_text;

				foreach (var target in Data.VoteInfo.vote_target_list)
				{
					GameObject postButton = Instantiate(postButtonPrefab);

					var postButtonObjs = postButton.GetComponent<NguiObjs>();

					postButton.transform.parent = panel.transform;
					postButton.transform.localScale = postButtonPrefab.transform.localScale;
					// The target's key is stored as the button name, and OnSelectPost parses it
					// back into the target id.
					postButton.name = target.Key.ToString();

					postButtonObjs.labels[0].text = target.Value;
					postButton.gameObject.SetActive(true);

					// ボタン押した時の処理を追加する
					postButtonObjs.buttons[0].onClick.Add(new EventDelegate(() =>
					{
						// Each handler captures its own postButton, because the foreach variable
						// is fresh on each pass.
						OnSelectPost(voteId, postButton, OnFinishPost);
					}));
				}

				// ボタンが一個だとリセットしないのでおまじない
				panel.GetComponent<UIScrollView>().ResetPosition();
			}
		}));
	}

	/// <summary> バナーがクリックされた時に表示するダイアログ(テキスト情報が含まれる) </summary>
	/// <param name="status">ダイアログタイトル等を含んだ文字列</param>
	private static void OnClickDialogText(string status)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		var txts = Data.SystemText;

		var dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetSize(DialogBase.Size.XL);
		// Only this one status value fills in the title, text and button action; any other value
		// shows the sized dialog with only an OK button.
		if (status == "netease")
		{
			dialog.SetTitleLabel(txts.Get("Account_0111"));
			dialog.SetText(txts.Get("Account_0112"), false);
			dialog.onPushButton1 = () =>
			{
				GetDataTranslateTask translateTask = new GetDataTranslateTask();
				// The result is not checked; the manager's isTranslate flag picks between the
				// rebind flow and the user-confirmation flow.
				UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(translateTask, (result) =>
				{
					NtDataTranslateManager ntM = NtDataTranslateManager.GetInstance();
					if (ntM.isTranslate)
					{
						ntM.ShowRebind();
					}
					// 強制引き継ぎ以外の場合はここに来る
					else
					{
						ntM.HongKongMacaoUserConfirm();
						return;
					}
				}));
			};
			dialog.SetOnClickUrl();
		}
	}

	private static void OnClickLegendCrystal(string status)
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		// The default page must be set before Create so the dialog opens on it.
		SpecialCrystalDialog.SetDefaultOpenPage(status);
		SpecialCrystalDialog.Create(UIManager.GetInstance().LegendCrystalBuyDialogPrefab);
	}

	private void OnSelectPost(int voteId, GameObject cardObject, System.Action callback)
	{
		// cardObject's name holds the target key set in OnClickDialog, so it must parse as an
		// integer.
		int voteTargetId = int.Parse(cardObject.name);
		var dialog = UIManager.GetInstance().CreateDialogClose(true);
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetTitleLabel(Data.VoteInfo.title_text);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetFadeButtonEnabled(true);
		// Depth 2000 keeps this confirmation above the voting dialog; OnFinishPost resets its own
		// dialog to 0.
		dialog.SetPanelDepth(2000);
		dialog.SetText(string.Format(Data.SystemText.Get("Dia_Vote_001"), Data.VoteInfo.vote_target_list[voteTargetId]), false);
		dialog.onPushButton1 = () =>
		{
			var c = new VoteTask();
			c.SetParameter(voteId, voteTargetId);
			// The callback runs whatever the result code, and closes the voting dialog through
			// OnFinishPost.
			StartCoroutine(NetworkManager.Connect(c, (r) =>
			{
				callback.Call();
			}));
		};
	}

	private static void StartTransititonTask()
	{
		var task = new TransitionInfoTask();
		UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, (result) =>
		{
			// The status is read from the task after the response; a status other than these three
			// opens nothing.
			switch (task.Status)
			{
				case TransitionInfoTask.TransiteParam.NEW_TRANSITION:
					CreateTransitionDialog();
					break;
				case TransitionInfoTask.TransiteParam.RE_TRANSITION:
					CreateDeleteCodeDialog();
					break;
				case TransitionInfoTask.TransiteParam.HAS_RECEIVED:
					CreateCheckTransitionDialog();
					break;
			}
		}));
	}

	#region Transition
	private static void CreateTransitionDialog()
	{
		// CompletePublishCode runs when this dialog completes; it requests a code and shows the
		// returned password.
		TransitionDialog.Create(CompletePublishCode);
	}

	private static void CompletePublishCode()
	{
		var task = new TransitionPublishTask();
		UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, (result) =>
		{
			TransitionPublishDialog.Create(task.Password);
		}));
	}

	private static void CreateDeleteCodeDialog()
	{
		var dialog = UIManager.GetInstance().CreateDialogClose();
		var txts = Data.SystemText;
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(txts.Get("BeyondHandover_0013"), txts.Get("Common_0005"));
		dialog.SetTitleLabel(txts.Get("BeyondHandover_0001"));
		dialog.SetText(txts.Get("BeyondHandover_0010"), false);
		dialog.SetSize(DialogBase.Size.M);
		// Confirming deletes the existing code and then reopens the new-transition flow, so a
		// re-transition is a delete followed by a fresh issue.
		dialog.SetButtonDelegate(new EventDelegate(() => DeleteCode()));
	}

	private static void DeleteCode()
	{
		var task = new TransitionDeleteTask();
		UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, (result) =>
		{
			CreateTransitionDialog();
		}));
	}

	private static void CreateCheckTransitionDialog()
	{
		var dialog = UIManager.GetInstance().CreateDialogClose();
		var txts = Data.SystemText;
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetTitleLabel(txts.Get("BeyondHandover_0001"));
		dialog.SetText(txts.Get("BeyondHandover_0011"), false);
		dialog.SetSize(DialogBase.Size.M);
	}
	#endregion

	/// <summary>
	/// コンポーネントが消されたらVramに展開されているBannerImageをはくりしましょうね
	/// </summary>
	protected void OnDestroy()
	{
		// Downloaded banner groups are released first; then any creation still running on
		// UIManager is stopped so it cannot keep using this destroyed component.
		if ( _loadAssetList != null && _loadAssetList.Count > 0 )
		{
			ResourcesManager.RemoveAssetGroup( _loadAssetList );
		}

		// 自分がDestroyされると、Bannerの表示が中途半端になるっぽい
		// Coroutineも消しておく
		if (_createCoroutine != null)
		{
			UIManager.GetInstance().StopCoroutine(_createCoroutine);
		}
	}

	/// <summary>
	/// Set from outside but read only by Show and Hide, which skip their work while it is true.
	/// </summary>
	public bool _isFirstTips
	{
		private get;
		set;
	}

	public bool IsEnableBanner
	{
		get
		{
			// True only when a list exists and has at least one entry; SetActive and CreateBanner
			// hide or skip on false.
			if (_bannerList == null || _bannerList.Count == 0)
			{
				return false;
			}

			return true;
		}
	}
}

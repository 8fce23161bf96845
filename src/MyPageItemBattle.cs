/*
 * Runs the battle menu on the my-page screen, which shows three card panels: free match, rank
 * match and room match. Tapping a card slides it left, fades the other cards out, and opens a
 * format or action selector from the right. Free and rank match end in ShowMatchDeckSelect, which
 * fetches deck data and opens a deck selection dialog. Room match goes through create, join or
 * watch choices to JoinRoom, which builds a RoomConnectController and connects. Initialize must
 * run before Show, because the positions it saves are restored later, and rank icon textures are
 * held as an asset group that OnClose releases.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.RoomMatch;
using static Wizard.NetworkDefine;
using static Wizard.RoomMatch.RoomConnectController;

public class MyPageItemBattle : MyPageItem
{
	#region property

	/// <summary>
	/// 通信を行うControllerInstance
	/// </summary>
	public RoomConnectController RoomConnectControllerInstance { get; private set; }

	/// <summary>
	/// RankMatchメニューのLayout
	/// </summary>
	private enum RankMatchLayoutType { Default, DefaultWithReward, DefaultWithRewardAndSpeicalReward, Crossover, CrossoverWithReward, CrossoverWithRewardAndSpeicalReward };

	/// <summary>
	/// RankMatchメニューのレイアウト設定
	/// </summary>
	private struct FormatSelectLayout
	{
		/// <summary>
		/// Immutable layout record: each argument is copied to one property, and it is only built
		/// inside RANK_FORMAT_SELECT_LAYOUT for SetupRankMatch to read.
		/// </summary>
		public FormatSelectLayout(
			int gridY,
			int interval,
			bool enableRewardButton,
			bool enableSpecialRewardButton,
			bool enableCrossOver,
			Vector3 rewardPosition,
			Vector3 specialWinRewardPosition)
		{
			GridY = gridY;
			Interval = interval;
			IsEnableRewardButton = enableRewardButton;
			IsEnableSpecialRewardButton = enableSpecialRewardButton;
			IsEnableCrossOver = enableCrossOver;
			RewardPosition = rewardPosition;
			SpecialWinRewardPosition = specialWinRewardPosition;
		}

		/// <summary>
		/// 内容のY座標
		/// </summary>
		public int GridY { get; private set; }

		/// <summary>
		/// ランク項目間隔
		/// </summary>
		public int Interval { get; private set; }

		/// <summary>
		/// 報酬内容表示可能か
		/// </summary>
		public bool IsEnableRewardButton { get; private set; }

		/// <summary>
		/// スペリワ表示可能か
		/// </summary>
		public bool IsEnableSpecialRewardButton { get; private set; }

		/// <summary>
		/// クロスオーバー項目表示可能か
		/// </summary>
		public bool IsEnableCrossOver { get; private set; }

		/// <summary>
		/// 「みんなで貰える報酬」ボタン位置
		/// </summary>
		public Vector3 RewardPosition { get; private set; }

		/// <summary>
		/// 「スペリワ報酬」ボタン位置
		/// </summary>
		public Vector3 SpecialWinRewardPosition { get; private set; }
	}

	#endregion
	#region inspector

	/// <summary>
	/// Inspector-wired references; many are dereferenced in Initialize, Show and the menu setup
	/// methods without null checks, so they must be assigned in the scene.
	/// </summary>
	[SerializeField]
	private UIButton _freeMatchButton = null;

	[SerializeField]
	private UIButton _rankMatchButton = null;

	[SerializeField]
	private MyPageCardPanel _freeMatchCardPanel = null;

	[SerializeField]
	private MyPageCardPanel _rankMatchCardPanel = null;

	[SerializeField]
	private MyPageBattleCampaign _battleCampaignClass = null;

	[SerializeField]
	private MyPageCardPanel _roomMatchCardPanel = null;

	[SerializeField]
	private UIButton _roomMatchButton = null;

	[SerializeField]
	private UITexture _rankIcon = null;

	/// <summary>
	/// Invite badge on the room match card; its visibility follows Parent.IsEnableRoomInvite, and
	/// ClearInviteIcon turns it off.
	/// </summary>
	[SerializeField]
	private GameObject _inviteIconCardPanel = null;

	[SerializeField]
	private UIButton _roomCreateButton = null;

	[SerializeField]
	private UIButton _roomJoinButton = null;

	[SerializeField]
	private UIButton _roomWatchButton = null;

	/// <summary>
	/// Invite badge on the join button; ShowRoomActionMenu shows it when Parent.IsEnableRoomInvite
	/// is true, and ClearInviteIcon hides it.
	/// </summary>
	[SerializeField]
	private GameObject _roomInviteIconOnJoinButton = null;

	/// <summary>
	/// Its depth, with no offset added, is the plate depth for all three room action buttons in
	/// RefreshRoomActionButtonMaintenancePlate.
	/// </summary>
	[SerializeField]
	private UILabel _roomWatchLabel = null;

	[SerializeField]
	private UIButton _roomCreateNormalBattleButton = null;

	[SerializeField]
	private UIButton _roomCreate2PickBattleButton = null;

	/// <summary>
	/// Its depth plus one is the plate depth for both the normal and the 2Pick room type buttons.
	/// </summary>
	[SerializeField]
	private UILabel _roomCreateNormalLabel = null;

	[SerializeField]
	private GameObject _roomActionRoot = null;

	[SerializeField]
	private GameObject _roomCreateTypeRoot = null;

	[SerializeField]
	private GameObject _cardPanelRoomMatch = null;

	[SerializeField]
	private GameObject _roomInviteMenuRoot = null;

	[SerializeField]
	private UIButton _roomIdInputButtonInInvite = null;

	[SerializeField]
	private UIButton _roomInviteReceiveButton = null;

	/// <summary>
	/// Instantiated anew each time the invite list request completes; the instance must carry a
	/// RoomInviteReceiveDialog component, because CreateInviteFriendDialog calls GetComponent and
	/// uses the result without a check.
	/// </summary>
	[SerializeField]
	private GameObject _inviteReceveDialog = null;

	/// <summary>
	/// フォーマット選択UI
	/// </summary>
	[SerializeField]
	private GameObject _formatSelectRootRankMatch = null;

	/// <summary>
	/// SetupRankMatch rewrites its cellHeight and local Y from the chosen layout, then calls
	/// Reposition.
	/// </summary>
	[SerializeField]
	private UIGrid _rankMatchGrid = null;

	/// <summary>
	/// Passed to MyPageRewardDialogBoxCount.Create, and the resulting object goes inside the win
	/// reward dialog.
	/// </summary>
	[SerializeField]
	private GameObject _winRewardDialogBoxPrefab = null;

	/// <summary>
	/// Passed to MyPageSpecialWinRewardDialog.Create for the special reward dialog body.
	/// </summary>
	[SerializeField]
	private GameObject _specialWinRewardDialogBoxPrefab = null;

	/// <summary>
	/// フォーマット選択チェンジUI
	/// </summary>
	[SerializeField]
	private GameObject _formatSelectRootFreeMatch = null;

	/// <summary>
	/// Show moves this button's local Y to 57 or 163, depending on whether any extra free match
	/// format is offered.
	/// </summary>
	[SerializeField]
	private UIButton _rotationButtonFreeMatch = null;

	[SerializeField]
	private UILabel _rotationButtonFreeMatchLabel = null;

	[SerializeField]
	private UIButton _unlimitedButtonFreeMatch = null;

	[SerializeField]
	private UILabel _unlimitedButtonFreeMatchLabel = null;

	[SerializeField]
	private GameObject _roomCampaignRoot = null;

	[SerializeField]
	private GameObject _roomCampaignTimeRoot = null;

	[SerializeField]
	private UILabel _roomCampaignEndTime = null;

	/// <summary>
	/// プレリリースフリーマッチ
	/// </summary>
	[SerializeField]
	private GameObject _freeMatchPreReleaseApeal = null;

	[SerializeField]
	private UIButton _preReleaseFreeMatchButton = null;

	[SerializeField]
	private UILabel _preReleaseFreeMatchLabel = null;

	/// <summary>
	/// コラボフリーマッチ
	/// </summary>
	[SerializeField]
	private UIButton _crossoverFreeMatchButton = null;
	[SerializeField]
	private UILabel _crossoverFreeMatchLabel = null;

	/// <summary>
	/// マイローテフリーマッチ
	/// </summary>
	[SerializeField]
	private UIButton _myrotaionFreeMatchButton = null;
	[SerializeField]
	private UILabel _myRotationFreeMatchLabel = null;

	/// <summary>
	/// アバターバトルフリーマッチ
	/// </summary>
	[SerializeField]
	private UIButton _avatarBattleFreeMatchButton = null;

	[SerializeField]
	private UILabel _avatarBattleFreeMatchLabel = null;

	/// <summary>
	/// 報酬詳細ポップアップ用
	/// </summary>
	[SerializeField]
	private CardDetailUI _cardDetailPrefab = null;

	/// <summary>
	/// Turned off at initialization, turned on while a reward dialog is open, and turned off again
	/// by that dialog's OnClose callback.
	/// </summary>
	[SerializeField]
	private GameObject _rewardDetailCamera = null;

	#region demarcationRankMatchSelect
	// ランクマッチ設定

	[SerializeField]
	private RankMatchLayout _rankMatchLayouts = new RankMatchLayout();

	/// <summary>
	/// Serializable so the inspector can wire the rank match widgets as one group; SetupRankMatch
	/// and UpdateRankIcon read the group, and its two methods rebind the click handlers.
	/// </summary>
	[Serializable]
	private class RankMatchLayout
	{
		public UIButton  RotationButton;
		public UILabel   RotationLabel;
		public UITexture RotationRankTexture;
		public UIButton  UnlimitedButton;
		public UILabel   UnlimitedLabel;
		public UITexture UnlimitedRankTexture;
		public UIButton  CrossoverButton;
		public UILabel   CrossoverLabel;
		public UITexture CrossoverRankTexture;
		public UIButton  WinRewardButton;
		public UIButton  SpecialWinRewardButton;
		public GameObject SpecialWinRewardIcon;

		/// <summary>
		/// UIButtonのOnClickEventをClearする。
		/// </summary>
		public void ClearButtonOnClickEvent()
		{
			// Null buttons are skipped, so any of the five buttons may be left unwired without
			// throwing here.
			void ClearButtonOnClickEventCore(UIButton button)
			{
				if (button == null) return;
				button.onClick.Clear();
			}

			// SpecialWinRewardIcon is a plain GameObject, not a button, so it has no handler to
			// clear.
			ClearButtonOnClickEventCore(RotationButton);
			ClearButtonOnClickEventCore(UnlimitedButton);
			ClearButtonOnClickEventCore(CrossoverButton);
			ClearButtonOnClickEventCore(WinRewardButton);
			ClearButtonOnClickEventCore(SpecialWinRewardButton);
		}

		/// <summary>
		/// UIButtonにOnClickEventを張り付ける。
		/// </summary>
		/// <param name="button"></param>
		/// <param name="onClick"></param>
		public void SetButtonOnClickEvent(UIButton button, Action onClick)
		{
			// Adds a handler without clearing the old ones, so ClearButtonOnClickEvent must run
			// first; otherwise each SetupRankMatch call would stack another handler and a single
			// tap would fire the action several times.
			if (button == null) return;
			// The wrapper calls whichever Action was passed in, at the moment the button is
			// tapped.
			button.onClick.Add(new EventDelegate(() =>
			{
				onClick();
			}));
		}
	}

	// ランクマッチ情報
	#endregion 
	#endregion
	#region fields

	private readonly Vector3 RANK_ROTATION_POSITION_WITH_REWARD = new Vector3(215f, 106f, 0f);
	private readonly Vector3 RANK_UNLIMITED_POSITION_WITH_REWARD = new Vector3(215f, -44f, 0f);
	/// <summary>
	/// One entry for each of the six RankMatchLayoutType values, so the lookup in SetupRankMatch
	/// always finds its key. GridY is the grid's local Y and Interval its cell height. Crossover
	/// layouts raise the grid (163 or 162 instead of 57 or 106) and tighten the rows (146 or 131
	/// instead of 150) to fit a third format, and they move the reward buttons from y -141 to y
	/// -190. Hidden buttons get Vector3.zero.
	/// </summary>
	private static readonly Dictionary<RankMatchLayoutType, FormatSelectLayout> RANK_FORMAT_SELECT_LAYOUT = new Dictionary<RankMatchLayoutType, FormatSelectLayout>()
	{
		{ RankMatchLayoutType.Default, new FormatSelectLayout(57, 150, false, false, false, Vector3.zero, Vector3.zero)}
		,{ RankMatchLayoutType.DefaultWithReward, new FormatSelectLayout(106, 150, true, false, false, new Vector3(381f, -141f, 0f), Vector3.zero)}
		,{ RankMatchLayoutType.DefaultWithRewardAndSpeicalReward, new FormatSelectLayout(106, 150, true, true, false, new Vector3(381f, -141f, 0f), new Vector3(175f, -141f, 0f))}
		,{ RankMatchLayoutType.Crossover, new FormatSelectLayout(163, 146, false, false, true, Vector3.zero, Vector3.zero)}
		,{ RankMatchLayoutType.CrossoverWithReward, new FormatSelectLayout(162, 131, true, false, true, new Vector3(381f, -190f, 0f), Vector3.zero)}
		,{ RankMatchLayoutType.CrossoverWithRewardAndSpeicalReward, new FormatSelectLayout(162, 131, true, true, true, new Vector3(381f, -190f, 0f), new Vector3(175f, -190f, 0f))}
	};
	/// <summary>
	/// Paths of the rank icon group that is currently loaded, in the order Rotation, Unlimited,
	/// Crossover; the list is empty before the first load and after OnClose.
	/// </summary>
	private List<string>      _rankIconPathList = new List<string>();

	/// <summary>
	/// Created once by InitializeCardDetail and handed to PurchaseRewardDialog for the reward
	/// detail popups.
	/// </summary>
	private CardDetailUI _cardDetail;

	/// <summary>
	/// Each plate field holds what SetMaintenanceVisible returned for its button, and it is passed
	/// back into the next call for that same button.
	/// </summary>
	private CardPanelMaintenancePlate _roomWatchMaintenancePlate;
	private CardPanelMaintenancePlate _roomCreateMaintenancePlate;
	private CardPanelMaintenancePlate _roomJoinMaintenancePlate;
	private CardPanelMaintenancePlate _roomCreateNormalMaintenancePlate;
	private CardPanelMaintenancePlate _roomCreate2PickMaintenancePlate;
	private CardPanelMaintenancePlate _freeRotationMaintenancePlate;
	private CardPanelMaintenancePlate _freeUnlimitedMaintenancePlate;
	private CardPanelMaintenancePlate _freePreReleaseMaintenancePlate;
	private CardPanelMaintenancePlate _rankRotationMaintenancePlate;
	private CardPanelMaintenancePlate _rankUnlimitedMaintenancePlate;
	private CardPanelMaintenancePlate _freeCrossoverMaintenancePlate;
	private CardPanelMaintenancePlate _rankCrossoverMaintenancePlate;
	private CardPanelMaintenancePlate _freeMyRotationReleaseMaintenancePlate;
	private CardPanelMaintenancePlate _freeAvatarReleaseMaintenancePlate;

	/// <summary>
	/// Both are rebuilt in OnPushRoomCreateButton, so rule edits from an earlier visit to the
	/// create menu are not kept; the 2Pick one is switched to ServerBattleType.RoomTwoPick.
	/// </summary>
	private RoomRuleSetting _roomCreateSetting;
	private RoomRuleSetting _roomCreateSetting2Pick;

	/// <summary>
	/// Replaced on every StartRoomIDInput call; the decide callback reads InputID from whichever
	/// instance is current when it is tapped.
	/// </summary>
	private IDInput _roomInput;

	/// <summary>
	/// True only for the time JoinRoom is waiting on JoinRoomSub; read by
	/// IsStopSendMyPageRefreshTask.
	/// </summary>
	private bool _isStopSendMyPageRefreshTask;

	#endregion

	// フリーマッチメニューの操作入力欄の表示位置の基本位置
	private const int FREE_MATCH_TOP_BUTTON_Y_NORMAL = 57;
	/// <summary>
	/// Used when any of the pre-release, crossover, my-rotation or avatar free match buttons is
	/// shown, so the rotation button sits higher to leave room for them.
	/// </summary>
	private const int FREE_MATCH_TOP_BUTTON_Y_PRE_ROTATION = 163;

	#region MyPage

	// メニューカードの待ち受け時に反応させるためのINDEX
	private const int CARD_INDEX_FREE_MATCH = 0;
	/// <summary>
	/// Card indexes passed to CardAnimation.OnClicked; free is 0, rank is 1 and room is 2.
	/// </summary>
	private const int CARD_INDEX_RANK_MATCH = 1;
	private const int CARD_INDEX_ROOM_MATCH = 2;

	/// <summary>
	/// After the base handling, picks which format's rank texture to load, attaches it to
	/// _rankIcon, refreshes the per-format rank icons and updates the invite badge.
	/// </summary>
	public override void OnMyPageInfoReceive()
	{
		base.OnMyPageInfoReceive();

		//ランクアイコンはおおきい方の値を使用する
		Format useFormat;
		// Ties go to Unlimited; for example, ranks 10 and 10 pick Unlimited, while ranks 11 and 10
		// pick Rotation.
		if (PlayerStaticData.UserRank(Format.Rotation) > PlayerStaticData.UserRank(Format.Unlimited))
		{
			useFormat = Format.Rotation;
		}
		else
		{
			useFormat = Format.Unlimited;
		}

		//ロード開始
		PlayerStaticData.LoadUserRankTexture(useFormat);

		PlayerStaticData.AttachUserRankTexture(_rankIcon, PlayerStaticData.RankTexSize.L);

		// Compares the current ranks with the loaded icon paths, and loads a new group only when
		// they differ.
		InitializeRankIcon();

		// Updates the invite badge whenever fresh my-page info arrives, not only when the menu is
		// redrawn.
		_inviteIconCardPanel.SetActive(Parent.IsEnableRoomInvite);


	}

	#endregion
	#region MonoBehaviour

	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Initialize(MyPageMenu parent)
	{
		// Saves positions before any animation moves these objects; every later
		// RestoreDefaultPosition call returns them to these saved values.
		base.Initialize(parent);

		SaveDefaultPosition(_roomCreateButton.gameObject);
		SaveDefaultPosition(_roomJoinButton.gameObject);
		SaveDefaultPosition(_roomWatchButton.gameObject);
		SaveDefaultPosition(_roomCreateNormalBattleButton.gameObject);
		SaveDefaultPosition(_roomCreate2PickBattleButton.gameObject);
		SaveDefaultPosition(_roomCreateTypeRoot);
		SaveDefaultPosition(_roomInviteMenuRoot);

		SaveDefaultPosition(_formatSelectRootRankMatch);
		SaveDefaultPosition(_formatSelectRootFreeMatch);

		SaveDefaultPosition(_roomActionRoot);

		// Sets up the shared card detail popup once, so reward dialogs can reuse it.
		InitializeCardDetail();
	}

	/// <summary>
	/// 詳細ポップアップ用の初期化処理
	/// </summary>
	private void InitializeCardDetail()
	{
		// 報酬詳細ポップアップ用のカメラは非表示にしておく
		_rewardDetailCamera.SetActive(false);

		{
			// Repeated calls return here after hiding the camera again, so only one popup instance
			// is ever created.
			if (_cardDetail != null)
			{
				// 既に生成済み
				return;
			}

			// The layer index of "Detail" is passed into the popup's Initialize call.
			int detailLayerId = LayerMask.NameToLayer("Detail");

			// Parented under this item with its local transform reset, and kept inactive until a
			// reward dialog shows it.
			_cardDetail = Instantiate(_cardDetailPrefab);
			_cardDetail.transform.parent = transform;
			_cardDetail.transform.localPosition = Vector3.zero;
			_cardDetail.transform.localScale = Vector3.one;
			_cardDetail.gameObject.SetActive(false);
			_cardDetail.Initialize(detailLayerId, CardMaster.CardMasterId.Default, null);
			// Turns off the flavor text, voice and evolution buttons in this popup.
			_cardDetail.IsShowFlavorTextButton = false;
			_cardDetail.IsShowVoiceButton = false;
			_cardDetail.IsShowEvolutionButton = false;
		}
	}

	/// <summary>
	/// ランクアイコンのパスを保持し、必要ならロードする
	/// </summary>
	private void InitializeRankIcon()
	{
		//ロード状況変わるかもしれないので頭入れ替え
		List<string> oldFilePath;

		// Order matters, because LoadCheckRankIcon compares the two lists index by index. Each
		// rank is formatted as two digits, so rank 5 becomes "05" before the path is built.
		List<string> newRankIconAssetPathList = new List<string>();
		newRankIconAssetPathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Rotation).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, false));
		newRankIconAssetPathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Unlimited).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, false));
		newRankIconAssetPathList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Crossover).ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, false));

		// On a change, the new list is stored before the load starts, and the previous group is
		// removed only in the completion callback, after the new group has loaded.
		if (LoadCheckRankIcon(newRankIconAssetPathList))
		{
			oldFilePath = _rankIconPathList;
			//ランク違うから
			_rankIconPathList = newRankIconAssetPathList;

			// ロードする
			
			Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupSync(_rankIconPathList, () =>
			{
				//終わり!
				UpdateRankIcon();

				//古いの掃除
				if (oldFilePath.Count > 0)
				{
					// Skipped on the first load, and after OnClose, when the old list is empty and
					// there is nothing to release.
					Cute.Toolbox.ResourcesManager.RemoveAssetGroup(oldFilePath);
				}
			}, true);
		}
		else
		{
			//違わないから今のを使おう!
			UpdateRankIcon();
		}
	}

	/// <summary>
	/// Loads each format's texture by its current rank and assigns it to the matching texture
	/// widget; widgets that are not wired are skipped.
	/// </summary>
	private void UpdateRankIcon()
	{
		Texture rotation	= Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Rotation).ToString("00"),		 Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false) as Texture;
		Texture unlimited	= Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Unlimited).ToString("00"),		 Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false) as Texture;
		Texture crossover	= Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRank(Format.Crossover).ToString("00"),		 Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, true), true, false) as Texture;

		// RankMatchLayout is a class, so this local refers to the same serialized widgets and the
		// assignments reach them.
		var tempRankUIInfo = _rankMatchLayouts;

		if (tempRankUIInfo.RotationRankTexture != null)
		{
			tempRankUIInfo.RotationRankTexture.mainTexture = rotation;
		}
		if (tempRankUIInfo.UnlimitedRankTexture != null)
		{
			tempRankUIInfo.UnlimitedRankTexture.mainTexture = unlimited;
		}
		if (tempRankUIInfo.CrossoverRankTexture != null)
		{
			tempRankUIInfo.CrossoverRankTexture.mainTexture = crossover;
		}
	}

	/// <summary>
	/// Releases the icon group and empties the list, so the next InitializeRankIcon sees 0 entries
	/// against 3 and reloads.
	/// </summary>
	public override void OnClose()
	{
		base.OnClose();

		// 古いの掃除
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_rankIconPathList);
		_rankIconPathList.Clear();
	}

	/// <summary>
	/// Returns true when the icon group has to be reloaded. An empty stored list against three new
	/// paths returns true on the count check. Stored paths for ranks "05","10","03" against new
	/// paths for "06","10","03" return true at index 0, and identical lists return false.
	/// </summary>
	private bool LoadCheckRankIcon(List<string> newList)
	{
		//リストの数が違ったら更新する必要あり
		if (_rankIconPathList.Count != newList.Count)
		{
			return true;
		}

		//リストを比較して違いがあるか見る
		for(int i = 0; i < newList.Count; i++)
		{
			if(_rankIconPathList[i] != newList[i])
			{
				//違った
				return true;
			}
		}

		//同じだ
		return false;
	}

	/// <summary>
	/// Puts the card panels and room type widgets back at their saved positions and refreshes the
	/// campaign banner before base.Show, so the base animation starts from the default layout.
	/// </summary>
	public override void Show(bool skipCardAnimation = false)
	{

		RestoreCardPanelPosition();
		RestoreDefaultPosition(_roomCreateNormalBattleButton.gameObject);
		RestoreDefaultPosition(_roomCreate2PickBattleButton.gameObject);
		RestoreDefaultPosition(_roomCreateTypeRoot);

		UpdateCampaignInfo();

		base.Show(skipCardAnimation);

		// When the Battle tip is still pending, it is shown and BattleBeforeFormatUser is saved as
		// finished; otherwise BattleBeforeFormatUser is shown if pending. As a result, one Show
		// call checks at most one of the two.
		if (FirstTips.IsFirstTipsOpen(FirstTips.TipsType.Battle))
		{
			UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.Battle);
			FirstTips.SaveFinishFirstTips(FirstTips.TipsType.BattleBeforeFormatUser);
		}
		else if (FirstTips.IsFirstTipsOpen(FirstTips.TipsType.BattleBeforeFormatUser))
		{
			UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.BattleBeforeFormatUser);
		}


		// フリーマッチボタン内のプレリリースフリー用の表記
		_freeMatchPreReleaseApeal.SetActive(Prerelease.Instance.IsEnableFreeMatch);
		// The banner and the button both follow the same pre-release flag.
		_preReleaseFreeMatchButton.gameObject.SetActive(Prerelease.Instance.IsEnableFreeMatch);

		//クロスオーバーボタンの表示
		_crossoverFreeMatchButton.gameObject.SetActive(Data.Crossover.IsWithinFreeMatchPeriod);

		// マイローテフリーマッチボタンの表示
		_myrotaionFreeMatchButton.gameObject.SetActive(Data.MyRotationAllInfo.IsWithinFreeMatchPeriod);

		// アバターバトルフリーマッチボタンの表示
		_avatarBattleFreeMatchButton.gameObject.SetActive(Data.AvatarBattleAllInfo.IsWithinFreeMatchPeriod);

		// フリーマッチボタンTOPの表記位置
		int freeMatchTopButtonY = (Data.MyRotationAllInfo.IsWithinFreeMatchPeriod || Prerelease.Instance.IsEnableFreeMatch || Data.Crossover.IsWithinFreeMatchPeriod || Data.AvatarBattleAllInfo.IsWithinFreeMatchPeriod)
			? FREE_MATCH_TOP_BUTTON_Y_PRE_ROTATION
			: FREE_MATCH_TOP_BUTTON_Y_NORMAL;
		// Example: if only avatar battle is within its period, the rotation button goes to y 163;
		// with none of the four conditions true, it stays at 57.
		UIUtil.SetLocalPositionY(_rotationButtonFreeMatch.transform, freeMatchTopButtonY);

		// Binds the card buttons and resets the submenus; the card animation is skipped when the
		// caller asks for it.
		ShowCardPanelMenu(skipCardAnimation);
	}

	/// <summary>
	/// The first matching campaign wins, in this order: Hof, Windfall, Cube, Chaos, Avatar, the
	/// non-possession card campaign, then the lottery. The time row is reset to active at the start
	/// because the lottery branch hides it.
	/// </summary>
	private void UpdateCampaignInfo()
	{
		_roomCampaignTimeRoot.SetActive(true);

		if (Data.MyPageNotifications.data.RoomRule.NormalRuleFormatList.Contains(Format.Hof))
		{
			_roomCampaignRoot.gameObject.SetActive(true);
			// The end time comes from the dictionary entry keyed by the same format that matched
			// the list check above.
			_roomCampaignEndTime.text = Data.SystemText.Get("MyPage_0048", Data.MyPageNotifications.data.RoomRule.NormalRuleFormatEndTime[Format.Hof]);
		}
		else if (Data.MyPageNotifications.data.RoomRule.NormalRuleFormatList.Contains(Format.Windfall))
		{
			_roomCampaignRoot.gameObject.SetActive(true);
			_roomCampaignEndTime.text = Data.SystemText.Get("MyPage_0048", Data.MyPageNotifications.data.RoomRule.NormalRuleFormatEndTime[Format.Windfall]);
		}
		else if (Data.MyPageNotifications.data.RoomRule.SpecialTwoPickRuleFormatList.Contains(TwoPickFormat.Cube))
		{
			_roomCampaignRoot.gameObject.SetActive(true);
			_roomCampaignEndTime.text = Data.SystemText.Get("MyPage_0048", Data.MyPageNotifications.data.RoomRule.TwoPickRuleFormatEndTime[TwoPickFormat.Cube]);
		}
		else if (Data.MyPageNotifications.data.RoomRule.SpecialTwoPickRuleFormatList.Contains(TwoPickFormat.Chaos))
		{
			_roomCampaignRoot.gameObject.SetActive(true);
			_roomCampaignEndTime.text = Data.SystemText.Get("MyPage_0048", Data.MyPageNotifications.data.RoomRule.TwoPickRuleFormatEndTime[TwoPickFormat.Chaos]);
		}
		else if (Data.MyPageNotifications.data.RoomRule.NormalRuleFormatList.Contains(Format.Avatar))
		{
			_roomCampaignRoot.gameObject.SetActive(true);
			_roomCampaignEndTime.text = Data.SystemText.Get("MyPage_0048", Data.MyPageNotifications.data.RoomRule.NormalRuleFormatEndTime[Format.Avatar]);
		}
		else if (Data.MyPage.data.IsRoomNonPossessionCardCampaign())
		{
			_roomCampaignRoot.gameObject.SetActive(true);
			_roomCampaignEndTime.text = Data.SystemText.Get("MyPage_0048", Data.MyPage.data.RoomNonPossessionCardCampaign.EndLocalTimeString);
		}
		else if (Data.MyPage.data._lotteryData.IsCampaignTimeNow())
		{
			_roomCampaignRoot.gameObject.SetActive(true);
			// スペシャルミッションバトル勝利で貰えるガチャは特例で終了時刻テキスト無し
			_roomCampaignTimeRoot.SetActive(false);
		}
		else
		{
			// With no campaign running, the whole banner is hidden.
			_roomCampaignRoot.gameObject.SetActive(false);
		}
	}

	#endregion
	#region PartyRoom

	/// <summary>
	/// Returns the menu to its top state: the free and rank cards are shown, every submenu root is
	/// hidden, and the three card buttons are rebound. Each card button is cleared before its
	/// handler is added, so it keeps exactly one handler. FormatSelectCommon and ShowRoomActionMenu
	/// clear these buttons, and this method is where they are bound again.
	/// </summary>
	private void ShowCardPanelMenu(bool skipCardAnimation = false)
	{
		if (!skipCardAnimation)
		{
			StartCardPanelAppearAnimation();
		}

		SetNotRoomCardPanelVisible(true);

		_roomActionRoot.SetActive(false);
		_roomCreateTypeRoot.SetActive(false);
		_roomInviteMenuRoot.SetActive(false);
		_formatSelectRootRankMatch.SetActive(false);
		_formatSelectRootFreeMatch.SetActive(false);

		// フリーマッチ押した
		_freeMatchButton.onClick.Clear();
		_freeMatchButton.onClick.Add(new EventDelegate(() => OnPushFreeMatch()));

		// ランクマッチ押した
		_rankMatchButton.onClick.Clear();
		_rankMatchButton.onClick.Add(new EventDelegate(() => OnPushRankMatch()));

		// ルームマッチ押した
		_roomMatchButton.onClick.Clear();
		_roomMatchButton.onClick.Add(new EventDelegate(() => OnPushRoomMatch()));

		_inviteIconCardPanel.SetActive(Parent.IsEnableRoomInvite);

		// campaign
		StartCoroutine(_battleCampaignClass.Init());
	}

	/// <summary>
	/// Taps that arrive while a card is still animating are ignored, so a second selection cannot
	/// start mid-move.
	/// </summary>
	private void OnPushFreeMatch()
	{
		if (IsCardMoving)
		{
			return;
		}

		ShowFreeMatchFormatSelect(isPlaySe: true);
	}

	/// <summary>
	/// フリーマッチのカード表示移行処理
	/// </summary>
	/// <param name="isPlaySe"></param>
	public void ShowFreeMatchFormatSelect(bool isPlaySe)
	{
		// アバターバトル期間中はTipsを確認
		if(Data.AvatarBattleAllInfo.IsWithinFreeMatchPeriod)
		{
			// During the avatar battle free match period, the heroes free match tip is checked
			// before the selector opens.
			UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.HeroesFreeMatch);
		}

		// Shared card handling comes first, then the free match buttons are bound, then the cards
		// are moved or faded.
		FormatSelectCommon(Data.SystemText.Get("MyPage_0010"), CARD_INDEX_FREE_MATCH, _freeMatchButton, _formatSelectRootFreeMatch, isPlaySe);

		SetupFreeMatch();

		// The tapped card slides left, and the other two fade out and become inactive.
		MoveCardPanelLeftPosition(_freeMatchCardPanel.gameObject);
		FadeOutCardPanelAndNonActive(_roomMatchCardPanel);
		FadeOutCardPanelAndNonActive(_rankMatchCardPanel);
	}

	/// <summary>
	/// フリーマッチのフォーマット決定処理
	/// </summary>
	/// <param name="type"></param>
	private void OnClickFormatFreeMatch(Format type)
	{
		// Plays the decide sound, then hands the format to the common deck selection path as a
		// free battle.
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

		ShowMatchDeckSelect(type, DataMgr.BattleType.FreeBattle);
	}

	private void OnPushRankMatch()
	{
		if (IsCardMoving)
		{
			return;
		}

		ShowRankMatchFormatSelect(isPlaySe: true);
	}

	/// <summary>
	/// ランクマッチのカード表示移行処理
	/// </summary>
	/// <param name="isPlaySe"></param>
	public void ShowRankMatchFormatSelect(bool isPlaySe)
	{
		// Same sequence as the free match path, but with the rank match title, card index 1 and
		// the rank selector root.
		FormatSelectCommon(Data.SystemText.Get("MyPage_0011"), CARD_INDEX_RANK_MATCH, _rankMatchButton, _formatSelectRootRankMatch, isPlaySe);

		SetupRankMatch();

		MoveCardPanelLeftPosition(_rankMatchCardPanel.gameObject);
		FadeOutCardPanelAndNonActive(_freeMatchCardPanel);
		FadeOutCardPanelAndNonActive(_roomMatchCardPanel);
	}

	/// <summary>
	/// クロスオーバーやバトル報酬に応じて、各項目の表示位置を決める
	/// </summary>
	/// <returns></returns>
	private RankMatchLayoutType GetRankMatchLayoutType()
	{
		// Crossover's rank period chooses the family of layouts, and the campaign flags choose the
		// variant. Example: with crossover active, a campaign in session and no special reward,
		// the result is CrossoverWithReward; a special reward without a session campaign falls to
		// the plain variant.
		CampaignBattleWin campaignBattleWin = Data.MyPageNotifications.data.CampaignBattleWin;
		if (Data.Crossover.IsWithinRankMatchPeriod)
		{
			if (campaignBattleWin.IsInSessionCampaign && campaignBattleWin.IsHaveSpecialWinReward)
			{
				return RankMatchLayoutType.CrossoverWithRewardAndSpeicalReward;
			}
			else if (campaignBattleWin.IsInSessionCampaign)
			{
				return RankMatchLayoutType.CrossoverWithReward;
			}
			else
			{
				return RankMatchLayoutType.Crossover;
			}
		}
		else
		{
			if (campaignBattleWin.IsInSessionCampaign && campaignBattleWin.IsHaveSpecialWinReward)
			{
				return RankMatchLayoutType.DefaultWithRewardAndSpeicalReward;
			}
			else if (campaignBattleWin.IsInSessionCampaign)
			{
				return RankMatchLayoutType.DefaultWithReward;
			}
			else
			{
				return RankMatchLayoutType.Default;
			}
		}
	}

	/// <summary>
	/// フォーマット選択時の共通前処理
	/// </summary>
	/// <param name="topBarTitle">タイトル</param>
	/// <param name="cardIndex">カードのINDEX</param>
	/// <param name="cardButton">遷移ボタン</param>
	/// <param name="formatSelectRoot">表されるルート</param>
	/// <param name="isPlaySe"></param>
	private void FormatSelectCommon(string topBarTitle, int cardIndex, UIButton cardButton, GameObject formatSelectRoot, bool isPlaySe)
	{
		// Animates the tapped card, then activates the selector root, restores it to the position
		// saved in Initialize, and only then starts the appear animation from the right.
		CardAnimation.OnClicked(cardIndex, isPlaySe);

		formatSelectRoot.SetActive(true);
		RestoreDefaultPosition(formatSelectRoot);
		AppearAnimationFromRight(formatSelectRoot);

		// With its handler removed, tapping the same card again does nothing until
		// ShowCardPanelMenu rebinds it.
		cardButton.onClick.Clear();

		// Turns on the back button with the default handler and marks the footer's current menu as
		// enabled.
		Parent.SetBackButtonEnable();
		Parent.SetDefaultBackButtonHandler();
		IsEnableFooterCurrentMenu = true;

		TopBar.SetTitleLabel(topBarTitle);
	}

	/// <summary>
	/// フリーマッチ関係の初期化
	/// </summary>
	private void SetupFreeMatch()
	{
		// Each flag comes from the server maintenance code list; a format under maintenance gets a
		// plate, but its handler is still bound below.
		bool isMaintenanceRotation = Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.FREEBATTLE_ROTATION);
		bool isMaintenanceUnlimited = Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.FREEBATTLE_UNLIMITED);
		bool isMaintenancePreRotaion = Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.FREEBATTLE_PREROTATION);
		bool isMaintenanceCrossover = Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.FREEBATTLE_CROSSOVER);
		bool isMaintenanceMyRotation = Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.FREEBATTLE_MYROTATION);
		bool isMaintenanceAvatarBattle = Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.FREEBATTLE_AVATAR);

		// フリーマッチのメンテナンスコードが返ってきてたらメンテプレートつける
		_freeRotationMaintenancePlate = SetMaintenanceVisible(isMaintenanceRotation, _rotationButtonFreeMatch, _freeRotationMaintenancePlate, _rotationButtonFreeMatchLabel.depth + 1);
		_freeUnlimitedMaintenancePlate = SetMaintenanceVisible(isMaintenanceUnlimited, _unlimitedButtonFreeMatch, _freeUnlimitedMaintenancePlate, _unlimitedButtonFreeMatchLabel.depth + 1);
		_freePreReleaseMaintenancePlate = SetMaintenanceVisible(isMaintenancePreRotaion, _preReleaseFreeMatchButton, _freePreReleaseMaintenancePlate, _preReleaseFreeMatchLabel.depth + 1);
		_freeCrossoverMaintenancePlate = SetMaintenanceVisible(isMaintenanceCrossover, _crossoverFreeMatchButton, _freeCrossoverMaintenancePlate, _crossoverFreeMatchLabel.depth + 1);
		_freeMyRotationReleaseMaintenancePlate = SetMaintenanceVisible(isMaintenanceMyRotation, _myrotaionFreeMatchButton, _freeMyRotationReleaseMaintenancePlate, _myRotationFreeMatchLabel.depth + 1);
		_freeAvatarReleaseMaintenancePlate = SetMaintenanceVisible(isMaintenanceAvatarBattle, _avatarBattleFreeMatchButton, _freeAvatarReleaseMaintenancePlate, _avatarBattleFreeMatchLabel.depth + 1);

		//フリーそれぞれのフォーマットが押された時の処理登録
		_rotationButtonFreeMatch.onClick.Clear();
		_unlimitedButtonFreeMatch.onClick.Clear();
		_preReleaseFreeMatchButton.onClick.Clear();
		_crossoverFreeMatchButton.onClick.Clear();
		_myrotaionFreeMatchButton.onClick.Clear();
		_avatarBattleFreeMatchButton.onClick.Clear();

		_rotationButtonFreeMatch.onClick.Add(new EventDelegate(() => OnClickFormatFreeMatch(Format.Rotation)));
		_unlimitedButtonFreeMatch.onClick.Add(new EventDelegate(() => OnClickFormatFreeMatch(Format.Unlimited)));
		_preReleaseFreeMatchButton.onClick.Add(new EventDelegate(() => OnClickFormatFreeMatch(Format.PreRotation)));
		_crossoverFreeMatchButton.onClick.Add(new EventDelegate(() => OnClickFormatFreeMatch(Format.Crossover)));
		_myrotaionFreeMatchButton.onClick.Add(new EventDelegate(() => OnClickFormatFreeMatch(Format.MyRotation)));
		_avatarBattleFreeMatchButton.onClick.Add(new EventDelegate(() => OnClickFormatFreeMatch(Format.Avatar)));
	}


	/// <summary>
	/// ランクマッチ関係の初期化
	/// </summary>
	private void SetupRankMatch()
	{
		// The layout type decides which table entry drives visibility, button positions and grid
		// spacing below.
		RankMatchLayoutType layoutType = GetRankMatchLayoutType();
		FormatSelectLayout layout = RANK_FORMAT_SELECT_LAYOUT[layoutType];

		bool isMaintenanceRotation = Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.RANKBATTLE_ROTATION);
		bool isMaintenanceUnlimited = Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.RANKBATTLE_UNLIMITED);
		bool isMaintenanceCrossover = Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.RANKBATTLE_CROSSOVER);
		// ランクマッチのメンテナンスコードが返ってきてたらメンテプレートつける
		_rankRotationMaintenancePlate = SetMaintenanceVisible(isMaintenanceRotation, _rankMatchLayouts.RotationButton, _rankRotationMaintenancePlate, _rankMatchLayouts.RotationLabel.depth + 1);
		_rankUnlimitedMaintenancePlate = SetMaintenanceVisible(isMaintenanceUnlimited, _rankMatchLayouts.UnlimitedButton, _rankUnlimitedMaintenancePlate, _rankMatchLayouts.UnlimitedLabel.depth + 1);
		_rankCrossoverMaintenancePlate = SetMaintenanceVisible(isMaintenanceCrossover, _rankMatchLayouts.CrossoverButton, _rankCrossoverMaintenancePlate, _rankMatchLayouts.CrossoverLabel.depth + 1);

		// The crossover row and both reward buttons are shown or hidden from the layout flags,
		// independent of any maintenance state.
		_rankMatchLayouts.CrossoverButton.gameObject.SetActive(layout.IsEnableCrossOver);
		_rankMatchLayouts.WinRewardButton.gameObject.SetActive(layout.IsEnableRewardButton);
		_rankMatchLayouts.SpecialWinRewardButton.gameObject.SetActive(layout.IsEnableSpecialRewardButton);
		// When there is no special treasure info, the icon and the footer badge keep their current
		// state.
		if (Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo != null)
		{
			// The same ready-to-open flag drives both the icon on the button and the footer badge.
			_rankMatchLayouts.SpecialWinRewardIcon.SetActive(Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo.IsTreasureBoxReadyToOpen);
			UIManager.GetInstance()._Footer.InviteIconDisp(Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo.IsTreasureBoxReadyToOpen);
		}
		// Hidden buttons are still moved, to Vector3.zero, from the table.
		_rankMatchLayouts.WinRewardButton.transform.localPosition = layout.RewardPosition;
		_rankMatchLayouts.SpecialWinRewardButton.transform.localPosition = layout.SpecialWinRewardPosition;

		// Only the Y of the grid changes, keeping its X and Z. Reposition runs after the new cell
		// height is set, so the rows are laid out with the new spacing.
		_rankMatchGrid.cellHeight = layout.Interval;
		_rankMatchGrid.transform.localPosition = new Vector3(_rankMatchGrid.transform.localPosition.x, layout.GridY, _rankMatchGrid.transform.localPosition.z);
		_rankMatchGrid.Reposition();

		// Clears first, because SetButtonOnClickEvent only appends.
		_rankMatchLayouts.ClearButtonOnClickEvent();

		_rankMatchLayouts.SetButtonOnClickEvent(_rankMatchLayouts.RotationButton, () => OnClickFormatRankMatch(Format.Rotation));
		_rankMatchLayouts.SetButtonOnClickEvent(_rankMatchLayouts.UnlimitedButton, () => OnClickFormatRankMatch(Format.Unlimited));
		_rankMatchLayouts.SetButtonOnClickEvent(_rankMatchLayouts.CrossoverButton, () => OnClickFormatRankMatch(Format.Crossover));
		// The reward buttons are bound even when hidden; nothing can tap them while they are
		// inactive.
		_rankMatchLayouts.SetButtonOnClickEvent(_rankMatchLayouts.WinRewardButton, OnClickWinReward);
		_rankMatchLayouts.SetButtonOnClickEvent(_rankMatchLayouts.SpecialWinRewardButton, OnClickSpecialWinReward);
	}

	/// <summary>
	/// ランクマッチのフォーマットが押された時の処理
	/// </summary>
	/// <param name="format">選択されたフォーマット</param>
	private void OnClickFormatRankMatch(Format format)
	{
		// Plays the decide sound, then continues through the shared deck selection path as a rank
		// battle.
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

		ShowMatchDeckSelect(format, DataMgr.BattleType.RankBattle);
	}

	/// <summary>
	/// Sleeves and emblems take their names from their master tables; every other goods type uses
	/// UserGoods.getUserGoodsName.
	/// </summary>
	private static string GetRewardDialogName(CampaignRewardInfo info)
	{
		switch (info.Type)
		{
			case UserGoods.Type.Sleeve:
				return Data.Master.SleeveMgr.Get(info.GoodsId).sleeve_name;
			case UserGoods.Type.Emblem:
				return Data.Master.EmblemMgr.Get(info.GoodsId)._name;
			default:
				return UserGoods.getUserGoodsName(info.Type, info.GoodsId);
		}
	}

	/// <summary>
	/// Builds one dialog row per entry in Parent.WinnerRewardInfoCopy, each holding a single reward
	/// item with its type, count and id. An empty source gives an empty list.
	/// </summary>
	private List<PurchaseRewardInfo> GetWinnarRewardDialogData()
	{
		var dataList = new List<PurchaseRewardInfo>();
		for (int i = 0; i < Parent.WinnerRewardInfoCopy.Count; i++)
		{
			var reward = Parent.WinnerRewardInfoCopy[i];

			var data = new PurchaseRewardInfo();
			data.PurchaseNthText = GetRewardDialogName(reward);
			data.IsGet = reward.IsReceived;
			var rewardInfo = new ShopCommonRewardInfo();
			rewardInfo.Type = (int)reward.Type;
			rewardInfo.Num = reward.GoodsCount;
			rewardInfo.UserGoodsId = reward.GoodsId;
			data.RewardInfoList.Add(rewardInfo);

			dataList.Add(data);
		}
		return dataList;
	}

	/// <summary>
	/// Turns the detail camera on before building the dialog; the dialog's OnClose turns it off
	/// again.
	/// </summary>
	private void OnClickWinReward()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

		_rewardDetailCamera.SetActive(true);

		var rewardDialogDataList = GetWinnarRewardDialogData();
		GameObject dialogObj = MyPageRewardDialogBoxCount.Create(_winRewardDialogBoxPrefab, Data.MyPageNotifications.data.CampaignBattleWin);
		// The count box made from the win reward prefab is embedded in the purchase reward dialog,
		// which shares _cardDetail for item details.
		DialogBase dialog = PurchaseRewardDialog.Create(rewardDialogDataList, _cardDetail, true, PurchaseRewardDialog.Layout.TITLE_BOTTOM, dialogObj,
			Data.SystemText.Get("Mission_0025"), false);
		dialog.SetTitleLabel(Data.SystemText.Get("MyPage_0081"));

		dialog.OnClose = () => { _rewardDetailCamera.SetActive(false); };

		// The dialog is moved to the "Loading" layer after it is created.
		dialog.SetLayer("Loading");
	}

	/// <summary>
	/// The special reward body is created with the collider from Parent.GetNotTouchMypageCollider
	/// and placed in a medium-size close-only dialog.
	/// </summary>
	private void OnClickSpecialWinReward()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

		_rewardDetailCamera.SetActive(true);

		var rewardDialogDataList = GetWinnarRewardDialogData();
		GameObject dialogObj = MyPageSpecialWinRewardDialog.Create(_specialWinRewardDialogBoxPrefab, Parent.GetNotTouchMypageCollider());

		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(Data.SystemText.Get("MyPage_0108"));
		dialog.SetObj(dialogObj);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
		dialog.OnClose = () => { _rewardDetailCamera.SetActive(false); };
		dialog.SetLayer("MyPage");
		// Sets the dialog's panel depth to 100, and the dialog goes on the "MyPage" layer.
		dialog.SetPanelDepth(100, true);
	}

	/// <summary>
	/// フリーマッチやランクマッチでフォーマット名が選択された時の処理
	/// </summary>
	/// <param name="format"></param>
	public void ShowMatchDeckSelect(Format format, DataMgr.BattleType battleType)
	{
		// The chosen format and battle type are stored globally before the request, and later
		// steps read them back.
		Data.CurrentFormat = format;
		GameMgr.GetIns().GetDataMgr().m_BattleType = battleType;

		// The task is created with false and given the format, so the server returns deck groups
		// for that format.
		DeckInfoTask task = new DeckInfoTask(false);
		task.SetParameter(format);

		//最新のデッキ情報をとる
		UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,
			(result) =>
			{
				// The title is read from m_BattleType when the response arrives, so it reflects
				// the value stored at that time.
				string titleText = DeckSelectUIDialog.GetTitleByBattleType(GameMgr.GetIns().GetDataMgr().m_BattleType);

				bool isSingleFormat = true;
				// The dialog is locked to the single requested format; choosing a deck opens the
				// free or rank confirmation dialog.
				DeckSelectUIDialog.Create(titleText, task.DeckGroupListData, format, DeckSelectUIDialog.eFormatChangeUIType.SingleFormat, isSingleFormat, (dialogBase, deckData) =>
				{
				// デッキが選択された
				FreeAndRankMatchDeckSelectConfirmDialog.Create(dialogBase, deckData, false);
				},
				null);
			}));
	}

	/// <summary>
	/// Ignores taps during a card move, enables the back button, animates card 2 and opens the room
	/// action menu with the fade path.
	/// </summary>
	private void OnPushRoomMatch()
	{
		if (IsCardMoving)
		{
			return;
		}

		Parent.SetBackButtonEnable();
		Parent.SetDefaultBackButtonHandler();

		CardAnimation.OnClicked(CARD_INDEX_ROOM_MATCH, true);

		ShowRoomActionMenu(false);

		MoveCardPanelLeftPosition(_cardPanelRoomMatch);
	}

	#region PartyRoomActionSelect
	// パーティルーム選択
	//　「新しいパーティを作る」「パーティに入る」「観戦する」の選択内容
	//　従来コードでActionMenuと表記だったのでそのまま

	/// <summary>
	/// フリーマッチとランクマッチのカードを表示非表示理
	/// </summary>
	/// <param name="visible">表示するか</param>
	private void SetNotRoomCardPanelVisible(bool visible)
	{
		// Toggles the free and rank cards at once, with no animation.
		_freeMatchCardPanel.gameObject.SetActive(visible);
		_rankMatchCardPanel.gameObject.SetActive(visible);
	}

	/// <summary>
	/// フリーマッチとランクマッチのカードをフェードアウトして非表示処理
	/// </summary>
	private void FadeOutNotRoomCardPanel()
	{
		FadeOutCardPanelAndNonActive(_freeMatchCardPanel);
		FadeOutCardPanelAndNonActive(_rankMatchCardPanel);
	}

	/// <summary>
	/// Controls whether the three room action buttons can be tapped, without hiding them.
	/// </summary>
	private void SetRoomActionButtonEnable(bool isEnabled)
	{
		_roomCreateButton.isEnabled = isEnabled;
		_roomJoinButton.isEnabled = isEnabled;
		_roomWatchButton.isEnabled = isEnabled;
	}

	/// <summary>
	/// Shows or hides the three room action buttons.
	/// </summary>
	private void SetRoomActionButtonGameObjectActive(bool isActive)
	{
		_roomCreateButton.gameObject.SetActive(isActive);
		_roomJoinButton.gameObject.SetActive(isActive);
		_roomWatchButton.gameObject.SetActive(isActive);
	}


	/// <summary>
	/// パーティ作成&パーティ参加の選択画面表示
	/// </summary>
	/// <param name="cutCardPanelAnimation">カードパネルアニメーションを省略するか</param>
	private void ShowRoomActionMenu(bool cutCardPanelAnimation)
	{
		// Opens the create, join and watch menu. With cutCardPanelAnimation, the free and rank
		// cards are hidden at once; otherwise they fade out.
		IsEnableFooterCurrentMenu = true;

		if (cutCardPanelAnimation)
		{
			SetNotRoomCardPanelVisible(false);
		}
		else
		{
			FadeOutNotRoomCardPanel();
		}

		// The room card's handler is removed, so tapping it again does nothing until
		// ShowCardPanelMenu rebinds it.
		_roomMatchButton.onClick.Clear();

		_roomActionRoot.gameObject.SetActive(true);

		SetRoomActionButtonGameObjectActive(true);
		SetRoomActionButtonEnable(true);

		// Buttons and root go back to their saved positions before the appear animation runs.
		RestoreDefaultPosition(_roomCreateButton.gameObject);
		RestoreDefaultPosition(_roomJoinButton.gameObject);
		RestoreDefaultPosition(_roomWatchButton.gameObject);
		RestoreDefaultPosition(_roomActionRoot);

		// FadeOutの残りの可能性あるので戻す
		ResetAlphaAndRemoveTween(_roomCreateButton.gameObject.GetComponent<UISprite>());
		ResetAlphaAndRemoveTween(_roomJoinButton.gameObject.GetComponent<UISprite>());
		ResetAlphaAndRemoveTween(_roomWatchButton.gameObject.GetComponent<UISprite>());

		_roomInviteIconOnJoinButton.gameObject.SetActive(Parent.IsEnableRoomInvite);

		_roomCreateButton.onClick.Clear();
		// The buttons are disabled before anything else, so a second tap cannot start
		// OnPushRoomCreateButton twice.
		_roomCreateButton.onClick.Add(new EventDelegate(() =>
		{
			SetRoomActionButtonEnable(false);

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			OnPushRoomCreateButton(isFadeOut: true);
		}));

		_roomJoinButton.onClick.Clear();
		_roomJoinButton.onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

			// With pending invites, the action buttons fade out and the invite submenu opens;
			// otherwise the ID input dialog opens directly for joining.
			if (Parent.IsEnableRoomInvite)
			{
				SetRoomActionButtonEnable(false);
				FadeOutRoomActionButton(isFadeOut: true);
				ShowRoomJoinMenuExistInvite();
			}
			else
			{
				StartRoomIDInput(false);
			}
		}));

		_roomWatchButton.onClick.Clear();
		_roomWatchButton.onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			// Same ID dialog as joining, but with isWatch true, so the connection uses the watcher
			// position.
			StartRoomIDInput(true);
		}));

		TopBar.SetTitleLabel(Data.SystemText.Get("RoomBattle_0001"));
		AppearAnimationFromRight(_roomActionRoot);

		// Runs after the buttons were enabled above; when full room maintenance is off, it enables
		// them again, and it applies the maintenance plates.
		RefreshRoomActionButtonMaintenancePlate();
	}

	/// <summary>
	/// パーティ作成ボタンが押された時の処理
	/// (ここでTypeの選択ウィンドウへ)
	/// </summary>
	private void OnPushRoomCreateButton(bool isFadeOut)
	{
		// Fresh settings are made on every visit; the 2Pick copy is switched to the room two-pick
		// battle type.
		_roomCreateSetting = new RoomRuleSetting();
		_roomCreateSetting2Pick = new RoomRuleSetting();
		_roomCreateSetting2Pick.BattleParameterInstance.BattleType = ServerBattleType.RoomTwoPick;

		// ローテがメンテ中の場合アンリ初期にする
		if (Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.ROOM_ROTATION))
		{
			// With rotation room maintenance active, a default Rotation deck format is changed to
			// Unlimited.
			if (_roomCreateSetting.BattleParameterInstance.DeckFormat == Format.Rotation)
			{
				_roomCreateSetting.BattleParameterInstance.DeckFormat = Format.Unlimited;
			}
		}

		RefreshRoomTypeSelectBattleButton();

		// Keeps the action buttons from being tapped while the type selector is shown.
		_roomCreateButton.isEnabled = false;
		_roomJoinButton.isEnabled = false;
		_roomWatchButton.isEnabled = false;

		FadeOutRoomActionButton(isFadeOut);

		RestoreDefaultPosition(_roomCreateTypeRoot);

		_roomCreateTypeRoot.SetActive(true);
		AppearAnimationFromRight(_roomCreateTypeRoot);

		_roomCreateNormalBattleButton.gameObject.SetActive(true);
		_roomCreate2PickBattleButton.gameObject.SetActive(true);

		// TypeSelectの左上を戻るウィンドウにする

		List<EventDelegate> tempBackButtonEvent = new List<EventDelegate>(TopBar.BackButton.onClick);

		// The back button's current handlers are copied before being replaced. The new handler
		// stops the type root's tween and restores the copy through BackOnRoomCreateMenu.
		TopBar.SetBackButtonEvent(null, UIManager.ViewScene.None, new EventDelegate(() =>
		{
			RemoveITween(_roomCreateTypeRoot);

			BackOnRoomCreateMenu(tempBackButtonEvent);
		}));
	}

	/// <summary>
	/// パーティ作成or参加ボタンをフェードアウトして非表示
	/// </summary>
	/// <param name="isFadeOut"></param>
	private void FadeOutRoomActionButton(bool isFadeOut)
	{
		// With isFadeOut, the buttons are activated first so the fade runs on visible objects,
		// which it then deactivates; otherwise they are hidden at once.
		if (isFadeOut)
		{
			SetRoomActionButtonGameObjectActive(true);

			FadeUtility.FadeOutObjectAndNonActive(_roomCreateButton.gameObject);
			FadeUtility.FadeOutObjectAndNonActive(_roomJoinButton.gameObject);
			FadeUtility.FadeOutObjectAndNonActive(_roomWatchButton.gameObject);
		}
		else
		{
			SetRoomActionButtonGameObjectActive(false);
		}
	}

	/// <summary>
	/// typeの選択をやめ戻るボタンが押された時
	/// (ActionMenuRootを戻す処理)
	/// </summary>
	/// <param name="tempBackButtonEvent"></param>
	private void BackOnRoomCreateMenu(List<EventDelegate> tempBackButtonEvent)
	{
		// Brings the action buttons back at full alpha, reopens the action menu without the card
		// fade, fades out the two type buttons and restores the saved back button handlers.
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

		_roomCreateButton.gameObject.SetActive(true);
		UISprite roomCreateButtonSprite = _roomCreateButton.GetComponent<UISprite>();
		ResetAlphaAndRemoveTween(roomCreateButtonSprite);

		_roomJoinButton.gameObject.SetActive(true);
		ResetAlphaAndRemoveTween(_roomJoinButton.GetComponent<UISprite>());

		// Reopening the menu rebinds the action buttons and moves them to their saved positions.
		ShowRoomActionMenu(cutCardPanelAnimation: true);

		_roomWatchButton.gameObject.SetActive(true);
		ResetAlphaAndRemoveTween(_roomWatchButton.GetComponent<UISprite>());

		RefreshRoomActionButtonMaintenancePlate();

		// When each fade ends, its type button is deactivated and the create button's panel is
		// refreshed.
		FadeOutObject(_roomCreateNormalBattleButton.gameObject.AddMissingComponent<UITweenAlpha>(), () =>
		{
			_roomCreateNormalBattleButton.gameObject.SetActive(false);
			roomCreateButtonSprite.panel.Refresh();
		});

		FadeOutObject(_roomCreate2PickBattleButton.gameObject.AddMissingComponent<UITweenAlpha>(), () =>
		{
			_roomCreate2PickBattleButton.gameObject.SetActive(false);
			roomCreateButtonSprite.panel.Refresh();
		});

		// Puts back the handler list captured in OnPushRoomCreateButton.
		TopBar.BackButton.onClick = tempBackButtonEvent;
	}

	/// <summary>
	/// パーティルーム選択の際のメンテボタンの非表示関連処理
	/// </summary>
	private void RefreshRoomActionButtonMaintenancePlate()
	{
		//	ルームメニューすべてのメンテコードが返ってきてたらプレートをつける
		if (!Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE))
		{
			// With no full room maintenance, the create and join plates are removed and all three
			// buttons are enabled. With full maintenance, both get plates, and the enabled state
			// is left as it was.
			_roomCreateMaintenancePlate = SetMaintenanceVisible(false, _roomCreateButton, _roomCreateMaintenancePlate, _roomWatchLabel.depth);
			_roomJoinMaintenancePlate = SetMaintenanceVisible(false, _roomJoinButton, _roomJoinMaintenancePlate, _roomWatchLabel.depth);

			_roomCreateButton.isEnabled = true;
			_roomJoinButton.isEnabled = true;
			_roomWatchButton.isEnabled = true;
		}
		else
		{
			_roomCreateMaintenancePlate = SetMaintenanceVisible(true, _roomCreateButton, _roomCreateMaintenancePlate, _roomWatchLabel.depth);
			_roomJoinMaintenancePlate = SetMaintenanceVisible(true, _roomJoinButton, _roomJoinMaintenancePlate, _roomWatchLabel.depth);
		}

		//　観戦メンテ関連
		bool isMaintenanceWatch = false;
		// Watching gets a plate under either watch-only maintenance or full room maintenance.
		if (Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.ROOM_WATCHING_MAINTENANCE) ||
			 Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE))
		{
			isMaintenanceWatch = true;
		}
		_roomWatchMaintenancePlate = SetMaintenanceVisible(isMaintenanceWatch, _roomWatchButton, _roomWatchMaintenancePlate, _roomWatchLabel.depth);
	}

	/// <summary>
	/// typeの選択の時の通常と2Pickボタンの表示更新
	/// </summary>
	private void RefreshRoomTypeSelectBattleButton()
	{
		//通常ボタンについて
		_roomCreateNormalBattleButton.gameObject.SetActive(true);
		// Every entry to the type selector shows the normal button at full alpha, with its tween
		// removed, before it animates in.
		ResetAlphaAndRemoveTween(_roomCreateNormalBattleButton.GetComponent<UISprite>());
		AppearAnimationFromRight(_roomCreateNormalBattleButton.gameObject);

		_roomCreateNormalBattleButton.onClick.Clear();
		_roomCreateNormalBattleButton.onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

			OnClickRoomCreateNormalRule();
		}));

		// タイプ選択のメンテナンス情報が来てたらメンテプレートつける
		bool isMaintenanceNormal = false;
		// Only the room battle maintenance code puts a plate on the normal button.
		if(Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE))
		{
			isMaintenanceNormal = true;
		}
		_roomCreateNormalMaintenancePlate = SetMaintenanceVisible(isMaintenanceNormal, _roomCreateNormalBattleButton, _roomCreateNormalMaintenancePlate, _roomCreateNormalLabel.depth + 1);

		//2ピックボタンも同じ

		_roomCreate2PickBattleButton.gameObject.SetActive(true);
		ResetAlphaAndRemoveTween(_roomCreate2PickBattleButton.GetComponent<UISprite>());

		_roomCreate2PickBattleButton.onClick.Clear();
		_roomCreate2PickBattleButton.onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

			OnClickRoomCreateTwoPick();
		}));

		// 2ピックのメンテナンス情報が来てたらメンテプレートつける
		bool isMaintenanceTwoPick = false;
		// Only the two-pick maintenance code puts a plate on the 2Pick button.
		if (Data.MaintenanceCodeList.Contains(MAINTENANCE_TYPE.ROOM_TWOPICK_MAINTENANCE))
		{
			isMaintenanceTwoPick = true;
		}
		_roomCreate2PickMaintenancePlate = SetMaintenanceVisible(isMaintenanceTwoPick, _roomCreate2PickBattleButton, _roomCreate2PickMaintenancePlate, _roomCreateNormalLabel.depth + 1);
	}

	/// <summary>
	/// プレイ形式，ルールのウィンドウを開く
	/// </summary>
	private void OnClickRoomCreateNormalRule()
	{
		// The deck format comes from the stored room match format preference, cast to Format, and
		// the rule is the last saved room rule.
		_roomCreateSetting.BattleParameterInstance.DeckFormat = (Wizard.Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_FORMAT);
		_roomCreateSetting.BattleParameterInstance.Rule = RoomRuleSelectDialog.GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE,_roomCreateSetting.BattleParameterInstance.Rule);

		RoomRuleSelectDialog dialog;
		RoomRuleSelectDialog.Create(_roomCreateSetting,out dialog,false, false);
		// The decide callback is attached after the dialog has been created, and it continues to
		// OnSelectRoomCreateNormalRule.
		_roomCreateSetting.OnDecide = () => { OnSelectRoomCreateNormalRule(); };
	}

	/// <summary>
	/// ２ピックルール選択ウィンドウを開く
	/// </summary>
	private void OnClickRoomCreateTwoPick()
	{
		_roomCreateSetting2Pick.BattleParameterInstance.Rule = RoomRuleSelectDialog.GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE_2PICK, _roomCreateSetting2Pick.BattleParameterInstance.Rule);
		// The 2Pick rule and format come from their saved preferences; TwoPickFormat.Normal is
		// passed as the fallback format.
		_roomCreateSetting2Pick.BattleParameterInstance.TwoPickFormat = RoomRuleSelectDialog.GetLastTwoPickFormat(PlayerPrefsWrapper.LAST_ROOM_MATCH_FORMAT_2PICK, TwoPickFormat.Normal);

		RoomRuleSelectDialog dialog;
		RoomRuleSelectDialog.Create(_roomCreateSetting2Pick, out dialog,true, false);
		_roomCreateSetting2Pick.OnDecide = () => { OnSelectRoomCreateRule2Pick(); };
	}

	/// <summary>
	/// 通常ルール選択コールバック
	/// </summary>
	private void OnSelectRoomCreateNormalRule()
	{
		// The owner connects with an empty room ID and the rules it chose; watch permissions are
		// copied from the setting.
		var connectParameter = new InitializeParameter(PositionMode.OWNER, _roomCreateSetting.BattleParameterInstance, "");
		connectParameter.IsPermitFriendWatch = _roomCreateSetting.EnableFriendWatch;
		connectParameter.IsPermitGuildWatch = _roomCreateSetting.EnableGuildWatch;
		StartCoroutine(this.JoinRoom(connectParameter, false));
	}

	/// <summary>
	/// ２ピックルール選択コールバック
	/// </summary>
	private void OnSelectRoomCreateRule2Pick()
	{
		// Same as the normal path, but built from the 2Pick setting.
		var connectParameter = new InitializeParameter(PositionMode.OWNER, _roomCreateSetting2Pick.BattleParameterInstance, "");
		connectParameter.IsPermitFriendWatch = _roomCreateSetting2Pick.EnableFriendWatch;
		connectParameter.IsPermitGuildWatch = _roomCreateSetting2Pick.EnableGuildWatch;
		StartCoroutine(this.JoinRoom(connectParameter, false));
	}


	/// <summary>
	/// 招待リストの表示
	/// </summary>
	private void ShowRoomJoinMenuExistInvite()
	{
		// The invite submenu is restored to its saved position, activated and animated in from the
		// right.
		RestoreDefaultPosition(_roomInviteMenuRoot);

		_roomInviteMenuRoot.gameObject.SetActive(true);
		AppearAnimationFromRight(_roomInviteMenuRoot);

		_roomIdInputButtonInInvite.onClick.Clear();
		// Typing a room ID opens the join dialog, with watching turned off.
		_roomIdInputButtonInInvite.onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			StartRoomIDInput(false);
		}));

		// 招待受信ボタン
		_roomInviteReceiveButton.onClick.Clear();
		_roomInviteReceiveButton.onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

			// 招待リストの受信

			InviteGetListTask task = new InviteGetListTask();
			task.SetParameter();
			// Automatic error popups are turned off for this request, and CreateInviteFriendDialog
			// is called with the result code, which it never checks.
			task.SkipAllCuteResultCodeCheckErrorPopup();

			StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect(
				task, CreateInviteFriendDialog));

		}));
	}

	/// <summary>
	/// 招待一覧ダイアログの表示
	/// </summary>
	/// <param name="inResultCode"></param>
	protected void CreateInviteFriendDialog(Cute.NetworkTask.ResultCode inResultCode)
	{
		// A new invite dialog instance is made on every call; Parent is handed in before the
		// friend list is set.
		var inviteDialog = Instantiate(_inviteReceveDialog);
		RoomInviteReceiveDialog roomInviteReceive = inviteDialog.GetComponent<RoomInviteReceiveDialog>();
		roomInviteReceive.MyPageClass = Parent;
		roomInviteReceive.SetFriendList();
	}

	/// <summary>
	/// Opens an extra-large dialog with the ID input. When its decide button is tapped, it connects
	/// as watcher or joiner using the ID typed at that moment; conventionInfo, when given, adds
	/// turn selection and is attached to the connection.
	/// </summary>
	public void StartRoomIDInput(bool isWatch, ConventionInfo conventionInfo = null)
	{
		var systemText = Data.SystemText;

		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);

		dialog.SetSize(DialogBase.Size.XL);
		dialog.SetTitleLabel(systemText.Get("RoomBattle_0006"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
		dialog.onPushButton1 = () =>
		{
			// A joiner passes no rules of its own: Free, Format.Max, TwoPickFormat.None and
			// BattleRule.None, plus the typed ID.
			var connectParameter = new InitializeParameter(isWatch ? RoomConnectController.PositionMode.WATCHER : RoomConnectController.PositionMode.INPUT, new BattleParameter(ServerBattleType.Free, Format.Max, TwoPickFormat.None, RoomConnectController.BattleRule.None, false), _roomInput.InputID);
			if (conventionInfo != null)
			{
				connectParameter.IsEnableTurnSelect = conventionInfo.IsSelectableTurn;
				connectParameter.ConventionInfo = conventionInfo;
			}
			// The join coroutine runs on Parent rather than on this item.
			Parent.StartCoroutine(this.JoinRoom(connectParameter, false));
		};

		// Created after the callback is assigned; the callback reads _roomInput only when tapped,
		// so by then the instance exists.
		_roomInput = IDInput.Create(dialog.gameObject);
		_roomInput.CurrentDialogBase = dialog;
		// The input is set up with 5 as its length argument.
		_roomInput.InitInputID(5);
	}
	#endregion

	#endregion
	#region publicMethod(DeckSelectUI経由用等）

	/// <summary>
	/// スペリワ取得演出で表示されるアイコン状態変化
	/// </summary>
	/// <param name="active"></param>
	public void SpecialWinRewardIconActive(bool active)
	{
		// Lets outside callers toggle the special reward icon after the open animation.
		_rankMatchLayouts.SpecialWinRewardIcon.SetActive(active);
	}

	/// <summary>
	/// BattleCampaignClassの再描画
	/// </summary>
	public void RedrawBattleCampaign()
	{
		// Lets outside callers redraw the battle campaign after a special reward box is opened.
		_battleCampaignClass.RedrawAfterSpecialWinRewardOpened();
	}

	#endregion
	#region joinRoom


	/// <summary>
	///  選ばれた条件のルームへの入室
	/// </summary>
	/// <param name="param">ルーム展開のためのパラメータ</param>
	/// <param name="isInvite">招待から入室してきたか</param>
	public IEnumerator JoinRoom(InitializeParameter param, bool isInvite)
	{
		// 戻るボタン押せなくする
		bool oldBackKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
		// The back button state is captured first, so it can be restored to that state rather than
		// simply turned back on.
		this.TopBar.SetBackButtonEnable(false);

		// 入室中はマイページ更新を止める
		_isStopSendMyPageRefreshTask = true;
		// Yielding the nested IEnumerator waits until JoinRoomSub finishes; my-page refresh stays
		// paused for that whole time.
		yield return JoinRoomSub(param, isInvite);
		_isStopSendMyPageRefreshTask = false;

		// 戻るボタンの状態を戻す
		this.TopBar.SetBackButtonEnable(oldBackKeyEnable);
	}

	private IEnumerator JoinRoomSub(InitializeParameter param, bool isInvite)
	{
		// Shows the loading overlay and marks the battle type as a room battle before connecting;
		// the overlay is closed at the end on every path.
		UIManager.GetInstance().createInSceneCenterLoading(true, false, true, null);
		GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomBattle;
		RoomConnectControllerInstance = new RoomConnectController(param);

		// The connection runs on UIManager's coroutine host, and this coroutine waits for it to
		// finish.
		yield return UIManager.GetInstance().StartCoroutine(RoomConnectControllerInstance.StartConnect(""));
		if (RoomConnectControllerInstance.ConnectRoomResultType == RoomConnectController.ConnectRoomResult.SUCCESS)
		{
			UIManager.GetInstance()._Footer.InviteIconDisp(false);
			// On success, the invite badge in the footer is hidden and the view switches to the
			// room scene.
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room);
		}
		// 招待から入ろうとしたエラー時はアイコン初期化し、招待用メニューを閉じる
		else if (isInvite && Data.Load.data._receiveInviteCount <= 1 && !RoomConnectControllerInstance.IsEnterErrorDeckCount)
		{
			ClearInviteIcon();

			ShowRoomActionMenu(cutCardPanelAnimation: true);

			_roomInviteMenuRoot.gameObject.SetActive(false);
		}

		// Closed after success or failure, so the overlay never stays open after the attempt.
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
	}

	/// <summary>
	/// MyPageの表示中のアイコン初期化
	/// </summary>
	private void ClearInviteIcon()
	{
		// Acts only while the my-page scene is current: it hides all three badges, clears Parent's
		// invites and resets the received count to 0.
		if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.MyPage)
		{
			UIManager.GetInstance()._Footer.InviteIconDisp(false);
			_inviteIconCardPanel.SetActive(false);
			_roomInviteIconOnJoinButton.SetActive(false);
			Parent.RoomInviteClear();
			Data.Load.data._receiveInviteCount = 0;
		}
	}

	#endregion
	#region RatioButton jump

	/// <summary>
	/// フリーマッチ選択に遷移する
	/// </summary>
	public void GoToFreeMatch()
	{
		// Redraws the top menu, resets the cards, slides the free card left and opens its
		// selector, then skips the move animation so the result appears at once.
		ShowCardPanelMenu(false);
		RestoreCardPanelPosition();
		MoveCardPanelLeftPosition(_freeMatchCardPanel.gameObject);

		ShowFreeMatchFormatSelect(true);
		// そのまま完了
		CardAnimation.SkipMoveAnimation();
	}

	/// <summary>
	/// ルーム選択に遷移する
	/// </summary>
	public void GoToRoomMatch()
	{
		// Same jump as GoToFreeMatch, but for the room match card and the action menu.
		ShowCardPanelMenu(false);
		RestoreCardPanelPosition();
		MoveCardPanelLeftPosition(_cardPanelRoomMatch);

		ShowRoomActionMenu(cutCardPanelAnimation: true);
		// そのまま完了
		CardAnimation.SkipMoveAnimation();
	}

	#endregion

	public bool IsStopSendMyPageRefreshTask()
	{
		// Refresh stays paused while a join is running, or while an existing controller reports a
		// node error dialog.
		return _isStopSendMyPageRefreshTask || (RoomConnectControllerInstance != null && RoomConnectControllerInstance.IsExistNodeErrorDialog());
	}
}

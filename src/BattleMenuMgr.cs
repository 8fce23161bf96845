/*
 * Builds, fills and animates the in-battle pause menu. DisplayBattleMenu first calls
 * InitializeBattleMenu, which fills both user panels from DataMgr, NetworkUserInfoData,
 * PlayerStaticData or puzzle master data, depending on whether the match is watched, networked, a
 * puzzle or a quest. InitializeBattleMenu also stores each panel's resting position in defPosDict
 * and moves the panels off it. DisplayBattleMenu then tweens the panels back to those positions,
 * fades everything in, and wires either the quest or the default button set. Each button plays a
 * sound effect and then runs the caller's action, and every action except the setting button's is
 * paired with destroying the menu; Close reuses the active back button's handlers.
 */
using Cute;
using static Global;
using Grove.Gui;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.View;
using Wizard.RoomMatch;

/// <summary>
/// Pause menu popup shown during a battle; its panel contents are rebuilt on every
/// DisplayBattleMenu call rather than cached.
/// </summary>
public class BattleMenuMgr : NonDialogPopup
{
	[SerializeField] private GameObject UserPanel;					// ユーザー情報パネルのオブジェクト親
	[SerializeField] private NguiObjs   UserPanelP;					// ユーザー情報パネルのNguiObjs（自分）
	[SerializeField] private NguiObjs 	UserPanelE;					// ユーザー情報パネルのNguiObjs（対戦相手）
	[SerializeField] private GameObject CharPanelP;					// キャラパネルのオブジェクト親（自分側）
	[SerializeField] private GameObject CharPanelE;					// キャラパネルのオブジェクト親（対戦相手側）
	[SerializeField] private UITexture 	CharTextureP;				// キャラテクスチャ（自分）
	[SerializeField] private UITexture 	CharTextureE;				// キャラテクスチャ（対戦相手）
	[SerializeField] private GameObject _roomIDRoot;                // 部屋のIDオブジェクト
	[SerializeField] private UILabel    _roomIDLabel;               // 部屋のIDテキスト
	[SerializeField] private GameObject _winnerRewardRoot;          // 賞品のオブジェクト
	[SerializeField] private UISprite   _winnerRewardBox;           // 賞品の宝箱
	[SerializeField] private UILabel    _winnerRewardNameLabel;     // 賞品の名前
	[SerializeField] private GameObject _vsRoot;                    // VSのオブジェクト
	[SerializeField] private GameObject _ratingRoot;                //レーティングのオブジェクト

	[SerializeField] private GameObject _backSpriteRoot;            // 背景のオブジェクト
	[SerializeField] private UIButton _backSpriteButton;            // 背景非表示用ボタンの表示

	[SerializeField] private GameObject _defaultMenuRoot;           // 戦いを終えるボタンオブジェクト
	[SerializeField] private GameObject _titleLine;					// タイトル用ライン
	[SerializeField] private GameObject _titleLineWithFormat;		// フォーマット表示時用のタイトルライン
	[SerializeField] private UILabel	_formatLabel;               //フォーマット名
	[SerializeField] private UISprite	_formatIcon;				// フォーマットアイコン
	[SerializeField] private UILabel	_tsRotaionFormatLabel;		// テンシブ式フォーマット名
	[SerializeField] private UIButton	_retireButton;				// 戦いを終えるボタン
	[SerializeField] private UILabel	_retireButtonLabel;         // 戦いを終えるボタンテキスト
	[SerializeField] private UIButton	_settingButton;				// 設定ボタン
	[SerializeField] private UILabel	_settingButtonLabel;        // 設定ボタンテキスト
	[SerializeField] private UIButton	_backButton;				// 戻るボタン
	[SerializeField] private UILabel	_backButtonLabel;			// 戻るボタンテキスト

	[SerializeField] private GameObject _questMenuRoot;             // クエストメニューのオブジェクト
	[SerializeField] private UIButton   _questRetireButton;         // クエスト時の戦いを終えるボタン
	[SerializeField] private UILabel    _questRetireButtonLabel;    // クエスト時の戦いを終えるボタンテキスト
	[SerializeField] private UIButton   _questSettingButton;         // クエスト時の設定ボタン
	[SerializeField] private UILabel    _questSettingButtonLabel;    // クエスト時の設定ボタンテキスト
	[SerializeField] private UIButton   _questBackButton;           // クエスト時の戻るボタン
	[SerializeField] private UILabel    _questBackButtonLabel;      // クエスト時の戻るボタンテキスト
	[SerializeField] private UIButton   _questMissionButton;        // クエストミッションボタン
	[SerializeField] private UILabel    _questMissionButtonLabel;   // クエストミッションボタンテキスト

	[SerializeField] private GameObject _questMissionDialogPrefab;  // クエストミッションダイアログのPrefab
	public GameObject QuestMissionDialogPrefab { get { return _questMissionDialogPrefab; } }

	/// <summary>
	/// The plain class displays; the WithSubClass variants and their grids are used only when
	/// DataMgr reports a sub class id for that side.
	/// </summary>
	[SerializeField] private ClassInfoParts _classInfoP;
	[SerializeField] private ClassInfoParts _classInfoE;
	[SerializeField] private ClassInfoParts _classInfoWithSubClassP;
	[SerializeField] private ClassInfoParts _classInfoWithSubClassE;
	[SerializeField] private FlexibleGrid _subClassGridP;
	[SerializeField] private FlexibleGrid _subClassGridE;
	/// <summary>
	/// Shown only when that side has no sub class but DataMgr returns MyRotation info; otherwise
	/// InitializeBattleMenu leaves it hidden.
	/// </summary>
	[SerializeField] private MyRotationParts _myRotationInfoP;
	[SerializeField] private MyRotationParts _myRotationInfoE;

	/// <summary>
	/// Filled by InitializeBattleMenu under the keys "UserPanel", "CharPanelP" and "CharPanelE" and
	/// read by DisplayBattleMenu as tween targets, so a lookup before the first
	/// InitializeBattleMenu call would throw KeyNotFoundException.
	/// </summary>
	private Dictionary<string, Vector3> defPosDict = new Dictionary<string, Vector3>();		// オブジェクトの定位置格納用

	/// <summary>
	/// 開くトゥイーンかかる時間
	/// </summary>
	public const float OPEN_DURATION_TIME = 0.3f;

	/// <summary>
	/// バトルメニュー表示
	/// </summary>
	/// <param name="retireAction">降参ボタン</param>
	/// <param name="settingAction">設定ボタン</param>
	/// <param name="backAction">戻るボタン</param>
	public void DisplayBattleMenu(Action retireAction, Action settingAction, Action backAction, Action questMissionAction)
	{
		// Must run before the MoveTo calls: it records the resting positions and displaces the
		// panels (user panel 50 units down, player character 300 left, enemy character 300 right),
		// so the tweens below slide them back into place.
		InitializeBattleMenu();
		iTween.MoveTo(UserPanel, iTween.Hash("position", defPosDict["UserPanel"], "time", OPEN_DURATION_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(CharPanelP, iTween.Hash("position", defPosDict["CharPanelP"], "time", OPEN_DURATION_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(CharPanelE, iTween.Hash("position", defPosDict["CharPanelE"], "time", OPEN_DURATION_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		// A zero-length tween to alpha 0 followed by a tween to 1 over OPEN_DURATION_TIME makes
		// the panel fade in from fully invisible, whatever alpha it had before.
		TweenAlpha.Begin(UserPanel, 0f, 0);			// Alpha値トゥイーンで最初は見えないように
		TweenAlpha.Begin(UserPanel, OPEN_DURATION_TIME, 1f);		// Alpha値トゥイーンで見えるように
		// The quest layout is chosen only for quest battle types that are not puzzles, boss rush
		// quests or secret boss quests; those three fall through to the default layout.
		if (IsQuestBattle &&
			!BattleManagerBase.GetIns().IsPuzzleMgr && // PuzzleMgrだったらクエストではないため
			GameMgr.GetIns().GetDataMgr().m_BattleType != DataMgr.BattleType.BossRushQuest &&
			GameMgr.GetIns().GetDataMgr().m_BattleType != DataMgr.BattleType.SecretBossQuest)
		{
			// クエスト時メニュー
			SetupQuestButtonMenu(retireAction, settingAction, backAction, questMissionAction);
		}
		else
		{
			// クエスト以外のメニュー
			SetupDefaultButtonMenu(retireAction, settingAction, backAction);
		}
		// The whole popup and its background fade in the same way, in step with the panel tweens.
		TweenAlpha.Begin(gameObject, 0f, 0); // Alpha値トゥイーンで最初は見えないように
		TweenAlpha.Begin(gameObject, OPEN_DURATION_TIME, 1f); // Alpha値トゥイーンで見えるように
		TweenAlpha.Begin(_backSpriteRoot.gameObject, 0f, 0); // Alpha値トゥイーンで最初は見えないように
		TweenAlpha.Begin(_backSpriteRoot.gameObject, OPEN_DURATION_TIME, 1f); // Alpha値トゥイーンで見えるように
	}

	/// <summary>
	/// Queries DataMgr on each access; it decides both the button layout and the extra downward
	/// offset of the user panel.
	/// </summary>
	private bool IsQuestBattle { get { return GameMgr.GetIns().GetDataMgr().IsQuestBattleType(); } }

	/// <summary>
	/// バトルメニュー初期処理
	/// </summary>
	private void InitializeBattleMenu()
	{
		// 対戦中のデータ取得
		DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
		// Supplies the self and opponent data used for watched and network battles; offline
		// opponents come from DataMgr instead.
		NetworkUserInfoData netWorkInfo = GameMgr.GetIns().GetNetworkUserInfoData();
		PuzzleQuestData currentPuzzleQuestData = null;
		var isPuzzle = BattleManagerBase.GetIns().IsPuzzleMgr;
		// First throws InvalidOperationException if no puzzle quest matches PuzzleQuestId; the
		// lookup and every later use of currentPuzzleQuestData happen only when isPuzzle is true.
		if (isPuzzle) currentPuzzleQuestData = Data.Master.PuzzleQuestDataList
			.First((data) => { return data.Id == GameMgr.GetIns().GetDataMgr().PuzzleQuestId; });

		// ユーザー名表示

		// 自分の名前
		string userNameString = PlayerStaticData.UserName.ToString();
		// When watching, the self name comes from the network info instead of the local profile.
		if (GameMgr.GetIns().IsWatchBattle) userNameString = netWorkInfo.GetSelfName();
		UserPanelP.labels[0].text = userNameString;
		// 相手の名前
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			// Network opponents' names pass through VideoHostingUtil.GetUserNameHidden; offline
			// opponents show the enemy character's name.
			UserPanelE.labels[0].text = VideoHostingUtil.GetUserNameHidden(netWorkInfo.GetOpponentName().ToString());
		}
		else
		{
			UserPanelE.labels[0].text = dataMgr.GetEnemyCharaData().chara_name;
		}

		// ポイント表示
		if (dataMgr.m_BattleType == DataMgr.BattleType.RankBattle)
		{
			// Points are shown only in rank battles: master point for master rank, otherwise
			// battle point.
			if (PlayerStaticData.IsMasterRankCurrentFormat())
			{
				UserPanelP.labels[1].text = PlayerStaticData.UserMasterPointCurrentFormat().ToString();
			}
			else
			{
				int battlePoint = PlayerStaticData.UserBattlePointCurrentFormat();
				// Only the non-master branch substitutes the watched player's network battle
				// point.
				if (GameMgr.GetIns().IsWatchBattle) battlePoint = netWorkInfo.GetSelfBattlePoint();
				UserPanelP.labels[1].text = battlePoint.ToString();
			}

			if (netWorkInfo.GetOpponentIsMasterRank())
			{
				UserPanelE.labels[1].text = netWorkInfo.GetOpponentMasterPoint().ToString();
			}
			else
			{
				UserPanelE.labels[1].text = netWorkInfo.GetOpponentBattlePoint().ToString();
			}
		}
		else
		{
			// Every other battle type hides both point labels.
			UserPanelP.labels[1].gameObject.SetActive(false);
			UserPanelE.labels[1].gameObject.SetActive(false);
		}

		// 自分のエンブレムを表示
		if (GameMgr.GetIns().IsWatchBattle)
		{
			// 観戦時
			UserPanelP.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(netWorkInfo.GetSelfEmblemId().ToString(), ResourcesManager.AssetLoadPathType.Emblem_M));
		}
		else if (isPuzzle)
		{
			// Puzzle
			UserPanelP.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(
				Cute.Toolbox.ResourcesManager.GetAssetTypePath(currentPuzzleQuestData.PlayerEmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_M));
		}
		else
		{
			// 通常
			PlayerStaticData.AttachUserEmblemTexture(UserPanelP.textures[0], PlayerStaticData.EmblemTexSize.M);
		}

		// 相手のエンブレムを表示
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			// Network opponents use the emblem id sent over the network, loaded as a medium emblem
			// asset.
			UserPanelE.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(netWorkInfo.GetOpponentEmblemId().ToString(), ResourcesManager.AssetLoadPathType.Emblem_M));
		}
		else
		{
			// Fallback id kept when none of the branches below match, as in an offline practice or
			// story battle.
			int enemyEmblemId = 100000000;
			if (isPuzzle)
			{
				// Puzzle
				enemyEmblemId = currentPuzzleQuestData.EnemyEmblemId;
			}
			else if (dataMgr.m_BattleType == DataMgr.BattleType.Quest)
			{
				enemyEmblemId = dataMgr.QuestBattleData.EmblemId;
			}
			else if (dataMgr.m_BattleType == DataMgr.BattleType.BossRushQuest
				|| dataMgr.m_BattleType == DataMgr.BattleType.SecretBossQuest)
			{
				enemyEmblemId = dataMgr.BossRushBattleData.EmblemId;
			}
			//エンブレムの画像をダウンロードしている場合かどうか
			var path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemyEmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_M, false);
			if (Cute.Toolbox.ResourcesManager.IsLoadedAssetBundle(path))
			{
				UserPanelE.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemyEmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_M));
			}
			else
			{
				UserPanelE.textures[0].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemyEmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_M));
			}
		}

		// 自分の段位画像を表示
		if (GameMgr.GetIns().IsWatchBattle)
		{
			// Puzzle battles draw the player degree at MIDDLE size; watched and normal battles use
			// SMALL.
			DegreeHelper.InitializeDegree(UserPanelP.textures[1], netWorkInfo.GetSelfDegreeId(), DegreeHelper.DegreeType.SMALL);
		}
		else if (isPuzzle)
		{
			DegreeHelper.InitializeDegree(UserPanelP.textures[1], currentPuzzleQuestData.PlayerDegreeId, DegreeHelper.DegreeType.MIDDLE);
		}
		else
		{
			DegreeHelper.InitializeDegree(UserPanelP.textures[1], PlayerStaticData.UserDegreeID, DegreeHelper.DegreeType.SMALL);
		}

		// 相手の段位を表示
		int degreeId;
		// The degree id is chosen by priority: network first, then puzzle, quest, boss rush or
		// secret boss, and otherwise the practice difficulty.
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			degreeId = netWorkInfo.GetOpponentDegreeId();
		}
		else if (isPuzzle)
		{
			degreeId = currentPuzzleQuestData.EnemyDegreeId;
		}
		else if (dataMgr.m_BattleType == DataMgr.BattleType.Quest)
		{
			degreeId = dataMgr.QuestBattleData.DegreeId;
		}
		else if (dataMgr.m_BattleType == DataMgr.BattleType.BossRushQuest
			|| dataMgr.m_BattleType == DataMgr.BattleType.SecretBossQuest)
		{
			degreeId = dataMgr.BossRushBattleData.DegreeId;
		}
		else
		{
			degreeId = dataMgr.PracticeDifficultyDegreeId;
		}
		// 以下の条件の時は段位を設定しない
		// Practiceで通常の対戦
		// Questで段位がない（-1）
		// Storyで段位を隠している
		if (dataMgr.m_BattleType == DataMgr.BattleType.Practice && dataMgr.PracticeDifficultyDegreeId == -1 && !isPuzzle)
		{
			// NOT SET
		}
		else if (dataMgr.IsQuestBattleType() && degreeId == -1)
		{
			// NOT SET
		}
		else
		{
			// Storyモードは敵の段位を隠す
			if (dataMgr.m_BattleType != DataMgr.BattleType.Story)
			{
				// Reached only when the degree is meaningful and the battle is not Story, for
				// example not for a Quest whose DegreeId is -1.
				DegreeHelper.InitializeDegree(UserPanelE.textures[1], degreeId, DegreeHelper.DegreeType.SMALL);
			}
		}
		// The degree texture object is switched on in every case, including when InitializeDegree
		// was skipped above.
		UserPanelE.textures[1].gameObject.SetActive(true); // 段位表示設定

		// 自分のランク画像を表示
		if (dataMgr.m_BattleType != DataMgr.BattleType.Practice &&
			dataMgr.m_BattleType != DataMgr.BattleType.Story &&
			dataMgr.m_BattleType != DataMgr.BattleType.Quest &&
			dataMgr.m_BattleType != DataMgr.BattleType.BossRushQuest &&
			dataMgr.m_BattleType != DataMgr.BattleType.SecretBossQuest)
		{
			// While watching, or while the player's rank texture is still unassigned, the icon is
			// loaded from the network self rank padded to two digits (rank 5 gives "05");
			// otherwise PlayerStaticData attaches it.
			if (GameMgr.GetIns().IsWatchBattle || UserPanelP.textures[2].mainTexture == null)
			{
				UserPanelP.textures[2].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(netWorkInfo.GetSelfRank().ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S)) as UnityEngine.Texture;
			}
			else
			{
				PlayerStaticData.AttachUserRankTexture(UserPanelP.textures[2], PlayerStaticData.RankTexSize.S);
			}
			// The opponent rank icon is always read from network info with the same two-digit
			// padding.
			UserPanelE.textures[2].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(netWorkInfo.GetOpponentRank().ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S)) as UnityEngine.Texture;
		}
		else
		{
			// Practice, story and every quest type hide both rank icons.
			UserPanelP.textures[2].gameObject.SetActive(false);
			UserPanelE.textures[2].gameObject.SetActive(false);
		}

		// 自分の国旗
		if (GameMgr.GetIns().IsWatchBattle)
		{
			UIUtil.SetCountryTexture(UserPanelP.textures[3], netWorkInfo.GetSelfCountryCode());
		}
		else
		{
			// A null or empty country code hides the player flag and clears its texture.
			bool isSetted = !string.IsNullOrEmpty(PlayerStaticData.UserCountryCode);
			UserPanelP.textures[3].gameObject.SetActive(isSetted);
			if (isSetted)
			{
				PlayerStaticData.AttachUserCountryTexture(UserPanelP.textures[3], PlayerStaticData.CountryTexSize.M);
			}
			else
			{
				UserPanelP.textures[3].mainTexture = null;
			}
		}

		//相手の国旗
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			UIUtil.SetCountryTexture(UserPanelE.textures[3], netWorkInfo.GetOpponentCountryCode());
		}
		// 国旗が取得できない時は国旗を表示しない
		else
		{
			// Offline opponents never show a flag.
			UserPanelE.textures[3].gameObject.SetActive(false);
			UserPanelE.textures[3].mainTexture = null;
		}

		// 自分のクラス
		_myRotationInfoP.gameObject.SetActive(false);
		int subClassId;
		// With a sub class, the sub-class variant carries the class display; otherwise the plain
		// parts are filled and the variant is hidden.
		if (dataMgr.TryGetPlayerSubClassId(out subClassId))
		{
			SetClassInfoWithSubClass(dataMgr.GetPlayerCharaData(), netWorkInfo.GetSelfChaosId(), subClassId, _classInfoP, _classInfoWithSubClassP, _subClassGridP);
		}
		else
		{
			MyRotationInfo myRotationInfo;
			if (dataMgr.TryGetPlayerMyRotationInfo(out myRotationInfo))
			{
				_myRotationInfoP.gameObject.SetActive(true);
				_myRotationInfoP.SetMyRotationInfo(myRotationInfo);
				_myRotationInfoP.Reposition();
			}
			_classInfoP.InitByCharaPrm(dataMgr.GetPlayerCharaData(), netWorkInfo.GetSelfChaosId());
			_classInfoWithSubClassP.gameObject.SetActive(false);
		}

		// 相手のクラス
		_myRotationInfoE.gameObject.SetActive(false);
		// The opponent side follows the same rules as the player side, using the opponent chaos id
		// from network info.
		int subClassIdEnemy;
		if (dataMgr.TryGetEnemySubClassId(out subClassIdEnemy))
		{
			SetClassInfoWithSubClass(dataMgr.GetEnemyCharaData(), netWorkInfo.GetOpponentChaosId(), subClassIdEnemy, _classInfoE, _classInfoWithSubClassE, _subClassGridE);
		}
		else
		{
			MyRotationInfo myRotationInfo;
			if (dataMgr.TryGetEnemyMyRotationInfo(out myRotationInfo))
			{
				_myRotationInfoE.gameObject.SetActive(true);
				_myRotationInfoE.SetMyRotationInfo(myRotationInfo);
				_myRotationInfoE.Reposition();
			}
			_classInfoE.InitByCharaPrm(dataMgr.GetEnemyCharaData(), netWorkInfo.GetOpponentChaosId());
			_classInfoWithSubClassE.gameObject.SetActive(false);
		}

		// 自分のスキンを表示
		var battleManagerBase = BattleManagerBase.GetIns();
		// Skin ids are padded to two digits, and an evolved skin switches to the evolution asset
		// type.
		var playerSkinId = dataMgr.GetPlayerSkinId().ToString("00");
		var assetTypePlayer = (battleManagerBase.BattlePlayer.IsSkinEvolved)
			? Cute.ResourcesManager.AssetLoadPathType.Battle_SD_Evolution_Skin
			: Cute.ResourcesManager.AssetLoadPathType.Battle_SD_Skin;
		var playerClassAssetName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerSkinId, assetTypePlayer, false);
		// An already loaded bundle is assigned at once; otherwise the texture appears only after
		// the asynchronous load finishes, which can be after the menu has opened.
		if (Cute.Toolbox.ResourcesManager.IsLoadedAssetBundle(playerClassAssetName))
		{
			CharTextureP.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerSkinId, assetTypePlayer));
		}
		else
		{
			// The coroutine runs on this component, so destroying the menu before the load
			// completes stops it and the callback never runs.
			StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(playerClassAssetName, () =>
			{
				//追加ロードしたバトル用のアセットのパスを追加
				Cute.Toolbox.ResourcesManager.BattleListAssetPathList.Add(playerClassAssetName);
				// The path is recorded in BattleListAssetPathList before the texture is set from
				// the newly loaded bundle.
				CharTextureP.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerSkinId, assetTypePlayer));
			}));
		}

		// 相手のスキンを表示
		var enemySkinId = dataMgr.GetEnemySkinId().ToString("00");
		var assetTypeEnemy = (battleManagerBase.BattleEnemy.IsSkinEvolved)
			? Cute.ResourcesManager.AssetLoadPathType.Battle_SD_Evolution_Skin
			: Cute.ResourcesManager.AssetLoadPathType.Battle_SD_Skin;
		var enemyClassAssetName = Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemySkinId, assetTypeEnemy, false);
		if (Cute.Toolbox.ResourcesManager.IsLoadedAssetBundle(enemyClassAssetName))
		{
			CharTextureE.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemySkinId, assetTypeEnemy));
		}
		else
		{
			StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(enemyClassAssetName, () =>
			{
				//追加ロードしたバトル用のアセットのパスを追加
				Cute.Toolbox.ResourcesManager.BattleListAssetPathList.Add(enemyClassAssetName);
				CharTextureE.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemySkinId, assetTypeEnemy));
			}));
		}

		// 公式アカウントのアイコン
		var isPlayerOfficialUser = GameMgr.GetIns().IsWatchBattle ? netWorkInfo.GetSelfIsOfficialUser() : PlayerStaticData.IsOfficialUserDisplay;
		// An offline opponent never shows the official account icon.
		var isEnemyOfficialUser = GameMgr.GetIns().IsNetworkBattle ? netWorkInfo.GetOpponentIsOfficialUser() : false;
		UserPanelP.gameObject.GetComponent<BattleMenuUserPanel>().SetActiveOfficialUserIconSprite(isPlayerOfficialUser);
		UserPanelE.gameObject.GetComponent<BattleMenuUserPanel>().SetActiveOfficialUserIconSprite(isEnemyOfficialUser);

		// 座標系の調整
		defPosDict["UserPanel"] = UserPanel.transform.localPosition + (IsQuestBattle ? new Vector3(0f, -7f, 0f) : Vector3.zero);
		defPosDict["CharPanelP"] = CharPanelP.transform.localPosition;
		defPosDict["CharPanelE"] = CharPanelE.transform.localPosition;

		// The offsets here are what the DisplayBattleMenu MoveTo calls undo over
		// OPEN_DURATION_TIME.
		UserPanel.transform.localPosition = defPosDict["UserPanel"] + Vector3.down * 50f;
		CharPanelP.transform.localPosition = defPosDict["CharPanelP"] + Vector3.left * 300f;
		CharPanelE.transform.localPosition = defPosDict["CharPanelE"] + Vector3.right * 300f;
		TweenAlpha.Begin(UserPanel, 0f, 0); // Alpha値トゥイーンで最初は見えないように
		// When the enemy's skill reverse value is 0, a uvRect with x 1 and width -1 mirrors the
		// enemy texture horizontally.
		if (dataMgr.GetEnemyBattleSkillReverse() == 0)
		{
			// ビルボードの反転
			CharTextureE.uvRect = new Rect(1, 0, -1, 1);
		}

		_SetupRoomIDObj();
		SetupRankWinnerReward();

		// The rating object is shown only when the text language is Korean.
		if (CustomPreference.GetTextLanguage() == LANG_TYPE.Kor.ToString()) _ratingRoot.SetActive(true);
		else _ratingRoot.SetActive(false);
	}

	/// <summary>
	/// Shows the sub-class variant and blanks the default part's class name, but does not hide the
	/// default part. It then fills the variant, casts subClassId straight to ClanType, and sizes
	/// the variant in the grid against the default label's width.
	/// </summary>
	private static void SetClassInfoWithSubClass(ClassCharacterMasterData charaData, int chaosId, int subClassId, ClassInfoParts defaultClassInfoParts, ClassInfoParts classInfoParts, FlexibleGrid grid)
	{
		classInfoParts.gameObject.SetActive(true);
		defaultClassInfoParts.ClassNameLabel.text = string.Empty;
		classInfoParts.InitByCharaPrm(charaData, chaosId);
		classInfoParts.SetSubClass((CardBasePrm.ClanType)subClassId);
		UIUtil.AdjustClassInfoPartsSize(classInfoParts, grid, defaultClassInfoParts.ClassNameLabel.width);
	}

	/// <summary>
	/// 部屋IDのオブジェクトをセットする
	/// </summary>
	private void _SetupRoomIDObj()
	{
		// Hidden first so that every early return below leaves the room ID hidden.
		_roomIDRoot.SetActive(false);
		// Replays and non-room battles never show a room ID.
		if (GameMgr.GetIns().IsReplayBattle) return;
		if (!GameMgr.GetIns().GetDataMgr().IsRoomBattleType()) return;
		// A live room connection shows its ID once gathering has ended; without a connection,
		// recovery info that is not a gathering room falls back to the ID stored in preferences.
		if (RoomBase.IsConnectControllerActive())
		{
			if (!RoomBase.ConnectController.IsGathering)
			{
				_roomIDRoot.SetActive(true);
				// The "00000" format pads to five digits, so 42 is displayed as "00042".
				_roomIDLabel.text = string.Format("{0:00000}", RoomBase.ConnectController.DisplayRoomID);
			}
		}
		else if (Wizard.Data.BattleRecoveryInfo != null && !Wizard.Data.BattleRecoveryInfo.IsGatheringRoom)
		{
			_roomIDRoot.SetActive(true);
			_roomIDLabel.text = string.Format("{0:00000}", PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_DISPLAY_ID));
		}
	}

	/// <summary>
	/// ランク戦の勝者報酬のオブジェクトをセットする
	/// </summary>
	private void SetupRankWinnerReward()
	{
		// ランク戦
		if (!(GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.RankBattle
			||GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.TwoPick))
		{
			// Only rank battles and two pick battles show a winner reward.
			return;
		}
		
		// The reward object is cached on GameMgr; when it is missing, it is rebuilt from
		// preferences only if a non-zero grade and a non-empty reward string are both stored.
		RankWinnerReward rankWinnerReward = GameMgr.GetIns()._rankWinnerReward;
		if(rankWinnerReward == null)
		{
			int grade = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE);
			string rewardString = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING);
			if (grade != 0 && rewardString != "")
			{
				GameMgr.GetIns()._rankWinnerReward = UIManager.GetInstance().createRankWinnerReward();
				GameMgr.GetIns()._rankWinnerReward.SetInfomation(grade, rewardString);
				// The rebuilt object is kept inactive; this menu reads only its data.
				GameMgr.GetIns()._rankWinnerReward.gameObject.SetActive(false);
				rankWinnerReward = GameMgr.GetIns()._rankWinnerReward;
			}
			else
				_winnerRewardRoot.SetActive(false);
		}
		// With a reward, the reward box and name replace the VS object in the panel.
		if (rankWinnerReward != null)
		{
			UIManager.GetInstance().AttachAtlas(_winnerRewardRoot, true);
			_winnerRewardNameLabel.text = rankWinnerReward.RewardString;
			_winnerRewardBox.spriteName = rankWinnerReward.GetBoxSpriteName();
			_winnerRewardBox.transform.localPosition = rankWinnerReward.GetBattleMenuBoxPosition();
			_winnerRewardRoot.SetActive(true);
			_vsRoot.SetActive(false);
		}
	}

	/// <summary>
	/// 通常時のメニューボタン設定
	/// </summary>
	/// <param name="retireAction">降参ボタン</param>
	/// <param name="settingAction">設定ボタン</param>
	/// <param name="backAction">戻るボタン</param>
	private void SetupDefaultButtonMenu(Action retireAction, Action settingAction, Action backAction)
	{
		_defaultMenuRoot.SetActive(true); // 戦いを終えるボタン表示
		_questMenuRoot.SetActive(false); // クエストメニュー非表示
		// The format title line is used only when a current format is set (not Max) and the battle
		// type allows format icons.
		if (Data.CurrentFormat != Format.Max && DataMgr.IsEnableFormatIconBattleType(GameMgr.GetIns().GetDataMgr().m_BattleType))
		{
			_titleLine.SetActive(false);
			_titleLineWithFormat.SetActive(true);

			// The TeinsiveRotated format shown in Japanese uses its own label with no icon; every
			// other combination uses the normal label and icon.
			if (Data.CurrentFormat != Format.TeinsiveRotated || CustomPreference.GetTextLanguage() != LANG_TYPE.Jpn.ToString())
			{
				_formatLabel.gameObject.SetActive(true);
				_formatIcon.gameObject.SetActive(true);
				_tsRotaionFormatLabel.gameObject.SetActive(false);
				_formatLabel.text = UIUtil.GetFormatName(Data.CurrentFormat);
				_formatIcon.spriteName = UIUtil.GetFormatSmallSpriteName(Data.CurrentFormat);
			}
			else
			{
				_formatLabel.gameObject.SetActive(false);
				_formatIcon.gameObject.SetActive(false);
				_tsRotaionFormatLabel.gameObject.SetActive(true);
				_tsRotaionFormatLabel.text = UIUtil.GetFormatName(Data.CurrentFormat);
			}
			
			// The format layout moves the retire button down 5 units.
			UIUtil.AddPositionY(_retireButton.transform, -5f);
		}
		else
		{
			_titleLine.SetActive(true);
			_titleLineWithFormat.SetActive(false);
			_formatLabel.gameObject.SetActive(false);
			_formatIcon.gameObject.SetActive(false);
			_tsRotaionFormatLabel.gameObject.SetActive(false);
		}

		// 戦いを終えるボタン
		SetButton(_retireButton, _retireButtonLabel, GetRetireButtonText(), () =>
		{
			// Destroy is deferred by Unity to the end of the frame, so the caller's action still
			// runs after the menu is marked for destruction.
			Destroy(gameObject);
			retireAction();
		}, Se.TYPE.SYS_BTN_DECIDE);

		// 設定ボタン
		SetButton(_settingButton, _settingButtonLabel, Data.SystemText.Get("Common_0209"), () =>
		{
			Destroy(gameObject);
			settingAction();
		}, Se.TYPE.SYS_BTN_DECIDE);

		// 戻るボタン
		SetButton(_backButton, _backButtonLabel, Data.SystemText.Get("Battle_0406"), () =>
		{
			// The back button runs its action before destroying the menu, the reverse of the other
			// buttons.
			backAction();
			Destroy(gameObject);
		}, Se.TYPE.SYS_BTN_CANCEL);

		// 背景非表示用ボタンの登録
		this._backSpriteButton.onClick.Add(new EventDelegate(Close));
	}

	/// <summary>
	/// クエスト時のメニューボタン設定
	/// </summary>
	/// <param name="retireAction">降参ボタン</param>
	/// <param name="settingAction">設定ボタン</param>
	/// <param name="backAction">戻るボタン</param>
	private void SetupQuestButtonMenu(Action retireAction, Action settingAction, Action backAction, Action questMissionAction)
	{
		// Only one of the two button roots is active at a time, which Close relies on to pick the
		// back handler.
		_defaultMenuRoot.SetActive(false); // 降参ボタン非表示
		_questMenuRoot.SetActive(true); // クエストメニュー表示

		// 戦いを終えるボタン
		SetButton(_questRetireButton, _questRetireButtonLabel, GetRetireButtonText(), () =>
		{
			Destroy(this.gameObject);
			retireAction.Invoke();
		}, Se.TYPE.SYS_BTN_DECIDE);

		// 設定ボタン
		SetButton(_questSettingButton, _questSettingButtonLabel, Data.SystemText.Get("Common_0209"), () =>
		{
			Destroy(this.gameObject);
			settingAction.Invoke();
		}, Se.TYPE.SYS_BTN_DECIDE);

		// 戻るボタン
		SetButton(_questBackButton, _questBackButtonLabel, Data.SystemText.Get("Battle_0406"), () =>
		{
			backAction.Invoke();
			Destroy(this.gameObject);
		}, Se.TYPE.SYS_BTN_CANCEL);

		// クエストミッションボタン
		SetButton(_questMissionButton, _questMissionButtonLabel, Data.SystemText.Get("Quest_0013"), () =>
		{
			// The mission button exists only in the quest layout and closes the menu before
			// opening the mission flow through the caller's action.
			Destroy(this.gameObject);
			questMissionAction.Invoke();
		}, Se.TYPE.SYS_BTN_DECIDE);

		// 背景非表示用ボタンの登録
		this._backSpriteButton.onClick.Add(new EventDelegate(Close));
	}

	/// <summary>
	/// Replay takes priority over watch mode; a normal battle keeps the default retire text.
	/// </summary>
	private string GetRetireButtonText()
	{
		string retireText = Data.SystemText.Get("Common_0051");
		if (GameMgr.GetIns().IsReplayBattle) retireText = Data.SystemText.Get("Common_0149");
		else if (GameMgr.GetIns().IsWatchBattle) retireText = Data.SystemText.Get("Common_0147");
		return retireText;
	}

	/// <summary>
	/// ボタン設定
	/// </summary>
	/// <param name="button">対象のUIButton</param>
	/// <param name="label">対象のボタンテキストのラベル</param>
	/// <param name="text">ボタンテキスト</param>
	/// <param name="action">ボタンのアクション</param>
	/// <param name="se">ボタンSE</param>
	private void SetButton(UIButton button, UILabel label, string text, System.Action action, Se.TYPE se)
	{
		// Handlers are appended to onClick, not replacing any already registered there.
		label.text = text;
		button.onClick.Add(new EventDelegate(() =>
		{
			// The sound effect plays before the action, so it still plays when the action destroys
			// the menu.
			GameMgr.GetIns().GetSoundMgr().PlaySe(se, false);
			action();
		}));
	}

	/**
	 * 設定ボタンをグレーに
	 */
	public void SetSettingButtonDisable()
	{
		// Both setting buttons are greyed because the caller need not know which layout is
		// showing.
		UIManager.SetObjectToGrey(_settingButton.gameObject);
		UIManager.SetObjectToGrey(_questSettingButton.gameObject);
	}

	/// <summary>
	/// バトルメニューを閉じる
	/// </summary>
	public override void Close()
	{
		// Closing, including through the background button, behaves exactly like pressing the
		// visible back button: it plays the cancel sound, runs backAction, then destroys the menu.
		// If neither root is active, nothing happens.
		if (_defaultMenuRoot.activeSelf)
		{
			EventDelegate.Execute(_backButton.onClick);
		}
		else if (_questMenuRoot.activeSelf)
		{
			EventDelegate.Execute(_questBackButton.onClick);
		}
	}
}

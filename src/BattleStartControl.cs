/*
 * Plays the versus screen and card flip at the start of a battle, after filling each side's
 * character art, class info, degree, emblem, flag, rank, name and rank points. SetUp either
 * initializes at once or, for a live network battle that is not a recovery, watched battle or
 * replay, first waits for both sides' battle start info and the opponent's assets. Initialization
 * fills the two user panels and records the resting local position of every moving widget in
 * DefaultPosDict. It then hides the panel and sets IsReady. CreateStartVfx then builds one ordered
 * chain of instant steps and waits, and its first step reads DefaultPosDict, so initialization
 * must come before that chain plays.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
// using Cute;  (only its ResourcesManager was used here, which means Toolbox's field)
using static Cute.Toolbox;
using UnityEngine;
using Wizard;
using Wizard.Battle.View.Vfx;
// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; without using Cute the static using gives the manager)

public class BattleStartControl : MonoBehaviour
{
	//MainPanel
	[SerializeField]
	private UIPanel MainPanel;

	//Item
	[SerializeField]
	private UISprite BgBlack;   //黒背景

	/// <summary>
	/// Its texture is loaded from the player skin id in the first step of CreateStartVfx, and its
	/// material is cleared there.
	/// </summary>
	[SerializeField]
	private UITexture CharP;    //プレーヤーキャラ.

	[SerializeField]
	private UITexture CharE;    //敵キャラ.

	//クラス情報
	[SerializeField]
	private Wizard.ClassInfoParts ClassInfoP;	//プレイヤークラス情報

	[SerializeField]
	private Wizard.ClassInfoParts ClassInfoE;	//敵クラス情報

	[SerializeField]
	private UILabel ClassNameP;	//プレイヤー：クラス名

	[SerializeField]
	private UILabel ClassNameE;	//敵：クラス名

	[SerializeField]
	private UILabel CharaNameP;	//プレイヤー：名前

	[SerializeField]
	private UILabel CharaNameE;	//敵：名前

	/// <summary>
	/// Shown only when the data manager reports a player sub class; otherwise it is hidden and
	/// ClassInfoP is used alone.
	/// </summary>
	[SerializeField]
	private Wizard.ClassInfoParts _classInfoWithSubClassP;	//サブクラスを持つ場合のプレイヤークラス情報

	[SerializeField]
	private Wizard.ClassInfoParts _classInfoWithSubClassE;	//サブクラスを持つ場合の敵クラス情報

	/// <summary>
	/// Passed to UIUtil.AdjustClassInfoPartsSize together with the sub-class parts, only on the
	/// sub-class path.
	/// </summary>
	[SerializeField]
	private FlexibleGrid _subClassGridP;	//サブクラスのカード並べるグリッド(プレイヤー)

	[SerializeField]
	private FlexibleGrid _subClassGridE;	//サブクラスのカード並べるグリッド(敵)

	/// <summary>
	/// Hidden at the start of every run and shown again only when there is no sub class and
	/// TryGetPlayerMyRotationInfo succeeds.
	/// </summary>
	[SerializeField]
	private Wizard.MyRotationParts _myRotationInfoP;	//マイローテーション情報表示(プレイヤー)

	[SerializeField]
	private Wizard.MyRotationParts _myRotationInfoE;	//マイローテーション情報表示(敵)

	//プレイヤー：ユーザー情報パネル
	[SerializeField]
	private NguiObjs UserPanelP;

	//敵：ユーザー情報パネル
	[SerializeField]
	private NguiObjs UserPanelE;

	[SerializeField]
	private UISprite VsArcane;  //VS魔法陣

	[SerializeField]
	private UISprite VsLine;    //VS線

	[SerializeField]
	private UISprite VsTitle;   //VSの文字

	/// <summary>
	/// Starts each run 1000 units below its resting position and switches between
	/// CardFrontSpriteName and CardBackSpriteName during the shuffle.
	/// </summary>
	[SerializeField]
	private UISprite CardP;     //プレーヤーのカード

	[SerializeField]
	private UISprite CardE;     //敵のカード

	[SerializeField]
	private UILabel CardLabelP; //プレイヤーのカードラベル

	[SerializeField]
	private UILabel CardLabelE; //敵のカードのラベル

	/// <summary>
	/// Its text is chosen only at the reveal step, from BattleManagerBase.IsFirst.
	/// </summary>
	[SerializeField]
	private UILabel TurnLabel;  //ターンラベル

	/// <summary>
	/// Stays false until Initialize has run, on both the immediate and the deferred path, so
	/// callers can poll it while the network path finishes over later frames.
	/// </summary>
	public bool IsReady { get; private set; }

	// position
	private IDictionary<string, Vector3> DefaultPosDict = new Dictionary<string, Vector3>();

	// カード
	private string CardFrontSpriteName = "battle_card_marigan_00";
	/// <summary>
	/// Back face shown while the cards are shuffled; CardFrontSpriteName is set when the cards are
	/// dealt and again at the reveal.
	/// </summary>
	private string CardBackSpriteName = "battle_card_marigan_03";

	/// <summary>
	/// The deferred path needs all four conditions: network battle, not recovery, not watching, not
	/// replay. In every other case Initialize finishes before SetUp returns.
	/// </summary>
	public void SetUp(SBattleLoad battleLoad)
	{
		if(GameMgr.GetIns().IsNetworkBattle && !BattleManagerBase.GetIns().IsRecovery && !GameMgr.GetIns().IsWatchBattle && !GameMgr.GetIns().IsReplayBattle)
		{
			// StartCoroutine runs on this MonoBehaviour, so the GameObject has to be active at
			// this point; Initialize deactivates it only afterwards.
			StartCoroutine(CheckAbleToInitialize(battleLoad));
		}
		else
		{
			Initialize();
		}
	}

	/// <summary>
	/// Polls once per frame and has no time limit: while either battle start info is null the loop
	/// keeps yielding and initialization never happens.
	/// </summary>
	private IEnumerator CheckAbleToInitialize(SBattleLoad battleLoad)
	{
		while (GameMgr.GetIns().GetNetworkUserInfoData().SelfBattleStartInfo == null || GameMgr.GetIns().GetNetworkUserInfoData().OppoBattleStartInfo == null)
		{
			yield return null;
		}

		// Initialize runs only from the load callback, so IsReady stays false until the opponent's
		// assets are loaded.
		battleLoad.LoadOpponentAssets(() => { Initialize(); });
	}

	private void Initialize()
	{
		// Keeps the panel invisible until the first step of CreateStartVfx has reset every widget
		// and sets the alpha back to 1.
		MainPanel.alpha = 0f;
		InitBattleStartControl();
		// The object stays inactive until CreateStartVfx turns it on.
		gameObject.SetActive(false);
		IsReady = true;
	}

	/// <summary>
	/// Fills the NguiObjs panels by fixed index: textures[0] degree, [1] emblem, [2] country flag,
	/// [3] rank icon, labels[0] name, labels[1] rank points. The player side reads network info
	/// when watching, puzzle master data in puzzle mode and PlayerStaticData otherwise. The enemy
	/// side reads network info in any network battle, otherwise puzzle data or the data for the
	/// current battle type.
	/// </summary>
	void InitBattleStartControl()
	{

		var dataMgr = GameMgr.GetIns().GetDataMgr();
		NetworkUserInfoData networkUserInfoData = GameMgr.GetIns().GetNetworkUserInfoData();

		PuzzleQuestData puzzleQuestData = null;
		bool isPuzzle = BattleManagerBase.GetIns().IsPuzzleMgr;
		if (isPuzzle)
		{
			// First throws if no puzzle entry matches PuzzleQuestId; puzzleQuestData is
			// dereferenced only in branches guarded by isPuzzle.
			puzzleQuestData = Wizard.Data.Master.PuzzleQuestDataList.First(data => { return data.Id == GameMgr.GetIns().GetDataMgr().PuzzleQuestId; });
		}

		if (GameMgr.GetIns().IsWatchBattle)
		{
			//ユーザー
			DegreeHelper.InitializeDegree(UserPanelP.textures[0], networkUserInfoData.GetSelfDegreeId(), DegreeHelper.DegreeType.MIDDLE);
		}
		else if (isPuzzle)
		{
			//プレイヤー
			DegreeHelper.InitializeDegree(UserPanelP.textures[0], puzzleQuestData.PlayerDegreeId, DegreeHelper.DegreeType.MIDDLE);
		}
		else
		{
			DegreeHelper.InitializeDegree(UserPanelP.textures[0], PlayerStaticData.UserDegreeID, DegreeHelper.DegreeType.MIDDLE);
		}

		//爵位
		int degreeId;
		// Branch order matters: a network battle wins over puzzle mode, and puzzle mode wins over
		// the battle type. Practice and every other type fall through to
		// PracticeDifficultyDegreeId.
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			degreeId = networkUserInfoData.GetOpponentDegreeId();
		}
		else if (isPuzzle)
		{
			degreeId = puzzleQuestData.EnemyDegreeId;
		}
		else if (dataMgr.m_BattleType == DataMgr.BattleType.Quest)
		{
			degreeId = dataMgr.QuestBattleData.DegreeId;
		}
		else if (dataMgr.m_BattleType == DataMgr.BattleType.BossRushQuest || dataMgr.m_BattleType == DataMgr.BattleType.SecretBossQuest)
		{
			degreeId = dataMgr.BossRushBattleData.DegreeId;
		}
		else
		{
			degreeId = dataMgr.PracticeDifficultyDegreeId;
		}

		// With -1 as the degree, a practice or quest-type battle leaves the enemy degree texture
		// as it was; a network battle always sets it.
		if (GameMgr.GetIns().IsNetworkBattle || (dataMgr.m_BattleType == DataMgr.BattleType.Practice && dataMgr.PracticeDifficultyDegreeId != -1) || (dataMgr.IsQuestBattleType() && degreeId != -1))
		{
			DegreeHelper.InitializeDegree(UserPanelE.textures[0], degreeId, DegreeHelper.DegreeType.MIDDLE);
		}

		if (GameMgr.GetIns().IsWatchBattle)
		{
			// エンブレム
			int selfEmblemId = networkUserInfoData.GetSelfEmblemId();
			// Every emblem here uses the same load pattern: the id as a string turned into an
			// Emblem_M asset path and loaded as a Texture.
			UserPanelP.textures[1].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(selfEmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
		}
		else if (isPuzzle)
		{
			UserPanelP.textures[1].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(puzzleQuestData.PlayerEmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
		}
		else
		{
			PlayerStaticData.AttachUserEmblemTexture(UserPanelP.textures[1], PlayerStaticData.EmblemTexSize.M);
		}

		if (GameMgr.GetIns().IsNetworkBattle)
		{
			UserPanelE.textures[1].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(networkUserInfoData.GetOpponentEmblemId().ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
		}
		else if (isPuzzle)
		{
			UserPanelE.textures[1].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(puzzleQuestData.EnemyEmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
		}
		else if (dataMgr.m_BattleType == DataMgr.BattleType.Quest)
		{
			UserPanelE.textures[1].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(dataMgr.QuestBattleData.EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
		}
		else if (dataMgr.m_BattleType == DataMgr.BattleType.BossRushQuest || dataMgr.m_BattleType == DataMgr.BattleType.SecretBossQuest)
		{
			UserPanelE.textures[1].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(dataMgr.BossRushBattleData.EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
		}
		else
		{
			// Any battle type not handled above uses the fixed emblem id 100000000 for the enemy.
			UserPanelE.textures[1].mainTexture = ResourcesManager.LoadObject<Texture>(ResourcesManager.GetAssetTypePath(100000000.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, true), true, false);
		}

		// 国判定：プレイヤー

		Format Format;
		bool isRankBattle;
		UILabel rankPointLabelP;
		UILabel rankPointLabelE;

		if (GameMgr.GetIns().IsWatchBattle)
		{
			UIUtil.SetCountryTexture(UserPanelP.textures[2], networkUserInfoData.GetSelfCountryCode());
		}
		else
		{
			// With a null or empty country code the flag object is hidden and its texture cleared,
			// so no flag from an earlier battle stays in place.
			bool isActived = !string.IsNullOrEmpty(PlayerStaticData.UserCountryCode);
			UserPanelP.textures[2].gameObject.SetActive(isActived);
			if (isActived)
			{
				PlayerStaticData.AttachUserCountryTexture(UserPanelP.textures[2], PlayerStaticData.CountryTexSize.M);
			}
			else
			{
				UserPanelP.textures[2].mainTexture = null;
			}
		}

		// 国判定：エネミー
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			UIUtil.SetCountryTexture(UserPanelE.textures[2], networkUserInfoData.GetOpponentCountryCode());
		}
		else
		{
			// Outside network battles the enemy flag is always hidden and emptied.
			UserPanelE.textures[2].gameObject.SetActive(false);
			UserPanelE.textures[2].mainTexture = null;
		}

		// ユーザーのランク
		if (GameMgr.GetIns().IsWatchBattle)
		{
			// Rank ids are padded to two digits for the RankIcon_S path, for example 5 becomes
			// "05" and 12 stays "12".
			UserPanelP.textures[3].mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(networkUserInfoData.GetSelfRank().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true), true) as Texture;
		}
		else if (dataMgr.IsDipslayHighRankFormat())
		{
			PlayerStaticData.LoadUserRankTexture(PlayerStaticData.HighRankFormat());
			PlayerStaticData.AttachUserRankTexture(UserPanelP.textures[3], PlayerStaticData.RankTexSize.S);
		}
		else
		{
			UserPanelP.textures[3].mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(PlayerStaticData.UserRankCurrentFormat().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true), true) as Texture;
		}

		//エネミーのランク
		if (GameMgr.GetIns().IsNetworkBattle)
		{
			// Only network battles set the enemy rank icon; otherwise textures[3] on the enemy
			// panel keeps whatever it already held.
			UserPanelE.textures[3].mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(networkUserInfoData.GetOpponentRank().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, true), true) as Texture;
		}

		if (GameMgr.GetIns().IsWatchBattle)
		{
			UserPanelP.labels[0].text = networkUserInfoData.GetSelfName();
		}
		else
		{
			UserPanelP.labels[0].text = PlayerStaticData.UserName.ToString();
		}

		if (GameMgr.GetIns().IsNetworkBattle)
		{
			// The opponent's name goes through VideoHostingUtil.GetUserNameHidden before it is
			// shown.
			UserPanelE.labels[0].text = VideoHostingUtil.GetUserNameHidden(networkUserInfoData.GetOpponentName().ToString());
		}
		else
		{
			// Outside network battles the enemy name comes from the enemy character data.
			UserPanelE.labels[0].text = dataMgr.GetEnemyCharaData().chara_name;
		}

		//ランク戦ポイント
		Format = Data.CurrentFormat;

		// Rank points are read for Data.CurrentFormat unless the high rank format is displayed, in
		// which case that format is used.
		if (dataMgr.IsDipslayHighRankFormat())
		{
			Format = PlayerStaticData.HighRankFormat();
		}

		isRankBattle = dataMgr.m_BattleType == DataMgr.BattleType.RankBattle;
		rankPointLabelP = UserPanelP.labels[1];
		rankPointLabelE = UserPanelE.labels[1];
		// The point labels are visible only in a rank battle; in other battles their text is left
		// untouched.
		rankPointLabelP.gameObject.SetActive(isRankBattle);
		rankPointLabelE.gameObject.SetActive(isRankBattle);

		if (isRankBattle)
		{
			// A master rank shows master points, any other rank shows battle points; the opponent
			// follows the same rule.
			if (PlayerStaticData.IsMasterRank(Format))
			{
				rankPointLabelP.text = PlayerStaticData.UserMasterPoint(Format).ToString();
			}
			else
			{
				rankPointLabelP.text = PlayerStaticData.UserBattlePoint(Format).ToString();
			}

			if (GameMgr.GetIns().IsNetworkBattle)
			{
				if (networkUserInfoData.GetOpponentIsMasterRank())
				{
					rankPointLabelE.text = networkUserInfoData.GetOpponentMasterPoint().ToString();
				}
				else
				{
					rankPointLabelE.text = networkUserInfoData.GetOpponentBattlePoint().ToString();
				}
			}
			else
			{
				// In an offline rank battle the enemy side always shows "0".
				rankPointLabelE.text = "0";
			}
		}

		// The player's official-user mark follows the same split as the other player fields: the
		// watched player's data when watching, local data otherwise; the enemy mark can only be on
		// in a network battle.
		bool pIsOfficialUser = GameMgr.GetIns().IsWatchBattle
			? networkUserInfoData.GetSelfIsOfficialUser()
			: PlayerStaticData.IsOfficialUserDisplay;
		bool eIsOfficialUser = GameMgr.GetIns().IsNetworkBattle
			? networkUserInfoData.GetOpponentIsOfficialUser()
			: false;
		// Assumes each user panel object carries a BattleStartUserPanel component.
		UserPanelP.gameObject.GetComponent<BattleStartUserPanel>().SetActiveOfficialUserIconSprite(pIsOfficialUser);
		UserPanelE.gameObject.GetComponent<BattleStartUserPanel>().SetActiveOfficialUserIconSprite(eIsOfficialUser);

		// These resting positions are what every tween in CreateStartVfx returns to or offsets
		// from. The indexer overwrites on a repeated call, and the first animation step looks up
		// every key, so running that step before this method throws KeyNotFoundException.
		DefaultPosDict["UserPanelP"] = UserPanelP.transform.localPosition;
		DefaultPosDict["UserPanelE"] = UserPanelE.transform.localPosition;
		DefaultPosDict["CharP"] = CharP.transform.localPosition;
		DefaultPosDict["CharE"] = CharE.transform.localPosition;
		DefaultPosDict["ClassNameP"] = ClassNameP.transform.localPosition;
		DefaultPosDict["ClassNameE"] = ClassNameE.transform.localPosition;
		DefaultPosDict["CharaNameP"] = CharaNameP.transform.localPosition;
		DefaultPosDict["CharaNameE"] = CharaNameE.transform.localPosition;
		DefaultPosDict["CardP"] = CardP.transform.localPosition;
		DefaultPosDict["CardE"] = CardE.transform.localPosition;
		DefaultPosDict["TurnLabel"] = TurnLabel.transform.localPosition;
	}

	/// <summary>
	/// Returns an ordered chain of steps; waitTime is the hold on the VS screen. The fixed waits
	/// add up to waitTime + 3.58 s (0.3 + 0.5 + 0.1 + 0.2 + 0.1 + 0.1 + 0.08 + 0.08 + 0.06 + 0.06 +
	/// 0.3 + 0.1 + 1.5 + 0.1). No wait separates the outro step from the card deal, so the two
	/// start together.
	/// </summary>
	public VfxBase CreateStartVfx(float waitTime)
	{
		// A recovered battle skips the whole animation and gets a single step that only hides the
		// object.
		if (BattleManagerBase.GetIns().IsRecovery)
		{
			return InstantVfx.Create(() => gameObject.SetActive(false));
		}

		// The object becomes active as soon as the chain is created, not when its first step runs;
		// MainPanel.alpha stays 0 until that step.
		gameObject.SetActive(true);

		return SequentialVfxPlayer.Create(
			InstantVfx.Create(() =>
			{
				Texture source;
				// プレイヤーキャラクター.
				// 表示には動的ロードのテクスチャを使用する.
				int skinId = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId();
				// Skin ids are padded to two digits to build the ClassCharaBase path, for example
				// 3 becomes "03".
				source = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(skinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true) as Texture;
				CharP.mainTexture = source;
				// 以前のマテリアル設定が引き継がれないようにリセットする.
				CharP.material = null;

				// 敵キャラ.
				// キャラクター情報のスキンIDからテクスチャを取得する.
				source = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(GameMgr.GetIns().GetDataMgr().GetEnemySkinId().ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true) as Texture;
				CharE.mainTexture = source;
				CharE.material = null;

				var networkUserInfoData = GameMgr.GetIns().GetNetworkUserInfoData();

				// プレイヤー
				_myRotationInfoP.gameObject.SetActive(false);
				int subClassId;
				// The sub-class display and the rotation display exclude each other: rotation info
				// is checked only when no sub class is reported.
				if (GameMgr.GetIns().GetDataMgr().TryGetPlayerSubClassId(out subClassId))
				{
                    // Shows the sub-class parts and blanks ClassInfoP's class name, so the two
                    // displays do not overlap.
                    SetClassInfoWithSubClass(
						GameMgr.GetIns().GetDataMgr().GetPlayerCharaData(),
						networkUserInfoData.GetSelfChaosId(),
						subClassId,
						ClassInfoP,
						_classInfoWithSubClassP,
						_subClassGridP);
				}
				else
				{
					MyRotationInfo myRotationInfo;
					if (GameMgr.GetIns().GetDataMgr().TryGetPlayerMyRotationInfo(out myRotationInfo))
					{
						_myRotationInfoP.gameObject.SetActive(true);
						_myRotationInfoP.SetMyRotationInfo(myRotationInfo);
						_myRotationInfoP.Reposition();
					}
					ClassInfoP.InitByCharaPrm(GameMgr.GetIns().GetDataMgr().GetPlayerCharaData(), networkUserInfoData.GetSelfChaosId());
					// Hidden explicitly because an earlier run may have left the sub-class parts
					// active.
					_classInfoWithSubClassP.gameObject.SetActive(false);
				}

				// 敵
				_myRotationInfoE.gameObject.SetActive(false);
				int subClassIdForEnemy;
				if (GameMgr.GetIns().GetDataMgr().TryGetEnemySubClassId(out subClassIdForEnemy))
				{
                    SetClassInfoWithSubClass(
						GameMgr.GetIns().GetDataMgr().GetEnemyCharaData(),
						networkUserInfoData.GetOpponentChaosId(),
						subClassIdForEnemy,
						ClassInfoE,
						_classInfoWithSubClassE,
						_subClassGridE);
				}
				else
				{
					MyRotationInfo myRotationInfo;
					if (GameMgr.GetIns().GetDataMgr().TryGetEnemyMyRotationInfo(out myRotationInfo))
					{
						_myRotationInfoE.gameObject.SetActive(true);
						_myRotationInfoE.SetMyRotationInfo(myRotationInfo);
						_myRotationInfoE.Reposition();
					}
					ClassInfoE.InitByCharaPrm(GameMgr.GetIns().GetDataMgr().GetEnemyCharaData(), networkUserInfoData.GetOpponentChaosId());
					_classInfoWithSubClassE.gameObject.SetActive(false);
				}

				// Every moving widget goes back to its resting position because earlier runs leave
				// them offset, for example class names end 200 units to the side.
				UserPanelP.transform.localPosition = DefaultPosDict["UserPanelP"];
				UserPanelE.transform.localPosition = DefaultPosDict["UserPanelE"];
				CharP.transform.localPosition = DefaultPosDict["CharP"];
				CharE.transform.localPosition = DefaultPosDict["CharE"];
				ClassNameP.transform.localPosition = DefaultPosDict["ClassNameP"];
				ClassNameE.transform.localPosition = DefaultPosDict["ClassNameE"];
				CharaNameP.transform.localPosition = DefaultPosDict["CharaNameP"];
				CharaNameE.transform.localPosition = DefaultPosDict["CharaNameE"];
				// The cards wait 1000 units below their resting spot until the deal step raises
				// them.
				CardP.transform.localPosition = DefaultPosDict["CardP"] + Vector3.down * 1000f;
				CardE.transform.localPosition = DefaultPosDict["CardE"] + Vector3.down * 1000f;
				TurnLabel.transform.localPosition = DefaultPosDict["TurnLabel"];

				BgBlack.alpha = 0f;
				CharP.alpha = 0f;
				CharE.alpha = 0f;
				ClassNameP.alpha = 0f;
				ClassNameE.alpha = 0f;
				CharaNameP.alpha = 0f;
				CharaNameE.alpha = 0f;
				VsArcane.alpha = 0f;
				VsLine.alpha = 0f;
				VsTitle.alpha = 0f;

				// Colors are reset because the reveal step tints CardE and CardLabelE gray;
				// CardLabelP is never tinted.
				CardP.color = Color.white;
				CardE.color = Color.white;
				CardLabelE.color = Color.white;
				TurnLabel.alpha = 0f;

				// A zero-length alpha tween sets each user panel fully transparent at once.
				TweenAlpha.Begin(UserPanelP.gameObject, 0f, 0f);
				TweenAlpha.Begin(UserPanelE.gameObject, 0f, 0f);
				VsArcane.transform.localScale = Vector3.one;
				// The starting labels are cleared during the shuffle and chosen again at the
				// reveal from IsFirst.
				CardLabelP.text = Data.SystemText.Get("Battle_0430");
				CardLabelE.text = Data.SystemText.Get("Battle_0431");
				// The panel becomes visible only after every widget is transparent or moved off
				// its resting spot, so no stale frame shows.
				MainPanel.alpha = 1f;
			}),
			InstantVfx.Create(() =>
			{
				// The VS title fades in while shrinking from 10x to 1x in 0.3 s; the following 0.3
				// s wait lets it land before the rest enters.
				TweenAlpha.Begin(VsTitle.gameObject, 0.3f, 1f);
				VsTitle.transform.localScale = Vector3.one * 10f;
				iTween.ScaleTo(VsTitle.gameObject,
					iTween.Hash("scale", Vector3.one,
								"time", 0.3f,
								"islocal", true,
								"easetype", iTween.EaseType.easeInCubic));
			}),
			WaitVfx.Create(0.3f),
			InstantVfx.Create(() =>
			{
				TweenAlpha.Begin(BgBlack.gameObject, 0.3f, 0.5f);

				// This default effect and sound are replaced as a pair only when an override is
				// set.
				var effectType = EffectMgr.EffectType.CMN_START_VS_1;        // 例外的にVS演出で使用するエフェクトは固定で合わせておく
				var seType = Se.TYPE.BATTLE_START_VS;

				// 特殊戦闘設定があり、かつVSエフェクトを上書き指定がある場合は上書きしていの設定で演出を行う
				DataMgr.SpecialBattleSetting settingInfo = GameMgr.GetIns().GetDataMgr().SpecialBattleSettingInfo;
				// With no special battle setting the defaults stay.
				if(settingInfo != null && settingInfo.IsVsEffectOverride)
				{
					effectType = EffectMgr.EffectType.CMN_START_VS_ST2;
					seType = Se.TYPE.BATTLE_START_VS_ST2;
				}

				GameMgr.GetIns().GetSoundMgr().PlaySe(seType, false);
				GameMgr.GetIns().GetEffectMgr().Start(effectType, Vector3.zero);
				TweenAlpha.Begin(VsLine.gameObject, 0.3f, 1f);
				// The line grows horizontally from a tenth of its width to full width.
				VsLine.transform.localScale = new Vector3(0.1f, 1f, 1f);
				iTween.ScaleTo(VsLine.gameObject,
					iTween.Hash("scale", Vector3.one,
								"time", 0.3f,
								"islocal", true,
								"easetype", iTween.EaseType.easeOutQuad));
				TweenAlpha.Begin(VsArcane.gameObject, 0.3f, 1f);
				VsArcane.transform.localRotation = Quaternion.identity;
				VsArcane.transform.localScale = Vector3.one * 0.1f;
				iTween.ScaleTo(VsArcane.gameObject,
					iTween.Hash("scale", Vector3.one,                                                   "time", 0.3f,
								"islocal", true,
								"easetype", iTween.EaseType.easeInOutQuad));
				// The circle spins a full 360 degrees over 2 s, so it keeps turning long after its
				// 0.3 s scale-up ends.
				iTween.RotateAdd(VsArcane.gameObject,
								 iTween.Hash("z", 360f,
											 "time", 2f,
											 "islocal", true,
											 "easetype", iTween.EaseType.easeOutExpo));

				TweenAlpha.Begin(CharP.gameObject, 0.3f, 1f);
				TweenAlpha.Begin(CharE.gameObject, 0.3f, 1f);
				// The characters slide in from opposite sides: the player from 500 units to the
				// right, the enemy from 500 units to the left.
				CharP.transform.localPosition = DefaultPosDict["CharP"] + Vector3.right * 500f;
				CharE.transform.localPosition = DefaultPosDict["CharE"] + Vector3.left * 500f;
				// Only a value of 0 resets the enemy texture to the full uvRect; any other value
				// leaves CharE.uvRect as it is.
				if(GameMgr.GetIns().GetDataMgr().GetEnemyBattleSkillReverse() == 0)
                {
					CharE.uvRect = new Rect(0f, 0f, 1f, 1f);
				}
				iTween.MoveTo(CharP.gameObject,
							  iTween.Hash("position", DefaultPosDict["CharP"],
										  "time", 0.5f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
				iTween.MoveTo(CharE.gameObject,
							  iTween.Hash("position", DefaultPosDict["CharE"],
										  "time", 0.5f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));

				// Class names fade and slide in 0.1 s after the characters; the alpha delay and
				// the move delay are kept equal so the fade and the slide start together.
				TweenAlpha.Begin(ClassNameP.gameObject, 0.3f, 1f).delay = 0.1f;
				TweenAlpha.Begin(ClassNameE.gameObject, 0.3f, 1f).delay = 0.1f;
				ClassNameP.transform.localPosition = DefaultPosDict["ClassNameP"] + Vector3.right * 200f;
				ClassNameE.transform.localPosition = DefaultPosDict["ClassNameE"] + Vector3.left * 200f;
				iTween.MoveTo(ClassNameP.gameObject,
							  iTween.Hash("position", DefaultPosDict["ClassNameP"],
										  "time", 0.5f,
										  "delay", 0.1f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
				iTween.MoveTo(ClassNameE.gameObject,
							  iTween.Hash("position", DefaultPosDict["ClassNameE"],
										  "time", 0.5f,
										  "delay", 0.1f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));

				TweenAlpha.Begin(CharaNameP.gameObject, 0.3f, 1f).delay = 0.1f;
				TweenAlpha.Begin(CharaNameE.gameObject, 0.3f, 1f).delay = 0.1f;
				CharaNameP.transform.localPosition = DefaultPosDict["CharaNameP"] + Vector3.right * 200f;
				CharaNameE.transform.localPosition = DefaultPosDict["CharaNameE"] + Vector3.left * 200f;
				iTween.MoveTo(CharaNameP.gameObject,
							  iTween.Hash("position", DefaultPosDict["CharaNameP"],
										  "time", 0.5f,
										  "delay", 0.1f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
				iTween.MoveTo(CharaNameE.gameObject,
							  iTween.Hash("position", DefaultPosDict["CharaNameE"],
										  "time", 0.5f,
										  "delay", 0.1f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));

				TweenAlpha.Begin(UserPanelP.gameObject, 0.3f, 1f);
				TweenAlpha.Begin(UserPanelE.gameObject, 0.3f, 1f);
				// The user panels come in from the opposite direction to their characters: the
				// player panel from the left, the enemy panel from the right.
				UserPanelP.transform.localPosition = DefaultPosDict["UserPanelP"] + Vector3.left * 500f;
				UserPanelE.transform.localPosition = DefaultPosDict["UserPanelE"] + Vector3.right * 500f;
				iTween.MoveTo(UserPanelP.gameObject,
							  iTween.Hash("position", DefaultPosDict["UserPanelP"],
										  "time", 0.5f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
				iTween.MoveTo(UserPanelE.gameObject,
							  iTween.Hash("position", DefaultPosDict["UserPanelE"],
										  "time", 0.5f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
			}),
			WaitVfx.Create(waitTime),
			InstantVfx.Create(() =>
			{
				// The outro darkens the background from 0.5 to 0.9, fades and enlarges the VS
				// title and circle, and slides names and panels 200 units away. The characters and
				// the VS line stay until the last fade step.
				TweenAlpha.Begin(BgBlack.gameObject, 0.3f, 0.9f);
				TweenAlpha.Begin(VsTitle.gameObject, 0.3f, 0f);
				iTween.ScaleTo(VsTitle.gameObject,
							   iTween.Hash("scale", Vector3.one * 2f,
										   "time", 0.3f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeInExpo));
				TweenAlpha.Begin(VsArcane.gameObject, 0.3f, 0f);
				iTween.ScaleTo(VsArcane.gameObject,
							   iTween.Hash("scale", Vector3.one * 5f,
										   "time", 0.3f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeInExpo));
				TweenAlpha.Begin(ClassNameP.gameObject, 0.3f, 0f);
				// Passing only "x" moves the label horizontally and keeps its y and z.
				iTween.MoveTo(ClassNameP.gameObject,
							  iTween.Hash("x", DefaultPosDict["ClassNameP"].x - 200f,
										  "time", 0.5f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeInExpo));
				TweenAlpha.Begin(ClassNameE.gameObject, 0.3f, 0f);
				iTween.MoveTo(ClassNameE.gameObject,
							  iTween.Hash("x", DefaultPosDict["ClassNameE"].x + 200f,
										  "time", 0.5f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeInExpo));
				TweenAlpha.Begin(CharaNameP.gameObject, 0.3f, 0f);
				iTween.MoveTo(CharaNameP.gameObject,
							  iTween.Hash("x", DefaultPosDict["CharaNameP"].x - 200f,
										  "time", 0.5f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeInExpo));
				TweenAlpha.Begin(CharaNameE.gameObject, 0.3f, 0f);
				iTween.MoveTo(CharaNameE.gameObject,
							  iTween.Hash("x", DefaultPosDict["CharaNameE"].x + 200f,
										  "time", 0.5f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeInExpo));
				TweenAlpha.Begin(UserPanelP.gameObject, 0.3f, 0f);
				iTween.MoveTo(UserPanelP.gameObject,
							  iTween.Hash("x", DefaultPosDict["UserPanelP"].x + 200f,
										  "time", 0.3f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeInExpo));
				TweenAlpha.Begin(UserPanelE.gameObject, 0.3f, 0f);
				iTween.MoveTo(UserPanelE.gameObject,
							  iTween.Hash("x", DefaultPosDict["UserPanelE"].x - 200f,
										  "time", 0.3f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeInExpo));
			}),
			InstantVfx.Create(() =>
			{
				// Runs right after the outro with no wait between them; the cards rise in 0.4 s,
				// with the enemy card 0.05 s behind.
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW, false);
				CardP.spriteName = CardFrontSpriteName;
				CardE.spriteName = CardFrontSpriteName;
				iTween.MoveTo(CardP.gameObject,
							  iTween.Hash("position", DefaultPosDict["CardP"],
										  "time", 0.4f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
				iTween.MoveTo(CardE.gameObject,
							  iTween.Hash("position", DefaultPosDict["CardE"],
										  "time", 0.4f,
										  "delay", 0.05f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
			}),
			WaitVfx.Create(0.5f),
			InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1, false);
				// Both cards meet at the center and shrink to 0.01 width in 0.1 s, the first half
				// of a flip; the next step swaps the sprites at the thinnest point and widens them
				// again.
				iTween.MoveTo(CardP.gameObject,
							  iTween.Hash("position", Vector3.zero,
										  "time", 0.3f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeInOutCubic));
				iTween.MoveTo(CardE.gameObject,
							  iTween.Hash("position", Vector3.zero,
										  "time", 0.3f,
										  "delay", 0.05f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeInOutCubic));
				iTween.ScaleTo(CardP.gameObject,
							   iTween.Hash("scale", new Vector3(0.01f, 1.2f, 1f),
										   "time", 0.1f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeInQuad));
				iTween.ScaleTo(CardE.gameObject,
							   iTween.Hash("scale", new Vector3(0.01f, 1.2f, 1f),
										   "time", 0.1f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeInQuad));
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() =>
			{
				// The enemy card is drawn above the player card while the backs show; the depths
				// swap halfway through each shuffle pass. The labels are cleared so the backs
				// carry no text.
				CardP.depth = 0;
				CardE.depth = 2;
				CardLabelP.text = "";
				CardLabelE.text = "";
				CardP.spriteName = CardBackSpriteName;
				CardE.spriteName = CardBackSpriteName;
				iTween.ScaleTo(CardP.gameObject,
							   iTween.Hash("scale", Vector3.one,
										   "time", 0.1f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeOutQuad));
				iTween.ScaleTo(CardE.gameObject,
							   iTween.Hash("scale", Vector3.one,
										   "time", 0.1f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeOutQuad));
			}),
			WaitVfx.Create(0.2f),
			InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_2, false);
				// rot is a random angle between -15 and 15. Each card follows a 20-point cubic
				// Bezier that starts and ends at the center, with control points at 400 times and
				// 100 times the vectors GetPositionByAngle returns for rot and rot + 180. The
				// enemy uses the negated control points, so the two cards swing apart in opposite
				// directions.
				var rot = UnityEngine.Random.value * 30 - 15;
				var p1 = (Vector3)MotionUtils.GetPositionByAngle(rot) * 400f;
				var p2 = (Vector3)MotionUtils.GetPositionByAngle(rot + 180f) * 100f;
				var path = MotionUtils.GetBezierCubic(Vector3.zero, p1, p2,
													  new Vector3(0f, 0f, 0f), 20);
				iTween.MoveTo(CardP.gameObject,
							  iTween.Hash("path", path,
										  "movetopath", false,
										  "time", 0.2f,
										  "islocal", true,
										  "easetype", iTween.EaseType.linear));
				path = MotionUtils.GetBezierCubic(Vector3.zero, p1 * -1, p2 * -1,
													  new Vector3(0f, 0f, 0f), 20);
				iTween.MoveTo(CardE.gameObject,
							  iTween.Hash("path", path,
										  "movetopath", false,
										  "time", 0.2f,
										  "islocal", true,
										  "easetype", iTween.EaseType.linear));
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() =>
			{
				// The depth swap lands halfway through the 0.2 s pass, so the cards seem to cross
				// over each other.
				CardP.depth = 2;
				CardE.depth = 0;
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_2, false);
				// The second pass is aimed the other way (+180), with shorter reach (320 and 80)
				// and 0.16 s; the third pass takes 0.12 s, so the passes speed up from 0.2 to 0.16
				// to 0.12 s.
				var rot = UnityEngine.Random.value * 30 - 15 + 180;
				var p1 = (Vector3)MotionUtils.GetPositionByAngle(rot) * 320f;
				var p2 = (Vector3)MotionUtils.GetPositionByAngle(rot + 180f) * 80f;
				var path = MotionUtils.GetBezierCubic(Vector3.zero, p1, p2,
													  new Vector3(0f, 0f, 0f), 20);
				iTween.MoveTo(CardP.gameObject,
							  iTween.Hash("path", path,
										  "movetopath", false,
										  "time", 0.16f,
										  "islocal", true,
										  "easetype", iTween.EaseType.linear));
				path = MotionUtils.GetBezierCubic(Vector3.zero, p1 * -1, p2 * -1,
													  new Vector3(0f, 0f, 0f), 20);
				iTween.MoveTo(CardE.gameObject,
							  iTween.Hash("path", path,
										  "movetopath", false,
										  "time", 0.16f,
										  "islocal", true,
										  "easetype", iTween.EaseType.linear));
			}),
			WaitVfx.Create(0.08f),
			InstantVfx.Create(() =>
			{
				CardP.depth = 0;
				CardE.depth = 2;
			}),
			WaitVfx.Create(0.08f),
			InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_2, false);
				var rot = UnityEngine.Random.value * 30 - 15;
				var p1 = (Vector3)MotionUtils.GetPositionByAngle(rot) * 320f;
				var p2 = (Vector3)MotionUtils.GetPositionByAngle(rot + 180f) * 80f;
				var path = MotionUtils.GetBezierCubic(Vector3.zero, p1, p2,
													  new Vector3(0f, 0f, 0f), 20);
				iTween.MoveTo(CardP.gameObject,
							  iTween.Hash("path", path,
										  "movetopath", false,
										  "time", 0.12f,
										  "islocal", true,
										  "easetype", iTween.EaseType.linear));
				path = MotionUtils.GetBezierCubic(Vector3.zero, p1 * -1, p2 * -1,
													  new Vector3(0f, 0f, 0f), 20);
				iTween.MoveTo(CardE.gameObject,
							  iTween.Hash("path", path,
										  "movetopath", false,
										  "time", 0.12f,
										  "islocal", true,
										  "easetype", iTween.EaseType.linear));
			}),
			WaitVfx.Create(0.06f),
			InstantVfx.Create(() =>
			{
				CardP.depth = 2;
				CardE.depth = 0;
			}),
			WaitVfx.Create(0.06f),
			InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1, false);
				// The cards split to fixed spots: the player card to (240, -160) and the enemy
				// card to the mirrored (-240, 160).
				iTween.MoveTo(CardP.gameObject,
							  iTween.Hash("position", new Vector3(240f, -160f, 0f),
										  "time", 0.3f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
				iTween.MoveTo(CardE.gameObject,
							  iTween.Hash("position", new Vector3(-240f, 160f, 0f),
										  "time", 0.3f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
			}),
			WaitVfx.Create(0.3f),
			InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_3, false);
				// Shrinks the cards to a sliver again, starting the reveal flip.
				iTween.ScaleTo(CardP.gameObject,
							   iTween.Hash("scale", new Vector3(0.01f, 1.2f, 1f),
										   "time", 0.1f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeInQuad));
				iTween.ScaleTo(CardE.gameObject,
							   iTween.Hash("scale", new Vector3(0.01f, 1.2f, 1f),
										   "time", 0.1f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeInQuad));
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() =>
			{
				// The effect plays at the player card's world position, read at the moment this
				// step runs.
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_START_CARD_1, CardP.transform.position);
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW_CARD_OPEN, false);
				CardP.spriteName = CardFrontSpriteName;
				CardE.spriteName = CardFrontSpriteName;
				// IsFirst decides which of the same two label texts goes on each card and which of
				// two turn texts is shown.
				if (BattleManagerBase.GetIns().IsFirst)
				{
					CardLabelP.text = Data.SystemText.Get("Battle_0430");
					CardLabelE.text = Data.SystemText.Get("Battle_0431");
					TurnLabel.text = Data.SystemText.Get("Battle_0432");
				}
				else
				{
					CardLabelP.text = Data.SystemText.Get("Battle_0431");
					CardLabelE.text = Data.SystemText.Get("Battle_0430");
					TurnLabel.text = Data.SystemText.Get("Battle_0433");
				}
				TweenAlpha.Begin(TurnLabel.gameObject, 0.3f, 1f);
				TurnLabel.transform.localPosition = DefaultPosDict["TurnLabel"] + Vector3.right * 50f;
				iTween.MoveTo(TurnLabel.gameObject,
							  iTween.Hash("position", DefaultPosDict["TurnLabel"],
										  "time", 0.5f,
										  "islocal", true,
										  "easetype", iTween.EaseType.easeOutExpo));
				// Only the enemy card and its label are tinted gray, over 0.1 s; the first step of
				// the next run sets them back to white.
				TweenColor.Begin(CardE.gameObject, 0.1f, Color.gray);
				TweenColor.Begin(CardLabelE.gameObject, 0.1f, Color.gray);
				iTween.ScaleTo(CardP.gameObject,
							   iTween.Hash("scale", Vector3.one,
										   "time", 0.1f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeOutQuad));
				iTween.ScaleTo(CardE.gameObject,
							   iTween.Hash("scale", Vector3.one,
										   "time", 0.1f,
										   "islocal", true,
										   "easetype", iTween.EaseType.easeOutQuad));
			}),
			WaitVfx.Create(1.5f),
			InstantVfx.Create(() =>
			{
				// After the 1.5 s hold these widgets fade out in 0.1 s; the card labels and class
				// info are not faded and disappear only when the object is deactivated.
				TweenAlpha.Begin(BgBlack.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(CardP.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(CardE.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(CharP.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(CharE.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(VsLine.gameObject, 0.1f, 0f);
				TweenAlpha.Begin(TurnLabel.gameObject, 0.1f, 0f);
			}),
			WaitVfx.Create(0.1f),
			InstantVfx.Create(() =>
			{
				// Ends the sequence hidden; the next call to CreateStartVfx turns the object back
				// on and resets everything.
				gameObject.SetActive(false);
			})
		);
	}

	/// <summary>
	/// Shows the sub-class version of the class info, blanks the default parts' class name, and
	/// fills the new parts from the character data and chaos id. It then casts subClassId to
	/// ClanType and sizes the parts with the grid and the width 375. The cast does no range check,
	/// so any int becomes a ClanType value.
	/// </summary>
	private static void SetClassInfoWithSubClass(
		ClassCharacterMasterData charaData,
		int chaosId,
		int subClassId,
		ClassInfoParts defaultClassInfoParts,
		ClassInfoParts classInfoParts, FlexibleGrid grid)
	{
		classInfoParts.gameObject.SetActive(true);
		// 元々出ていたUIを隠す
		defaultClassInfoParts.ClassNameLabel.text = string.Empty;

		classInfoParts.InitByCharaPrm(charaData, chaosId);
		classInfoParts.SetSubClass((CardBasePrm.ClanType)subClassId);
		UIUtil.AdjustClassInfoPartsSize(classInfoParts, grid, 375);
	}
}

/*
 * Drives the arena colosseum screen as a step machine. onOpen picks a starting STEP from the
 * server entry status and deck format. onMove, run repeatedly, either sends one network request or
 * coroutine for an *_INIT step or runs one-time setup guarded by the is* flags. Coroutines load
 * the background, character, card and effect assets, filling _assetPathList, which onClose
 * releases. Two-pick entries pass through class selection and card picking. Avatar-format entries
 * without a deck choose one first. The battle button then leads either to matching or to the
 * finish task, and the reward dialogs return to my page.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Wizard;
// using Wizard.TableData;  (no such namespace; nothing here used it)
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

using Cute;

/// <summary>
/// UIコロシアム
/// </summary>
public class ColosseumUI : ArenaUIBase
{
	/// <summary>
	/// Values consumed by onMove's switch. Each *_INIT value sends its work once and parks the
	/// machine in INIT_WAIT or HEROES_DECK_WAIT; a callback later sets the next value. onClose
	/// tests Step &gt;= BATTLE, so BATTLE and RESULT must stay last in this order.
	/// </summary>
	public enum STEP
	{
		/// <summary>
		/// onMove has no case for this value, so nothing happens each frame until a network
		/// callback or coroutine assigns a new step.
		/// </summary>
		INIT_WAIT = 0,
		TWOPICK_CLASS_INIT,
		TWOPICK_CARD_INIT,
		HEROES_DECK_INIT,
		/// <summary>
		/// Also has no onMove case; HeroesDeckSet's network callback moves the machine on to
		/// BASE_INIT.
		/// </summary>
		HEROES_DECK_WAIT,
		BASE_INIT,
		TWOPICK_CLASS_SELECT,
		TWOPICK_CARD_PICK,
		BATTLE,
		RESULT,
	}

	/// <summary>
	/// Assigned in onFirstStart and returned by GetInstance; it holds whichever instance ran
	/// onFirstStart last and is null before that.
	/// </summary>
	public static ColosseumUI main;

	/// <summary>
	/// ステップ進行用変数
	/// </summary>
	[HideInInspector]
	public STEP Step;

	/// <summary>
	/// Enabled and given the special atlas in ChangeSpriteAtlasToSpecial; onClose disables it again
	/// in special mode.
	/// </summary>
	[SerializeField]
	private UISpriteAtlasOverwriter _spriteAtlasOverwriter;

	// MainUIRoot
	[SerializeField]
	private UIPanel MainUIRoot;
	/// <summary>
	/// Written by TwoPickClassSet, FileLoadAndSetCoroutine and ColosseumUIInit; OnClickBattleBtn
	/// passes selectSkinId to the data manager, and ColosseumUIInit uses it to pick the character
	/// texture.
	/// </summary>
	[HideInInspector]
	public int selectClassId;
	[HideInInspector]
	public int selectSkinId;

	// 選択済みカードリスト
	[HideInInspector]
	public UICardList _uiCardListClass;
	/// <summary>
	/// Instantiated once in onFirstStart into _uiCardListClass. That single list is shared by the
	/// deck detail view and the two-pick card selector.
	/// </summary>
	[SerializeField]
	public UICardList _cardListPrefab;
	[SerializeField]
	private Camera _cardListCamera;
	// カードの詳細
	[SerializeField]
	public CardDetailUI CardDetailPrefab;
	/// <summary>
	/// Created from CardDetailPrefab in onFirstStart, initialized on DetailLayer and left inactive.
	/// It is handed to the card list and the two-pick card selector.
	/// </summary>
	[HideInInspector]
	public CardDetailUI CardDetail;

	// 二柱神・自分相性選択用
	[SerializeField]
	protected GameObject _classSelectPrefab;
	/// <summary>
	/// Both select prefabs are instantiated only under two-pick rules, and their select components
	/// are added at runtime rather than taken from the prefab.
	/// </summary>
	[SerializeField]
	protected GameObject _cardSelectPrefab;

	// 受注占術選択用
	[SerializeField]
	private HeroesGrandPrixDeckSelect _heroesDeckSelectPrefab;

	// 二柱神・自分相性選択用
	[HideInInspector]
	public ColosseumTwoPickClassSelect _classSelectClass;
	/// <summary>
	/// Stays null unless the rule is two-pick. Within this class, the code that touches it runs
	/// only on two-pick paths.
	/// </summary>
	[HideInInspector]
	public ColosseumTwoPickCardSelect _cardSelectClass;

	// 操作不能用マスク
	[SerializeField]
	private GameObject _bgMask;

	// STEP用フラグ
	private bool isClassSelect = false;
	/// <summary>
	/// onMove runs every frame while Step stays the same, so these flags make each selection,
	/// battle and result case do its setup once. onOpen resets all of them.
	/// </summary>
	private bool isCardPick = false;
	private bool isBattleReady = false;
	private bool isResult = false;

	// オーブ用素材ファイル名
	private const string ICON_NORMAL_SPRITE = "orb_empty";
	/// <summary>
	/// Played orbs get the win or lose sprite. Future slots and the current slot get orb_empty.
	/// </summary>
	private const string ICON_WIN_SPRITE = "orb_win";
	private const string ICON_LOSE_SPRITE = "orb_lose";

	/// <summary>
	/// Chooses between normal and special resources: the background table row, the orb effect names
	/// and colors, the decide button color, and the atlas and label overrides applied in
	/// onFirstStart and undone in onClose. The getter returns false.
	/// </summary>
	private bool IsSpecialMode
	{
		get { return false; }
	}

	/// <summary>
	/// Applied as the local scale after each background effect instance is parented under
	/// _bgEffectRoot.
	/// </summary>
	private readonly Vector3 EFFECT_SCALE = new Vector3(320f, 320f, 320f);


	[SerializeField]
	private UITexture _bgTexture;
	[SerializeField]
	private GameObject _bgEffectRoot;


	/// <summary>及取得素材リスト</summary>
	[NonSerialized]
	public List<string> _assetPathList = new List<string>();

	/// <summary>
	/// Passed to OnReadyViewScene by CreateFadeOpen. HeroesDeckSelectStart clears it after its
	/// fade, so every later fade-open on this instance passes false.
	/// </summary>
	private bool _isReadyFadeOpen = true;
	/// <summary>定位置保存辞書</summary>
	private IDictionary<string, Vector3> defPosDict = new Dictionary<string, Vector3>();

	// 主ボックス
	[SerializeField]
	private UITexture ClassCharacterTexture;
	[SerializeField]
	private GameObject WindowObj;
	[SerializeField]
	private UILabel WinLabel;

	// 対戦ボタン関連
	[SerializeField]
	private GameObject SelecterObj;
	/// <summary>
	/// buttons[0] is the battle button and labels[0] its caption. The decide button effect is also
	/// created as a child of this object.
	/// </summary>
	[SerializeField]
	private NguiObjs BattleBtnObj;
	[SerializeField]
	private UIButton DeckViewBtn;
	[SerializeField]
	private UIButton _colosseumDetailButton;
	[SerializeField]
	private UIButton _stageSelectButton;
	[SerializeField]
	private UIButton _retireButton;

	// バトル記録表示用オーブ
	[SerializeField]
	private UIGrid BattleOrbsGrid;
	/// <summary>
	/// One entry per battle slot. ColosseumUIInit reads indices 0 to MAX_BATTLE_COUNT - 1; each
	/// entry's labels are indexed by TITLE_LABEL, WIN_LABEL and LOSE_LABEL, and sprites[0] is the
	/// orb icon.
	/// </summary>
	[SerializeField]
	private NguiObjs[] BattleOrbs;

	// ステージ情報確認ボタン
	[SerializeField]
	private GameObject _stageSelectObject;

	// 情報ボタン
	[SerializeField]
	private GameObject _detailPrefab;

	// コロシアム表示ラベル
	[SerializeField]
	private UILabel _colosseumInfoLabel;

	// コロシアム状況
	[SerializeField]
	private UILabel _colosseumStatusLabel;

	[SerializeField]
	private ColosseumUIRewardBox _colosseumRewardBox;

	[SerializeField]
	private UILabel _winNumUnitLabel;

	/// <summary>
	/// Filled in ColosseumUIInit with one inactive effect per played battle.
	/// LoadEffectWaitCoroutine activates them all together once the character slide-in completes.
	/// </summary>
	private List<GameObject> _effectObjectList = new List<GameObject>();

	/// <summary>
	/// Layer index for the card detail view; the card list receives the same layer by name through
	/// LayerMask.LayerToName.
	/// </summary>
	private const int DetailLayer = 14;

	/// <summary>
	/// Played orbs are drawn at 78 and future orbs at 25; the current slot keeps its prefab size.
	/// </summary>
	private const int ORB_NORMAL_SIZE = 78;
	private const int ORB_MIN_SIZE = 25;

	/// <summary>
	/// The total width is divided by the gaps between orbs using integer division. For example,
	/// BattleMax 5 gives 420 / 4 = 105 per cell, and BattleMax 7 gives 70.
	/// </summary>
	private const int ORB_GRID_WIDTH = 420;  //オーブの合計長さ

	// 常駐型ダイアログ
	private DialogBase dialog;

	/// <summary>
	/// Rows are chosen by special or normal mode and columns by non-final or final round. For
	/// example, a normal final round reads [0, 1].
	/// </summary>
	private readonly string[,] BG_TEXTURE_NAME_TABLE = new string[,] { { "bg_colosseum_01", "bg_colosseum_02" }, { "bg_gp_special_01", "bg_gp_special_02" } };
	/// <summary>
	/// Indexed exactly like BG_TEXTURE_NAME_TABLE, so both tables must keep the same shape.
	/// </summary>
	private readonly string[,] BG_EFFECT_NAME_TABLE = new string[,] { { "cmn_bg_colosseum_1", "cmn_bg_colosseum_2" }, { "cmn_bg_gp_special_01", "cmn_bg_gp_special_02" } };
	private const int NORMAL_BG_RES_DEF_ROW = 0;
	private const int SPECIAL_BG_RES_DEF_ROW = 1;
	private const int NOT_FINAL_BG_RES_DEF_COL = 0;
	private const int FINAL_BG_RES_DEF_COL = 1;

	/// <summary>
	/// Reset to 0 in ColosseumUIInit. LoadEffectWaitCoroutine waits while it is above zero before
	/// showing the orb effects.
	/// </summary>
	private int _loadEffectNum;

	/// <summary>
	/// Set in BaseInitCoroutine before CardInit passes it to the card list as its card limit.
	/// </summary>
	private int _deckCardMax;
	private const string ITEM_BOX_FILE_NAME = "box_2pick_{0}_close";

	/// <summary>
	/// Set after a successful retire request. While true, OnClickBattleBtn takes the finish path,
	/// and the RESULT case leaves the battle caption unchanged.
	/// </summary>
	private bool isRetire = false;

	/// <summary>
	/// Bound of the orb loop in ColosseumUIInit; slots at or beyond BattleMax are hidden within it.
	/// </summary>
	private const int MAX_BATTLE_COUNT = 7;

	private const string SPECIAL_ATLAS_NAME = "GrandPrixSpecial";
	/// <summary>
	/// Indices into each orb's labels array: the title, then the win caption, then the lose
	/// caption.
	/// </summary>
	private const int TITLE_LABEL = 0;
	private const int WIN_LABEL = 1;
	private const int LOSE_LABEL = 2;

	/// <summary>
	/// Created in onFirstStart. It is passed to the class selector's Init and recolored in
	/// ChangeLabelToSpecial.
	/// </summary>
	private TopBar _topBar;

	/// <summary>
	/// Makes FileLoadAndSetCoroutine do its loading only once per instance; this class only ever
	/// sets it to true.
	/// </summary>
	private bool _isLoadEnd;

	/// <summary>
	/// Created inactive in BaseInitCoroutine and activated at the end of StartAnimationUI, which
	/// runs only after that path.
	/// </summary>
	private GameObject _decideButtonEffect;

	/// <summary>
	/// Returns the static main, which is null until some instance has run onFirstStart.
	/// </summary>
	public static ColosseumUI GetInstance()
	{
		return main;
	}

	/// <summary>
	/// 初回処理
	/// </summary>
	public override void onFirstStart()
	{
		if (TaskManager.GetInstance().IsMyPageSend())
		{
			LocalLog.SendLastTraceLog();
		}

		//フッター無し
		IsShowFooterMenu = false;

		// Index 3 matches the MyPageMenuIndex used in every return-to-my-page parameter in this
		// class.
		UIManager.GetInstance().ShowFooterMenu(false);
		UIManager.GetInstance()._Footer.UpdateCurrentIndex(3);

		main = this;
		SystemText sysText = Data.SystemText;

		// The parameter handed to the top bar targets my page menu index 3 and calls GoToColosseum
		// once the view change finishes.
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.MyPageMenuIndex = 3;
		param.IsCutCardMotion = true;
		param.OnFinishChangeView = () =>
		{
			MyPageMenu.Instance.GoToColosseum();
		};
		_topBar = UIManager.GetInstance().CreateTopBar(this.gameObject, sysText.Get("Colosseum_0001"), UIManager.ViewScene.MyPage, false, param).GetComponent<TopBar>();

		// 図解用アニメーション定位置
		defPosDict["ClassObj"] = ClassCharacterTexture.transform.localPosition;
		// Rest positions are recorded once here. StartAnimationUI offsets the objects from these
		// positions and tweens them back, so they must be captured before any animation moves the
		// objects.
		defPosDict["BattleBtnObj"] = BattleBtnObj.transform.localPosition;
		defPosDict["WindowObj"] = WindowObj.transform.localPosition;

		// カードリスト初期化
		_uiCardListClass = Instantiate(_cardListPrefab).GetComponent<UICardList>();
		// The list starts hidden; OnClickDetailBtnOpen shows it and OnClickDetailBtnClose hides it
		// again.
		_uiCardListClass.SetActive(false);
		_uiCardListClass.SetCamera(_cardListCamera);
		// Under the avatar format the list is parented to this screen; otherwise it stays where
		// Instantiate placed it.
		if (Data.ArenaData.ColosseumData.DeckFormat == Format.Avatar)
		{
			_uiCardListClass.transform.parent = transform;
		}

		// 2PICKならデッキコード用にタイプを調整
		if (Data.ArenaData.ColosseumData.IsTwoPickRule)
		{
			// The chaos two-pick rule uses the Rival deck code type, and the other two-pick rules
			// use EnhanseRival.
			_uiCardListClass.SubmitDeckType = (GenerateDeckCodeTask.SubmitDeckType)((Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPickChaos) ? GenerateDeckCodeTask.SubmitDeckType.Rival : GenerateDeckCodeTask.SubmitDeckType.EnhanseRival);

			// 六道トーナメント等はデッキ名がないため上部の共有ボタンを移動させる
			_uiCardListClass.SetLabelPositionToNoDeckName();
		}
		else
		{
			// Non-two-pick entries take the deck code type from the deck format's default
			// behaviour.
			_uiCardListClass.SubmitDeckType = FormatBehaviorManager.GetDefaultBehaviour(Data.ArenaData.ColosseumData.DeckFormat).DeckCodeType;
		}


		// カード詳細
		CardDetail = Instantiate(CardDetailPrefab);
		// The detail view is placed at this object's origin at unit scale.
		CardDetail.transform.parent = transform;
		CardDetail.transform.localPosition = Vector3.zero;
		CardDetail.transform.localScale = Vector3.one;

		// Initialized on DetailLayer and then hidden until a card is inspected.
		CardDetail.Initialize(DetailLayer, CardMaster.CardMasterId.Default);
		CardDetail.gameObject.SetActive(false);

		// 二柱神の場合は専用のセレクト画面が必要
		if (Data.ArenaData.ColosseumData.IsTwoPickRule)
		{
			// Both selectors are created hidden. The class selector is shown by
			// TwoPickClassSelectInit, and the card selector by the TWOPICK_CARD_PICK case in
			// onMove.
			GameObject _instaclass = Instantiate(_classSelectPrefab);
			_classSelectClass = _instaclass.AddComponent<ColosseumTwoPickClassSelect>();
			_classSelectClass.transform.parent = this.transform;
			_classSelectClass.transform.localPosition = Vector3.zero;
			_classSelectClass.transform.localScale = Vector3.one;
			_classSelectClass.ParentObject = this.gameObject;
			_classSelectClass.LoadAssetList = _assetPathList;
			// Deciding a class calls OnDecideTwoPickClass, which advances Step to
			// TWOPICK_CARD_PICK through TwoPickClassSet.
			_classSelectClass.DecideAction = OnDecideTwoPickClass;

			GameObject _instacard = Instantiate(_cardSelectPrefab);
			_cardSelectClass = _instacard.AddComponent<ColosseumTwoPickCardSelect>();
			_cardSelectClass.transform.parent = this.transform;
			_cardSelectClass.transform.localPosition = Vector3.zero;
			_cardSelectClass.transform.localScale = Vector3.one;
			// The card selector works on the same card list and detail instances as this screen.
			_cardSelectClass.UiCardList = _uiCardListClass;
			_cardSelectClass.UiCardDetail = CardDetail;

			// 非表示にしておく
			_classSelectClass.gameObject.SetActive(false);
			_cardSelectClass.gameObject.SetActive(false);
		}


		// Clearing first replaces any handlers set on the prefab, so each button calls only the
		// method added below.
		BattleBtnObj.buttons[0].onClick.Clear();
		BattleBtnObj.buttons[0].onClick.Add(new EventDelegate(() =>
		{
			OnClickBattleBtn();
		}));

		DeckViewBtn.onClick.Clear();
		DeckViewBtn.onClick.Add(new EventDelegate(() =>
		{
			OnClickDetailBtnOpen();
		}));

		_colosseumDetailButton.onClick.Clear();
		_colosseumDetailButton.onClick.Add(new EventDelegate(() =>
		{
			OnClickColosseumDetailButton();
		}));

		_retireButton.onClick.Clear();
		_retireButton.onClick.Add(new EventDelegate(() =>
		{
			OnClickRetireBtn();
		}));

		// In special mode the special atlas load starts and labels are recolored before the base
		// start runs.
		if (IsSpecialMode)
		{
			PrepareSpecialAtlas();
			ChangeLabelToSpecial();
		}

		base.onFirstStart();
	}

	/// <summary>
	/// 二柱神・相性のクラス決定
	/// </summary>
	/// <param name="classId"></param>
	/// <param name="chaosId"></param>
	private void OnDecideTwoPickClass(int classId, int chaosId)
	{

		int skin;

		// 決定したのが格闘家か
		if (chaosId != 0)
		{
			// 相性となるキャラがいる場合はそのキャラの実態モデル
			CandidateChaos target = Data.ArenaData.ColosseumData.TwoPickData.CandidateChaos;
			// A non-zero chaos id takes the skin of the chaos candidate's selected character; zero
			// falls back to the class's default character skin.
			skin = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(target.SelectedCharaId).skin_id;
		}
		else
		{
			// 相性の無いクラスであれば普通の導師を返す
			skin = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(classId).skin_id;
		}

		// TwoPickClassSet keeps this skin in selectSkinId but sets the deck's skin from the class
		// id alone.
		TwoPickClassSet(classId, chaosId, skin);
	}

	/// <summary>
	/// オープン時
	/// </summary>
	protected override void onOpen()
	{
		// Two-pick entries follow the server EntryStatus: class select, then card select,
		// otherwise the base screen. Other entries go to the base screen, except avatar-format
		// entries without a registered deck, which choose a deck first.
		if (Data.ArenaData.ColosseumData.IsTwoPickRule)
		{
			if (Data.ArenaData.ColosseumData.EntryStatus == ArenaColosseum.eEntryStatus.TwoPickClassSelect)
			{
				Step = STEP.TWOPICK_CLASS_INIT;
			}
			else if (Data.ArenaData.ColosseumData.EntryStatus == ArenaColosseum.eEntryStatus.TwoPickCardSelect)
			{
				Step = STEP.TWOPICK_CARD_INIT;
			}
			else
			{
				Step = STEP.BASE_INIT;
			}
		}
		else
		{
			if (Data.ArenaData.ColosseumData.DeckFormat == Format.Avatar)
			{
				if (!Data.ArenaData.ColosseumData.IsDeckEntry)
				{
					// 受注占術
					Step = STEP.HEROES_DECK_INIT;
				}
				else
				{
					// EntryStatus is set to SetUpComplete locally here; no request is sent for it.
					Data.ArenaData.ColosseumData.EntryStatus = ArenaColosseum.eEntryStatus.SetUpComplete;
					Step = STEP.BASE_INIT;
				}
			}
			else
			{
				Data.ArenaData.ColosseumData.EntryStatus = ArenaColosseum.eEntryStatus.SetUpComplete;
				Step = STEP.BASE_INIT;
			}
		}

		// Resetting the flags lets a reopened screen repeat each step's one-time setup.
		isClassSelect = false;
		isCardPick = false;
		isBattleReady = false;
		isResult = false;
		isRetire = false;

		// The main UI stays hidden until ColosseumUIInit activates it at alpha 0 and
		// StartAnimationUI raises it to 1.
		MainUIRoot.gameObject.SetActive(false);

		// Undoes OnClickBattleBtn's disabling of the battle button and the RESULT case's greying
		// of the retire button.
		BattleBtnObj.buttons[0].isEnabled = true;
		UIManager.SetObjectToGrey(_retireButton.gameObject, false);

		base.onOpen();
	}

	/// <summary>
	/// クローズ時
	/// </summary>
	protected override void onClose()
	{
		/// アトラス.
		if (IsSpecialMode)
		{
			UndoAtlasChangedSprite();
			UndoChangedLabel();
		}

		/// バンドルリソース解放.
		if (_assetPathList != null)
		{
			// Releases every path collected during loading: the background, effects, character,
			// cards and the special atlas.
			Toolbox.ResourcesManager.RemoveAssetGroup(_assetPathList);
		}

		if (Data.ArenaData.ColosseumData.IsTwoPickRule)
		{
			// _cardSelectClass exists only under two-pick rules, matching this check.
			_cardSelectClass.RemoveData();
		}
		_uiCardListClass.RemoveData();

		ResourceHandler resrc = gameObject.GetComponent<ResourceHandler>();
		if (resrc != null)
		{
			resrc.UnloadAll();
		}

		// At BATTLE or RESULT the footer was shown by onMove, so it is hidden when the screen
		// closes.
		if (Step >= STEP.BATTLE)
		{
			UIManager.GetInstance().ShowFooterMenu(false);
		}
	}

	/// <summary>
	/// フェードオープン
	/// </summary>
	private void CreateFadeOpen()
	{
		// The first call on an instance can pass true; after HeroesDeckSelectStart has run, calls
		// pass false.
		UIManager.GetInstance().OnReadyViewScene(_isReadyFadeOpen, null);
	}

	private void HeroesDeckSet(DeckData deck)
	{

		// The chosen deck is sent as a one-element list. The callback ignores its result argument
		// and sets BASE_INIT, so the next onMove fetches the top data.
		ColosseumDeckEntryAvatarTask colosseumDeckEntryAvatarTask = new ColosseumDeckEntryAvatarTask();
		colosseumDeckEntryAvatarTask.SetParameter(new List<DeckData>() { deck });
		StartCoroutine(Toolbox.NetworkManager.Connect(colosseumDeckEntryAvatarTask, (result) =>
		{
			Step = STEP.BASE_INIT;
		}));
	}

	private void OnCancelDeckSelect()
	{
		// Cancelling deck selection goes back to my page tab 3 and opens the colosseum menu once
		// the view change finishes.
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.MyPageMenuIndex = 3;
		param.IsCutCardMotion = true;
		param.OnFinishChangeView = () =>
		{
			MyPageMenu.Instance.GoToColosseum();
		};

		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
	}

	/// <summary>
	/// アクティブ時
	/// </summary>
	public override void onMove()
	{
		// The base update runs before this screen's step handling.
		base.onMove();

		switch (Step)
		{
			// Each INIT case starts its request and sets INIT_WAIT immediately, so later frames do
			// not send it again. The request's callback starts the init coroutine that sets the
			// next step.
			case STEP.TWOPICK_CLASS_INIT:
				ColosseumTwoPickClassInitTask twoPickClassInitTask = new ColosseumTwoPickClassInitTask();
				StartCoroutine(Toolbox.NetworkManager.Connect(twoPickClassInitTask, (result) =>
				{
					StartCoroutine(TwoPickClassSelectInit());
				}));
				Step = STEP.INIT_WAIT;
				break;
			case STEP.TWOPICK_CARD_INIT:
				ColosseumTwoPickCardGetTask twoPickCardInitTask = new ColosseumTwoPickCardGetTask();
				StartCoroutine(Toolbox.NetworkManager.Connect(twoPickCardInitTask, (result) =>
				{
					StartCoroutine(TwoPickCardSelectInit());
				}));
				Step = STEP.INIT_WAIT;
				break;
			case STEP.HEROES_DECK_INIT:
				// Step changes before the coroutine starts, so the next frame cannot start a
				// second deck selection.
				Step = STEP.HEROES_DECK_WAIT;
				StartCoroutine(HeroesDeckSelectStart());
				break;
			case STEP.BASE_INIT:
				ColosseumTopTask colosseumTopTask = new ColosseumTopTask();
				StartCoroutine(Toolbox.NetworkManager.Connect(colosseumTopTask, (result) =>
				{
					BaseInit();
				}));
				Step = STEP.INIT_WAIT;
				break;
			case STEP.TWOPICK_CLASS_SELECT:
				// This case only sets the flag. The selector was shown by TwoPickClassSelectInit,
				// and its decide action advances the step.
				if (!isClassSelect)
				{
					isClassSelect = true;
				}
				break;
			case STEP.TWOPICK_CARD_PICK:
				if (!isCardPick)
				{
					// Runs once: hides the class selector, shows the card selector and initializes
					// it.
					isCardPick = true;
					_classSelectClass.gameObject.SetActive(false);
					_cardSelectClass.gameObject.SetActive(true);
					_cardSelectClass.Init();


					int chaosId = Data.ArenaData.ColosseumData.TwoPickData.CandidateChaos.SelectedChaosId;

					// 格闘家に変換？
					if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPickChaos && chaosId != 0)
					{
						// Under the chaos rule with a non-zero chaos id, the deck name built from
						// the chaos id and ChaosNum is shown in both the selector and the card
						// list.
						string chaosDeckName = ChaosUtil.GetDeckName(chaosId, Data.ArenaData.ColosseumData.ChaosNum);
						_cardSelectClass.SetDeckTypeName(chaosDeckName);

						// デッキ名
						_uiCardListClass.SetClassName(chaosDeckName);
					}
				}
				break;
			case STEP.BATTLE:
				if (!isBattleReady)
				{

					// The caption takes the title of the orb whose index equals the number of
					// recorded results, which is the next battle. For example, 2 results select
					// BattleOrbs[2]. BaseInitCoroutine wrote those titles before setting BATTLE.
					isBattleReady = true;

					// オーブの色判定
					BattleBtnObj.labels[0].text = Data.SystemText.Get
						("Colosseum_0087", BattleOrbs[Data.ArenaData.ColosseumData.BattleResultList.Count].labels[0].text);

					// ColosseumUIInit may switch Step straight on to RESULT when the entry is
					// complete.
					UIManager.GetInstance().ShowFooterMenu(true);
					ColosseumUIInit();
				}
				break;
			case STEP.RESULT:
				if (!isResult)
				{
					isResult = true;
					// Greys the retire button. When the entry ended without retiring, the battle
					// caption is replaced with the Arena_0027 text.
					UIManager.SetObjectToGrey(_retireButton.gameObject, true);
					if (!isRetire)
					{
						//上で対戦を表示しているので棄権時はデフォルトのままにしておきます
						BattleBtnObj.labels[0].text = Data.SystemText.Get("Arena_0027");
					}
				}
				break;
		}
	}

	/// <summary>
	/// 受注占術の初期化
	/// </summary>
	private IEnumerator HeroesDeckSelectStart()
	{
		// The deck info request is sent only after the background is set up, and it runs on the UI
		// manager's coroutine host.
		ColosseumAvatarDeckInfoTask heroesDeckInfotask = new ColosseumAvatarDeckInfoTask();

		yield return StartCoroutine(BgLoadAndSetCoroutine());

		UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(heroesDeckInfotask, (result) =>
		{
			// The selector is added as a child of this screen. Deciding a deck goes to
			// OnDecideHeroesDeck, and cancelling goes to OnCancelDeckSelect.
			GameObject objct = NGUITools.AddChild(this.gameObject, _heroesDeckSelectPrefab.gameObject);
			HeroesGrandPrixDeckSelect deckSelect = objct.GetComponent<HeroesGrandPrixDeckSelect>();

			// 受注占術デッキ選択
			deckSelect.SelectStart(new HeroesGrandPrixDeckSelectData(heroesDeckInfotask), (deckData) =>
			{
				OnDecideHeroesDeck(deckData, deckSelect);
			}, () =>
			{
				OnCancelDeckSelect();
			});

			CreateFadeOpen();
			// Later fade-opens on this instance pass false from here on.
			_isReadyFadeOpen = false;
		}));
	}

	/// <summary>
	/// 受注占術用のデッキが選ばれた
	/// </summary>
	private void OnDecideHeroesDeck(DeckData deck, HeroesGrandPrixDeckSelect deckSelectUI)
	{
		// After the selector fades out and is destroyed, the deck is sent and IsDeckEntry is set
		// locally.
		deckSelectUI.FadeOutAndDestroy(() => { HeroesDeckSet(deck); Data.ArenaData.ColosseumData.IsDeckEntry = true; });
	}

	/// <summary>
	/// 下地の方を初期化
	/// </summary>
	private void BaseInit()
	{
		StartCoroutine(BaseInitCoroutine());
	}

	/// <summary>
	/// 下地の初期化 コルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator BaseInitCoroutine()
	{
		// _deckCardMax must be set here, before CardInit passes it to the card list.
		ArenaColosseum _colosseumData = Data.ArenaData.ColosseumData;
		if (_colosseumData.IsTwoPickRule)
		{
			_deckCardMax = FormatBehaviorManager.TWO_PICK_MAX;
		}
		else
		{
			_deckCardMax = FormatBehaviorManager.NORAML_MAX;
		}

		// Returns immediately on an instance whose assets were already loaded by
		// FileLoadAndSetCoroutine.
		yield return FileLoadAndSetCoroutine();

		CardInit();

		ColosseumInfoLabelInit();

		// The effect sits under the battle button, starts inactive and is switched on by
		// StartAnimationUI; its asset was requested in FileLoadAndSetCoroutine.
		_decideButtonEffect = EffectUtility.CreateEffect2D(new Effect2dCreateParam()
		{
			Parent = BattleBtnObj.gameObject,
			EffectName = "cmn_ui_btn_1",
			ColorCode = IsSpecialMode ? eColorCodeId.ASC_SP_DECISION_BTN_2_COLOR : eColorCodeId.ASC_DECISION_BTN_2_COLOR,
			InitActive = false,
			UnloadAssetList = _assetPathList
		});

		// Nothing after this line yields. The orb titles below are therefore written before the
		// next onMove handles BATTLE and reads them.
		Step = STEP.BATTLE;

		if (_colosseumData.IsFinalRound() == true)
		{
			//勝ち負け数
			bool finalUndetermined = true;
			// finalUndetermined stays true unless the eliminate count is at least 2 and a loss
			// appears among the first min(results, BattleMax - 1) battles. For example, BattleMax
			// 5 with results [win, loss] checks 2 entries, finds the loss and sets it false.
			if (_colosseumData.FinalRoundEliminateCount >= 2)
			{
				int backupCheckRange = Mathf.Min(_colosseumData.BattleResultList.Count, _colosseumData.BattleMax - 1);
				for (int wlCount = 0; wlCount < backupCheckRange; wlCount++)
				{
					if (_colosseumData.BattleResultList[wlCount] == false)
					{
						finalUndetermined = false;
						break;
					}
				}
			}

			//最終日
			for (int orbIndex = 0; orbIndex < BattleOrbs.Length; orbIndex++)
			{
				// While undetermined, the last slot gets Colosseum_0066, the second-to-last gets
				// Colosseum_0082, and the rest are numbered from 1. For example, BattleMax 5 gives
				// special titles to indices 4 and 3.
				if ((orbIndex == _colosseumData.BattleMax - 1) && (finalUndetermined == true))
				{
					BattleOrbs[orbIndex].labels[0].text = Data.SystemText.Get("Colosseum_0066");
				}
				else if ((orbIndex == _colosseumData.BattleMax - 2) && (finalUndetermined == true))
				{
					BattleOrbs[orbIndex].labels[0].text = Data.SystemText.Get("Colosseum_0082");
				}
				else
				{
					BattleOrbs[orbIndex].labels[0].text = Data.SystemText.Get("Colosseum_0083", (orbIndex + 1).ToString());
				}
			}
			// Retire is hidden in the final round. The detail button takes the stage button's
			// spot, and then the stage button takes retire's spot; this order reads the stage
			// position before overwriting it.
			_retireButton.gameObject.SetActive(false);

			_colosseumDetailButton.transform.localPosition = _stageSelectButton.transform.localPosition;
			_stageSelectButton.transform.localPosition = _retireButton.transform.localPosition;
		}
		else
		{
			//予選中
			for (int orbIndex = 0; orbIndex < BattleOrbs.Length; orbIndex++)
			{
				// During qualifying, every orb title is a plain battle number starting at 1.
				BattleOrbs[orbIndex].labels[0].text = Data.SystemText.Get("Common_0103", (orbIndex + 1).ToString());
			}
			_retireButton.gameObject.SetActive(true);
		}

		_colosseumStatusLabel.gameObject.SetActive(true);

		_colosseumRewardBox.Init();


		// シェアボタンの使用可能状態を切り替える
		bool shareButtonUse = !Data.ArenaData.ColosseumData.IsSpecialDeckSelectRule;
		// Sharing is off for the special deck select rule and for the avatar format.
		if (Data.ArenaData.ColosseumData.DeckFormat == Format.Avatar)
		{
			shareButtonUse = false;
		}

		_uiCardListClass.SetShareButtonUse(shareButtonUse);


		// Fades the screen open only after every label and the card list are ready.
		CreateFadeOpen();
	}

	/// <summary>
	/// 詳細の展開
	/// </summary>
	public void OnClickDetailBtnOpen()
	{
		// Shows the deck list scrolled to the top and adds the QR texture for every rule except
		// HOF.
		_uiCardListClass.SetActive(true);
		_uiCardListClass.ResetScroll();

		// QRセット
		if (Data.ArenaData.ColosseumData.Rule != ArenaColosseum.eRule.HOF)
		{
			_uiCardListClass.SetQRSmallTexture();
		}

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
	}

	/// <summary>
	/// 詳細の閉め
	/// </summary>
	public void OnClickDetailBtnClose()
	{
		_uiCardListClass.SetActive(false);
	}

	/// <summary>
	/// ステージ表記
	/// </summary>
	public void OnClickStageButton()
	{
		// The stage info prefab is shown inside a closable dialog with a single OK button.
		GameObject objct = Instantiate(_stageSelectObject);

		SystemText sysText = Data.SystemText;

		dialog = UIManager.GetInstance().CreateDialogClose(false, false);
		dialog.SetObj(objct);
		dialog.SetTitleLabel(Data.SystemText.Get("Common_0021"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
	}

	/// <summary>
	/// 対戦ボタンを押下
	/// </summary>
	private void OnClickBattleBtn()
	{
		// If the battle scene is already current, the click is only logged and ignored.
		if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle)
		{
			LocalLog.AccumulateTraceLog("Move Matching From ColosseumUI");
			return;
		}

		bool colosseumIsFinish = Data.ArenaData.ColosseumData.IsFinish;

		// Disabled so repeated clicks do nothing; onOpen enables it again.
		BattleBtnObj.buttons[0].isEnabled = false;

		//最終日のボタン押下で分岐する場合があるのでなんとなく作っておきます。
		if ((colosseumIsFinish == false) && (isRetire == false))
		{
			// An unfinished, non-retired entry sets up the data manager and moves to RankMatch.
			// Otherwise the else branch runs the finish-with-reward request.
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);

			DataMgr _dataMgr = GameMgr.GetIns().GetDataMgr();
			Data.CurrentFormat = Data.ArenaData.ColosseumData.DeckFormat;

			// The entry's first deck supplies the cards, sleeve, format and attribute sent into
			// matching.
			DeckData deck = Data.ArenaData.ColosseumData.DeckList[0];
			// Maps the rule to a battle type. The plain two-pick rule also picks cube or normal
			// from the challenge data, and chaos sets the chaos format. A rule not listed leaves
			// m_BattleType unchanged.
			switch (Data.ArenaData.ColosseumData.Rule)
			{
				case ArenaColosseum.eRule.TwoPick:
					GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumTwoPick;
					// 二柱神キューブ
					if (Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat == TwoPickFormat.Cube)
					{
						GameMgr.GetIns().GetDataMgr().TwoPickFormat = TwoPickFormat.Cube;
					}
					else
					{
						GameMgr.GetIns().GetDataMgr().TwoPickFormat = TwoPickFormat.Normal;
					}

					break;
				case ArenaColosseum.eRule.TwoPickChaos:
					GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumTwoPick;
					GameMgr.GetIns().GetDataMgr().TwoPickFormat = TwoPickFormat.Chaos;
					break;
				case ArenaColosseum.eRule.HOF:
					GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumHof;
					break;
				case ArenaColosseum.eRule.RotationBo1:
				case ArenaColosseum.eRule.UnlimitedBo1:
				case ArenaColosseum.eRule.Crossover:
				case ArenaColosseum.eRule.MyRotation:
					GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumNormal;
					break;
				case ArenaColosseum.eRule.WindFall:
					GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumWindFall;
					break;
				case ArenaColosseum.eRule.Avatar:
					GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ColosseumAvatar;
					break;
			}

			// Copies the entry id, skin, card ids, sleeve and format into the data manager before
			// the scene change.
			_dataMgr.SetSelectDeckId(Data.ArenaData.ColosseumData.DeckEntryId);
			_dataMgr.LastSelectDeckAttributeType = deck.DeckAttributeType;
			_dataMgr.SetPlayerCharaIdBySkinId(selectSkinId);
			_dataMgr.SetCurrentDeckData(deck.GetCardIdList().ToArray());
			_dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());
			_dataMgr.SetSelectDeckFormat(deck.Format);

			Data.ArenaData.ColosseumData.IsRankMatching = false;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);


		}
		else
		{
			// The finish request opens the reward box, which then shows ShowReceivedDialog.
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			//棄権時の勝率算出のため、終了なしで報酬時だが、別にタスク設定
			FinishTaskAttachedReward();
		}

	}

	/// <summary>
	/// 棄権ボタン
	/// </summary>
	private void OnClickRetireBtn()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		SystemText sysText = Data.SystemText;

		dialog = UIManager.GetInstance().CreateDialogClose(false, false);
		// 棄権
		dialog.SetTitleLabel(Data.SystemText.Get("Common_0051"));

		// Rounds from FinalA upward use the final-round retire text; this relies on the eRound
		// ordering.
		if (Data.ArenaData.ColosseumData.Round >= ArenaColosseum.eRound.FinalA)
		{
			dialog.SetText(Data.SystemText.Get("Colosseum_0031"));
		}
		else
		{
			dialog.SetText(Data.SystemText.Get("Arena_0026"));
		}

		dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
		dialog.SetButtonText(Data.SystemText.Get("Dia_Arena_006_Button"));
		// The red button's handler is named by string, so OnRetireReady must keep this exact name.
		dialog.SetReturnMsg(gameObject, "OnRetireReady");
		//ダイアログ事情によってパネルを手動調整出来る処理
		dialog.SetPanelDepth(2000);
	}

	/// <summary>
	/// 棄権開始
	/// </summary>
	private void OnRetireReady()
	{
		// Sends the retire request; RetireTaskSuccess continues when it completes.
		ColosseumRetireTask task = new ColosseumRetireTask();
		StartCoroutine(Toolbox.NetworkManager.Connect(task, RetireTaskSuccess));
	}

	/// <summary>
	/// 棄権成功時
	/// </summary>
	/// <param name="inResult"></param>
	private void RetireTaskSuccess(NetworkTask.ResultCode inResult)
	{
		//ここより先は、戦績成功時に行うので、必要な処理はここで行う
		Step = STEP.RESULT;
		// Setting RESULT and isRetire here makes the next onMove grey the retire button and keep
		// the battle caption, while the reward box opens and then shows the received dialog.
		isRetire = true;
		StartCoroutine(_colosseumRewardBox.OpenBox(_assetPathList, ShowReceivedDialog));
	}

	/// <summary>
	/// 二柱神終了後の設定タスク
	/// </summary>
	private void FinishTaskAttachedReward()
	{
		//ここより先は、戦績成功時に行うので、必要な処理はここで行う
		ColosseumFinishAttachedRewardTask task = new ColosseumFinishAttachedRewardTask();
		// FinishTaskSuccess opens the reward box once the request completes.
		StartCoroutine(Toolbox.NetworkManager.Connect(task, FinishTaskSuccess));
	}

	/// <summary>
	/// 終了成功時
	/// </summary>
	/// <param name="inResult"></param>
	private void FinishTaskSuccess(NetworkTask.ResultCode inResult)
	{
		//ここより先は、戦績成功時に行うので、必要な処理はここで行う
		StartCoroutine(_colosseumRewardBox.OpenBox(_assetPathList, ShowReceivedDialog));

	}

	/// <summary>
	/// 二柱神クラスを決定
	/// </summary>
	/// <param name="classId"></param>
	/// <param name="chaosId"></param>
	/// <param name="skinId"></param>
	public void TwoPickClassSet(int classId, int chaosId, int skinId)
	{
		// Writes the class into the first deck, sets the deck skin from the class default rather
		// than skinId, sets TWOPICK_CARD_PICK and tells the card list the clan. When CardInit
		// calls this inside BaseInitCoroutine, Step is overwritten with BATTLE before any yield.
		this.selectSkinId = skinId;

		this.selectClassId = classId;
		Data.ArenaData.ColosseumData.DeckList[0].SetDeckClassID(this.selectClassId);
		Data.ArenaData.ColosseumData.DeckList[0].SetSkinId(GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(classId).skin_id);

		Step = STEP.TWOPICK_CARD_PICK;

		// カードレアリティ判定のためにクラス情報をちゃんとセットしておく
		_uiCardListClass.SetClan((CardBasePrm.ClanType)classId);
	}

	/// <summary>
	/// 戦績表示
	/// </summary>
	private void ColosseumUIInit()
	{
		// _battleMax holds the number of played results, and _battleNum holds the total BattleMax.
		int _battleMax = Data.ArenaData.ColosseumData.BattleResultList.Count;
		int _winBattleNum = Data.ArenaData.ColosseumData.WinBattleNum;
		int _battleNum = Data.ArenaData.ColosseumData.BattleMax;
		bool _retireFlag = Data.ArenaData.ColosseumData.IsRetire;

		//戦闘回数によるグリッドの調整
		BattleOrbsGrid.cellWidth = ORB_GRID_WIDTH / (Data.ArenaData.ColosseumData.BattleMax - 1);

		// The selector marker shows only while battles remain.
		if (_battleMax < _battleNum)
		{
			SelecterObj.gameObject.SetActive(true);
		}
		else
		{
			SelecterObj.gameObject.SetActive(false);
		}

		// リザルトアニメーションエフェクト対応
		_loadEffectNum = 0;

		// Each slot falls into one of three cases: played (win or lose orb plus an effect), future
		// (small empty orb) or current (selector). For example, BattleMax 5 with results [win,
		// loss] gives orbs 0–1 played, 2 current, 3–4 small and 5–6 hidden.
		for (int count = 0; count < MAX_BATTLE_COUNT; count++)
		{
			NguiObjs _obj = BattleOrbs[count];
			bool isWinOrLose;

			// Slots beyond the entry's battle count are hidden.
			if (count > _battleNum - 1)
			{
				_obj.gameObject.SetActive(false);
				continue;
			}
			else
			{
				_obj.gameObject.SetActive(true);
			}

			//勝ち負け
			if (count < _battleMax)
			{
				isWinOrLose = Data.ArenaData.ColosseumData.BattleResultList[count];

				_obj.labels[TITLE_LABEL].gameObject.SetActive(true);
				_obj.labels[WIN_LABEL].gameObject.SetActive(isWinOrLose);
				_obj.labels[LOSE_LABEL].gameObject.SetActive(!isWinOrLose);

				// オーブUISprite切り替え
				UISprite ICON_SPRITE = _obj.sprites[0];

				ICON_SPRITE.spriteName = isWinOrLose ? ICON_WIN_SPRITE : ICON_LOSE_SPRITE;
				ICON_SPRITE.width = ORB_NORMAL_SIZE;
				ICON_SPRITE.height = ORB_NORMAL_SIZE;

				// Result effects start inactive and are switched on later by
				// LoadEffectWaitCoroutine.
				_effectObjectList.Add(EffectUtility.CreateEffect2D(new Effect2dCreateParam()
				{
					Parent = _obj.gameObject,
					EffectName = isWinOrLose ? GetWinOrbEffectName() : GetLoseOrbEffectName(),
					ColorCode = isWinOrLose ? GetWinOrbEffectColor() : GetLoseOrbEffectColor(),
					InitActive = false,
					UnloadAssetList = _assetPathList
				}));
			}
			else if (count > _battleMax)
			{
				_obj.labels[TITLE_LABEL].gameObject.SetActive(true);
				_obj.labels[WIN_LABEL].gameObject.SetActive(false);
				_obj.labels[LOSE_LABEL].gameObject.SetActive(false);

				_obj.sprites[0].spriteName = ICON_NORMAL_SPRITE;
				_obj.sprites[0].width = ORB_MIN_SIZE;
				_obj.sprites[0].height = ORB_MIN_SIZE;
			}
			else
			{
				//決勝で敗退した場合特別な処理
				if ((Data.ArenaData.ColosseumData.IsFinalRound() == true) && (_battleMax - _winBattleNum >= Data.ArenaData.ColosseumData.FinalRoundEliminateCount))
				{
					_obj.labels[TITLE_LABEL].gameObject.SetActive(true);
					_obj.labels[WIN_LABEL].gameObject.SetActive(false);
					_obj.labels[LOSE_LABEL].gameObject.SetActive(false);

					_obj.sprites[0].spriteName = ICON_NORMAL_SPRITE;
					_obj.sprites[0].width = ORB_MIN_SIZE;
					_obj.sprites[0].height = ORB_MIN_SIZE;

					SelecterObj.gameObject.SetActive(false);
				}
				else
				{
					_obj.labels[TITLE_LABEL].gameObject.SetActive(true);
					_obj.labels[WIN_LABEL].gameObject.SetActive(false);
					_obj.labels[LOSE_LABEL].gameObject.SetActive(false);

					_obj.sprites[0].spriteName = ICON_NORMAL_SPRITE;

					// The selector is moved under the current orb and placed at its icon.
					SelecterObj.transform.SetParent(_obj.gameObject.transform);
					SelecterObj.transform.localPosition = _obj.sprites[0].transform.localPosition;
				}
			}
		}

		WinLabel.text = _winBattleNum.ToString();

		// Activated at zero alpha; StartAnimationUI makes it visible after the fade.
		MainUIRoot.gameObject.SetActive(true);
		MainUIRoot.alpha = 0;

		// The entry is complete when every battle is played, the entry is marked retired, or it is
		// marked finished.
		if ((_battleMax >= _battleNum) || _retireFlag || Data.ArenaData.ColosseumData.IsFinish)
		{
			Step = STEP.RESULT;
		}

		// 記録に二柱制限かけてるので一旦ローカルに移してます
		selectClassId = Data.ArenaData.ColosseumData.DeckList[0].GetDeckClassID();
		selectSkinId = Data.ArenaData.ColosseumData.DeckList[0].GetSkinId();

		// The path uses the skin id padded to two digits; for example, skin 7 becomes "07".
		Texture tex = Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(selectSkinId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBase, true), true, false) as Texture;
		ClassCharacterTexture.mainTexture = tex;

		// Fades the input mask to transparent over half a second.
		TweenAlpha.Begin(_bgMask, 0.5f, 0);

		StartCoroutine(StartAnimationUI());
	}

	/// <summary>
	/// UIの登場アニメーション
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartAnimationUI()
	{
		// Waits for any screen fade to end before placing the objects.
		while (UIManager.GetInstance().isFading())
		{
			yield return null;
		}

		// Offsets each object from its rest position by its entry offset, then tweens it back.
		ClassCharacterTexture.transform.localPosition = defPosDict["ClassObj"] + LEADER_ENTRY_POSITION;
		BattleBtnObj.transform.localPosition = defPosDict["BattleBtnObj"] + BATTLE_BUTTON_ENTRY_POSITION;
		WindowObj.transform.localPosition = defPosDict["WindowObj"] + WINDOW_ENTRY_POSITION;

		MainUIRoot.alpha = 1;

		// Tweens run with delays of 0, 0.2 and 0.5 seconds. iTween calls OnCompleteWindowMoveTween
		// by name when the character arrives and OnCompleteBtnMoveTween when the button arrives.
		iTween.MoveTo(ClassCharacterTexture.gameObject, iTween.Hash("position", defPosDict["ClassObj"], "time", 0.5f, "delay", 0.0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "OnCompleteWindowMoveTween", "oncompletetarget", this.gameObject));
		iTween.MoveTo(WindowObj, iTween.Hash("position", defPosDict["WindowObj"], "time", 0.5f, "delay", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		StartCoroutine(WindowMoveSePlay());
		iTween.MoveTo(BattleBtnObj.gameObject, iTween.Hash("position", defPosDict["BattleBtnObj"], "time", 0.5f, "delay", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "OnCompleteBtnMoveTween", "oncompletetarget", this.gameObject));
		// The decide effect appears as the slide-in starts.
		_decideButtonEffect.SetActive(true);
	}

	/// <summary>
	/// リザルトモーション開始用
	/// </summary>
	private void OnCompleteWindowMoveTween()
	{
		// The orb effects are revealed only after the character's tween completes.
		StartCoroutine(LoadEffectWaitCoroutine());
	}

	/// <summary>
	/// リザルトモーション フラッシュ開始用
	/// </summary>
	private IEnumerator LoadEffectWaitCoroutine()
	{
		// Waits until the counter reaches zero, then shows every result effect at once.
		while (_loadEffectNum > 0)
		{
			yield return null;
		}

		for (int i = 0; i < _effectObjectList.Count; i++)
		{
			_effectObjectList[i].SetActive(true);
		}
	}

	private IEnumerator WindowMoveSePlay()
	{
		// Polls each frame until the parent panel reports the window sprite visible, then plays
		// the sound once; it keeps polling while the sprite is not visible.
		UISprite windowBaseSprite = WindowObj.GetComponent<UISprite>();
		UIPanel parenetPanel = windowBaseSprite.transform.parent.GetComponent<UIPanel>();

		while (true)
		{
			if (parenetPanel.IsVisible(windowBaseSprite))
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
				break;
			}

			//1フレーム待機
			yield return null;
		}
	}

	/// <summary>
	/// コロシアム詳細
	/// </summary>
	private void OnClickColosseumDetailButton()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

		ColosseumDetailTask task = new ColosseumDetailTask();
		// The detail request runs first; its callback has the colosseum data build the dialog from
		// _detailPrefab.
		StartCoroutine(Toolbox.NetworkManager.Connect(task, ColosseumDetailTaskSucces));
	}

	/// <summary>
	/// 勝敗ダイアログ
	/// </summary>
	/// <param name="inResultCode"></param>
	private void ColosseumDetailTaskSucces(NetworkTask.ResultCode inResultCode)
	{
		ArenaColosseum _colosseumData = Data.ArenaData.ColosseumData;
		_colosseumData.CreateDetailDialog(_detailPrefab);
	}

	/// <summary>
	/// ダイアログの表示
	/// </summary>
	protected void ShowReceivedDialog()
	{
		// Adds every reward to one reward panel on the Loading layer. Before FinalA, closing leads
		// to the EndDialogCreate summary; from FinalA on, it goes straight to my page.
		List<ReceivedReward> rewardList = Data.ArenaData.ColosseumData.RewardList;
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);

		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(Data.SystemText.Get("Mail_0021"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetLayer("Loading");

		RewardBase result = NGUITools.AddChild(dialog.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject).GetComponent<RewardBase>();
		for (int count = 0; count < rewardList.Count; count++)
		{
			result.AddReward(rewardList[count]);
		}

		result.EndCreate();

		if (Data.ArenaData.ColosseumData.Round < ArenaColosseum.eRound.FinalA)
		{
			// ダイアログ終了から後の処理

			dialog.OnClose = EndDialogCreate;
		}
		else
		{
			// コロシアムの時はここでマイページメニューへ進ませない様にする
			dialog.OnClose = () => { UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage); };
		}
	}

	/// <summary>
	/// ダイアログの近接処理
	/// </summary>
	private void EndDialogCreate()
	{
		// Builds three parts and joins them: a survive line chosen by retry versus eliminated and
		// by last day versus not, an optional promotion line and an optional yellow notice.
		ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;
		string dialogText = string.Empty;

		//本文
		string surviveText = string.Empty;
		string promotionText = string.Empty;
		string promotionResultText = string.Empty;
		string groupSuffix = string.Empty;
		string undecidedText = string.Empty;

		if (colosseumData.IsRetry == true)
		{
			//敗退回避
			if (colosseumData.IsLastDay == true)
			{
				//最終日
				surviveText = Data.SystemText.Get("Colosseum_0050", colosseumData.RetryRemainingNum.ToString());
			}
			else
			{
				//予選中
				surviveText = Data.SystemText.Get("Colosseum_0047", colosseumData.RetryRemainingNum.ToString());
			}
		}
		else
		{
			//敗退
			if (colosseumData.IsLastDay == true)
			{
				//最終日
				surviveText = Data.SystemText.Get("Colosseum_0051", colosseumData.RetryRemainingNum.ToString());
			}
			else
			{
				//予選中
				surviveText = Data.SystemText.Get("Colosseum_0049", colosseumData.RetryRemainingNum.ToString());
			}
		}

		//昇格
		if (colosseumData.Round == ArenaColosseum.eRound.Round1)
		{
			//1次予選
			if (colosseumData.NextRound == ArenaColosseum.eRound.Round2B)
			{
				// For example, Round1 with next round Round2B, a retry and not the last day gives
				// Colosseum_0098 with this text, plus the Colosseum_0048 notice for Round2B.
				promotionText = Data.SystemText.Get("Colosseum_0020");
			}
		}
		else
		{
			//2次予選以降
			if (colosseumData.NextRound == ArenaColosseum.eRound.Undecided)
			{
				//基本的に敗退を想定？
				promotionText = Data.SystemText.Get("Colosseum_0008");
			}
			else if ((colosseumData.Round == ArenaColosseum.eRound.Round2A) && (colosseumData.NextRound != ArenaColosseum.eRound.FinalA))
			{
				promotionText = Data.SystemText.Get("Colosseum_0020");
				// The suffix selects the _Group variants of the promotion keys.
				groupSuffix = "_Group";
			}
		}

		// On the last day without a retry, no promotion line is added.
		if (promotionText != string.Empty)
		{
			//通常
			if (colosseumData.IsLastDay == false)
			{
				if (colosseumData.IsRetry == true)
				{
					//昇格する or 敗退回避
					promotionResultText = Data.SystemText.Get("Colosseum_0098" + groupSuffix, promotionText);
				}
				else
				{
					//プレイ可能
					promotionResultText = Data.SystemText.Get("Colosseum_0099" + groupSuffix, promotionText);
				}
			}
			else
			{
				if (colosseumData.IsRetry == true)
				{
					promotionResultText = Data.SystemText.Get("Colosseum_0098" + groupSuffix, promotionText);
				}
			}

			if (promotionResultText != string.Empty)
			{
				// The leading newline is added only when there is a line to separate.
				promotionResultText = "\n" + promotionResultText;
			}
		}

		//資格無し
		if (colosseumData.Round == ArenaColosseum.eRound.Round1)
		{
			//1次予選
			if ((colosseumData.NextRound == ArenaColosseum.eRound.Round2A) || (colosseumData.NextRound == ArenaColosseum.eRound.Round2B))
			{
				undecidedText = Data.SystemText.Get("Colosseum_0048", colosseumData.GetGroupText(colosseumData.NextRound));
			}
		}
		else
		{
			//2次予選以降
			if (colosseumData.NextRound == ArenaColosseum.eRound.Undecided)
			{
				undecidedText = Data.SystemText.Get("Colosseum_0052");
			}
			else if ((colosseumData.NextRound == ArenaColosseum.eRound.FinalA) || (colosseumData.NextRound == ArenaColosseum.eRound.FinalB))
			{
				undecidedText = Data.SystemText.Get("Colosseum_0037_Group", colosseumData.GetGroupText(colosseumData.NextRound));
			}
		}

		if (undecidedText != string.Empty)
		{
			//通常
			undecidedText = "\n\n[fcd24a]" + undecidedText + "[-]";
		}

		//3項合体
		dialogText = surviveText + promotionResultText + undecidedText;

		//ダイアログ情報
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetTitleLabel(Data.SystemText.Get("Colosseum_0001"));
		dialog.SetText(dialogText);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

		//戻る先は変わらない感じです。
		dialog.OnClose = () => { UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage); };
	}

	/// <summary>
	/// コロシアム情報ラベルのセット
	/// </summary>
	private void ColosseumInfoLabelInit()
	{
		SystemText sysText = Data.SystemText;
		ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;

		string stepText = string.Empty;
		string dayText = string.Empty;

		// Stage 1 shows the round number, stage 2 adds the group text to that number, and finals
		// show the final label with the group. The time text follows after three spaces.
		if (colosseumData.GetStageNoFromRoundId(colosseumData.Round) == ArenaColosseum.eStageNo.Stage1)
		{
			//1次予選トーナメント
			stepText = sysText.Get("Colosseum_0007", colosseumData.GetRoundNumber(colosseumData.Round).ToString());
		}
		else if (colosseumData.GetStageNoFromRoundId(colosseumData.Round) == ArenaColosseum.eStageNo.Stage2)
		{
			//2次予選トーナメント
			stepText = sysText.Get("Colosseum_0040", sysText.Get("Colosseum_0007", colosseumData.GetRoundNumber(colosseumData.Round).ToString()), colosseumData.GetGroupText(colosseumData.Round));
		}
		else
		{
			//決勝トーナメント
			stepText = sysText.Get("Colosseum_0040", sysText.Get("Colosseum_0008"), colosseumData.GetGroupText(colosseumData.Round));
		}
		//時間
		dayText = colosseumData.NowRoundTimeText;
		_colosseumInfoLabel.text = stepText + "   " + dayText;


		//大会結果
		if (colosseumData.IsFinalRound() == true)
		{
			//決勝
			if (colosseumData.IsClear == true)
			{
				_colosseumStatusLabel.text = "[fcd24a]" + sysText.Get("Colosseum_0038", colosseumData.Name) + "[-]";
			}
			else
			{
				_colosseumStatusLabel.text = "[fcd24a]" + sysText.Get("Colosseum_0095", colosseumData.FinalRoundEliminateCount.ToString()) + "[-]";
			}
		}
		else
		{
			//予選
			string statusText;

			// For example, BattleMax 5 with 3 played gives 2 remaining. With ClearWinNum 3 and 1
			// win, 1 + 2 is not greater than 3, so the passing text says 2 more wins are needed;
			// with 0 wins the eliminated text is shown.
			int wl = colosseumData.BattleMax - colosseumData.BattleResultList.Count;  //残りの白黒の玉の数

			if (colosseumData.Round == ArenaColosseum.eRound.Round1)
			{
				//1次予選
				if (colosseumData.NextRound == ArenaColosseum.eRound.Round2A)
				{
					//特殊ケース
					statusText = sysText.Get("Colosseum_0034");
				}
				else if (colosseumData.ClearWinNum > colosseumData.WinBattleNum + wl)
				{
					//脱落
					statusText = sysText.Get("Colosseum_0096", colosseumData.ClearWinNum.ToString());
				}
				else
				{
					//通過
					statusText = sysText.Get("Colosseum_0035", (colosseumData.ClearWinNum - colosseumData.WinBattleNum).ToString(), sysText.Get("Colosseum_0020"));
				}
			}
			else
			{
				//2次予選以降
				string groupText = colosseumData.GetGroupText(colosseumData.Round);

				// && binds tighter than ||, so this means next round undecided OR (Round2A and
				// next round not FinalA). Anything else gets the finals-advance text.
				if ((colosseumData.NextRound == ArenaColosseum.eRound.Undecided) || (colosseumData.Round == ArenaColosseum.eRound.Round2A) && (colosseumData.NextRound != ArenaColosseum.eRound.FinalA))
				{
					if (colosseumData.ClearWinNum > colosseumData.WinBattleNum + wl)
					{
						//脱落
						statusText = sysText.Get("Colosseum_0097_Group", groupText, colosseumData.ClearWinNum.ToString());
					}
					else
					{
						//通過
						statusText = sysText.Get("Colosseum_0036_Group", (colosseumData.ClearWinNum - colosseumData.WinBattleNum).ToString(), groupText);
					}
				}
				else
				{
					//決勝進出
					statusText = sysText.Get("Colosseum_0037_Group", groupText);
				}
			}
			_colosseumStatusLabel.text = "[fcd24a]" + statusText + "[-]";
		}
	}

	/// <summary>
	/// マイページへ戻る用
	/// </summary>
	private void ReturnMyPageMenu()
	{
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
		param.MyPageMenuIndex = 3;
		param.IsCutCardMotion = true;
		param.OnFinishChangeView = () =>
		{
			MyPageMenu.Instance.GoToColosseum();
		};

		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
	}

	/// <summary>
	/// 二柱神クラス選択時の初期化を行う
	/// </summary>
	/// <returns></returns>
	private IEnumerator TwoPickClassSelectInit()
	{
		// Loads the background, shows the mask and class selector, and fills it with chaos
		// characters under the chaos rule or with the three candidate classes otherwise. It then
		// sets up the card list and moves to TWOPICK_CLASS_SELECT.
		ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;

		yield return BgLoadAndSetCoroutine();

		_bgMask.SetActive(true);

		_classSelectClass.Init(_topBar);
		_classSelectClass.gameObject.SetActive(true);

		if (colosseumData.Rule == ArenaColosseum.eRule.TwoPickChaos)
		{
			_classSelectClass.SetChaosChara(Data.ArenaData.ColosseumData.TwoPickData.CandidateChaos.CharaData, Data.ArenaData.ColosseumData.ChaosNum);
		}
		else
		{
			int[] classListArray = new int[] { colosseumData.TwoPickData.CandidateClass.classId1, colosseumData.TwoPickData.CandidateClass.classId2, colosseumData.TwoPickData.CandidateClass.classId3 };
			_classSelectClass.setClass(classListArray);
		}

		if (IsSpecialMode)
		{
			_classSelectClass.SetDecideButtonEffectColor(eColorCodeId.GP_SP_DECISION_BTN_2_COLOR);
		}

		// The list is initialized with no deck name, no clan and the two-pick card limit.
		_uiCardListClass.Init(this.gameObject, CardDetail, null, OnClickDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, null, FormatBehaviorManager.TWO_PICK_MAX);
		// 実態を置けない位置に居た場合の対策
		_uiCardListClass.ReSearchUIRoot();
		_uiCardListClass.SetFormat(Data.ArenaData.ColosseumData.DeckFormat);

		Step = STEP.TWOPICK_CLASS_SELECT;
		CreateFadeOpen();
	}

	/// <summary>
	/// 二柱神カード選択時の初期化を行う
	/// </summary>
	/// <returns></returns>
	private IEnumerator TwoPickCardSelectInit()
	{
		// Loads the assets, then CardInit reapplies the saved class, which sets TWOPICK_CARD_PICK.
		yield return FileLoadAndSetCoroutine();

		CardInit();

		// CardInit hid the mask, so it is shown again here.
		_bgMask.SetActive(true);

		// Runs after CardInit's own Init call, with no deck name or clan and the two-pick limit.
		_uiCardListClass.Init(this.gameObject, CardDetail, null, OnClickDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, null, FormatBehaviorManager.TWO_PICK_MAX);
		_uiCardListClass.ReSearchUIRoot();
		_uiCardListClass.SetFormat(Data.ArenaData.ColosseumData.DeckFormat);

		Step = STEP.TWOPICK_CARD_PICK;
		CreateFadeOpen();
	}

	/// <summary>
	/// リソースのロード
	/// </summary>
	private IEnumerator FileLoadAndSetCoroutine()
	{
		// The guard is set before the first yield, so a second call on this instance skips the
		// whole load.
		if (_isLoadEnd == false)
		{
			_isLoadEnd = true;

			ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;
			DeckData colosseumDeck = colosseumData.DeckList[0];

			bool isLoad = true;

			yield return BgLoadAndSetCoroutine();

			List<string> fileNameList = new List<string>();

			selectClassId = colosseumDeck.GetDeckClassID();
			selectSkinId = colosseumDeck.GetSkinId();

			//格闘家の場合に実態モデルをセット
			if (Data.ArenaData.ColosseumData.Rule == ArenaColosseum.eRule.TwoPickChaos)
			{
				// Under the chaos rule the selected character id is used as the skin for the
				// character asset.
				selectSkinId = Data.ArenaData.ColosseumData.TwoPickData.CandidateChaos.SelectedCharaId;
			}

			fileNameList.Add(Toolbox.ResourcesManager.GetAssetTypePath(selectSkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase));

			List<int> cardlist = new List<int>();

			// Card assets are requested only when the deck holds cards.
			if (colosseumDeck != null && !colosseumDeck.IsNoCard())
			{
				cardlist.AddRange(colosseumDeck.GetCardIdList());
			}

			fileNameList.AddRange(_uiCardListClass.GetLoadFileList(cardlist));

			fileNameList.Add(Toolbox.ResourcesManager.GetAssetTypePath("cmn_ui_btn_1", ResourcesManager.AssetLoadPathType.Effect2D));
			fileNameList.Add(Toolbox.ResourcesManager.GetAssetTypePath(GetWinOrbEffectName(), ResourcesManager.AssetLoadPathType.Effect2D));
			fileNameList.Add(Toolbox.ResourcesManager.GetAssetTypePath(GetLoseOrbEffectName(), ResourcesManager.AssetLoadPathType.Effect2D));

			if (fileNameList.Count > 0)
			{
				// The load runs as its own coroutine; paths are recorded at once for release, and
				// the wait lasts until its callback clears isLoad.
				StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(fileNameList, () => isLoad = false, true));
				_assetPathList.AddRange(fileNameList);
				yield return StartCoroutine(Wizard.UIUtility.WaitUntil(() => isLoad == false));
			}
		}
	}

	private IEnumerator BgLoadAndSetCoroutine()
	{
		ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;

		List<string> fileNameList = new List<string>();

		bool isLoad = true;
		bool isEffectLoad = true;

		// For example, normal mode in a final round reads row 0, column 1.
		int specialIndex = IsSpecialMode ? SPECIAL_BG_RES_DEF_ROW : NORMAL_BG_RES_DEF_ROW;
		int finalIndex = colosseumData.IsFinalRound() ? FINAL_BG_RES_DEF_COL : NOT_FINAL_BG_RES_DEF_COL;

		string bgTextureName = BG_TEXTURE_NAME_TABLE[specialIndex, finalIndex];
		string bgEffectName = BG_EFFECT_NAME_TABLE[specialIndex, finalIndex];
		fileNameList.Add(Toolbox.ResourcesManager.GetAssetTypePath(bgTextureName, Cute.ResourcesManager.AssetLoadPathType.Background));
		fileNameList.Add(Toolbox.ResourcesManager.GetAssetTypePath(bgEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D));

		if (fileNameList.Count > 0)
		{
			StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(fileNameList, () => isLoad = false, true));
			_assetPathList.AddRange(fileNameList);
			yield return new WaitUntil(() => { return isLoad == false; });
		}

		// Each call instantiates a new effect under _bgEffectRoot and sets it to EFFECT_SCALE.
		var bgEffectInstance = Instantiate(Toolbox.ResourcesManager.LoadObject<GameObject>(Toolbox.ResourcesManager.GetAssetTypePath(bgEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false));

		bgEffectInstance.transform.SetParent(_bgEffectRoot.transform);
		bgEffectInstance.transform.localScale = EFFECT_SCALE;

		//シェーダだけ整形
		_assetPathList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_bgEffectRoot, () => isEffectLoad = false));
		while (isEffectLoad) yield return null;

		// The root is activated only after the shader setup callback clears isEffectLoad; the
		// texture is assigned last.
		_bgEffectRoot.SetActive(true);

		_bgTexture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(Toolbox.ResourcesManager.GetAssetTypePath(bgTextureName, Cute.ResourcesManager.AssetLoadPathType.Background, true));
	}

	/// <summary>
	/// カードの初期化
	/// </summary>
	private void CardInit()
	{
		// Hides the mask, reapplies the two-pick class, and passes the deck name only for
		// non-two-pick rules. It initializes the list with the deck's clan and _deckCardMax, then
		// adds the format, subclass and sorted cards.
		ArenaColosseum colosseumData = Data.ArenaData.ColosseumData;
		DeckData colosseumDeck = colosseumData.DeckList[0];

		// デッキセット
		_bgMask.SetActive(false);

		if (colosseumData.IsTwoPickRule)
		{
			TwoPickClassSet(colosseumDeck.GetDeckClassID(), colosseumData.TwoPickData.CandidateChaos.SelectedChaosId, colosseumDeck.GetSkinId());
		}

		string deckName = null;
		if (colosseumData.IsTwoPickRule == false)
		{
			deckName = colosseumDeck.GetDeckName();
		}

		_uiCardListClass.Init(this.gameObject, CardDetail, deckName, OnClickDetailBtnClose, LayerMask.LayerToName(DetailLayer), false, (CardBasePrm.ClanType)colosseumDeck.GetDeckClassID(), _deckCardMax);
		_uiCardListClass.ReSearchUIRoot();

		if (colosseumData.Rule == ArenaColosseum.eRule.MyRotation)
		{
			// Myローテに関してはフォーマットとかデッキタイプとかの表示関係無しでカードのみ
			_uiCardListClass.SetDeck(colosseumDeck);
			// The MyRotation rule shows only the deck's cards and returns before the format,
			// subclass, name and QR steps.
			return;
		}

		// まずフォーマットセット
		if (colosseumData.DeckFormat == Format.Avatar)
		{
			// 受注占術だけ他とは違うデッキ情報パネルなので切り替えます
			_uiCardListClass.UpdataAvatarFormatDisplay(true, colosseumDeck);
		}

		// The avatar format switches the list to its own deck info panel before the format is set.
		_uiCardListClass.SetFormat(colosseumData.DeckFormat);

		// サブクラスに対応したフォーマットのみ処理
		if (FormatBehaviorManager.GetDefaultBehaviour(colosseumData.DeckFormat).UseSubClass)
		{
			// Only formats whose default behaviour uses a subclass get the class pair.
			_uiCardListClass.SetClassSet(new ClassSet(colosseumDeck.GetDeckClassID(), colosseumDeck.GetDeckSubClassID()));
		}

		// 格闘家の場合はデッキ名をセットする
		if (colosseumData.Rule == ArenaColosseum.eRule.TwoPickChaos)
		{
			int chaosId = Data.ArenaData.ColosseumData.TwoPickData.CandidateChaos.SelectedChaosId;
			if (chaosId != 0)
			{
				// A zero chaos id keeps the existing class name.
				_uiCardListClass.SetClassName(ChaosUtil.GetDeckName(chaosId, Data.ArenaData.ColosseumData.ChaosNum));
			}
		}

		// デッキが有ったとき
		if (!colosseumDeck.IsNoCard())
		{
			List<int> originalSort = new List<int>();
			originalSort.AddRange(colosseumDeck.GetCardIdList());

			// Cards are added in the card manager's sorted order.
			List<int> sortList = UIManager.GetInstance().getUIBase_CardManager().SortIDList(originalSort);

			for (int i = 0; i < sortList.Count; i++)
			{
				_uiCardListClass.addScrollItem(sortList[i]);
			}

			// デッキ最大枚数が変更されている場合の処理
			if (colosseumData.IsDeckMaxNumberChange == true)
			{
				// Applies the deck maximum when the entry marks it as changed.
				_uiCardListClass.SetMaxCardNum(colosseumData.DeckMaxNumber);
			}

			// QRセット
			if (colosseumData.Rule != ArenaColosseum.eRule.HOF)
			{
				_uiCardListClass.SetQRSmallTexture();
			}
		}
	}

	/// <summary>
	/// SPの素材を取得しにいく
	/// </summary>
	private void PrepareSpecialAtlas()
	{
		// The view-change lock is held until the atlas load callback releases it. The atlas path
		// is added to _assetPathList so onClose unloads it.
		UIManager.GetInstance().Force_Increment_LockCountChangeView();

		ResourcesManager rm = Toolbox.ResourcesManager;
		string assetName = rm.GetAssetTypePath(SPECIAL_ATLAS_NAME, Cute.ResourcesManager.AssetLoadPathType.GrandPrixSpecialAtlas);
		_assetPathList.Add(assetName);

		StartCoroutine(rm.LoadAssetAsync(assetName, () =>
		 {
			 ChangeSpriteAtlasToSpecial();

			 UIManager.GetInstance().Force_Decrement_LockCountChangeView();

		 }));
	}

	/// <summary>
	/// Sprite切替実施
	/// </summary>
	private void ChangeSpriteAtlasToSpecial()
	{
		// Applies the special atlas to sprites under both the UI manager root and the system UI
		// root.
		UIAtlas atlas = Toolbox.ResourcesManager.LoadObject<GameObject>(Toolbox.ResourcesManager.GetAssetTypePath(SPECIAL_ATLAS_NAME, Cute.ResourcesManager.AssetLoadPathType.GrandPrixSpecialAtlas, true), true, false).GetComponent<UIAtlas>();

		UISpriteAtlasOverwriter.TargetObject[] targets = new UISpriteAtlasOverwriter.TargetObject[]
		{
			new UISpriteAtlasOverwriter.TargetObject(UIManager.GetInstance().UIManagerRoot.gameObject,true),
			new UISpriteAtlasOverwriter.TargetObject(UIManager.GetInstance().UIRootSystem.gameObject,true),
		};

		_spriteAtlasOverwriter.enabled = true;
		_spriteAtlasOverwriter.Init(atlas, targets);
	}

	private void UndoAtlasChangedSprite()
	{
		// Disabling the overwriter undoes the atlas switch.
		_spriteAtlasOverwriter.enabled = false;
	}

	/// <summary>
	/// ラベル系書き換え
	/// </summary>
	private void ChangeLabelToSpecial()
	{
		// Recolors the top bar and footer, every orb's title, win and lose captions, and the win
		// count and its unit.
		_topBar.OverwriteBackLabelColors(eColorCodeId.GP_SP_BACK_BTN_GRAD_TOP, eColorCodeId.GP_SP_BACK_BTN_GRAD_BOTTOM);
		UIManager.GetInstance()._Footer.OverwriteLabelColors(eColorCodeId.GP_SP_FOOTER_GRAD_TOP, eColorCodeId.GP_SP_FOOTER_GRAD_BOTTOM, eColorCodeId.GP_SP_FOOTER_OUTLINE);

		for (int orbCnt = 0; orbCnt < BattleOrbs.Length; orbCnt++)
		{
			UILabel[] LABELS = BattleOrbs[orbCnt].labels;

			LABELS[TITLE_LABEL].color = ColorCode.Get(eColorCodeId.GP_SP_MATCH_COLOR);

			UILabel winLabel = LABELS[WIN_LABEL];
			winLabel.applyGradient = true;
			winLabel.gradientTop = ColorCode.Get(eColorCodeId.GP_SP_WIN_GRAD_TOP);
			winLabel.gradientBottom = ColorCode.Get(eColorCodeId.GP_SP_WIN_GRAD_BOTTOM);
			winLabel.effectStyle = UILabel.Effect.Outline8;
			winLabel.effectColor = ColorCode.Get(eColorCodeId.GP_SP_WIN_OUTLINE);
			winLabel.color = Wizard.LabelDefine.TEXT_COLOR_NORMAL;

			UILabel loseLabel = LABELS[LOSE_LABEL];
			loseLabel.applyGradient = true;
			loseLabel.gradientTop = ColorCode.Get(eColorCodeId.GP_SP_LOSE_GRAD_TOP);
			loseLabel.gradientBottom = ColorCode.Get(eColorCodeId.GP_SP_LOSE_GRAD_BOTTOM);
			loseLabel.effectStyle = UILabel.Effect.Outline8;
			loseLabel.effectColor = ColorCode.Get(eColorCodeId.GP_SP_LOSE_OUTLINE);
			loseLabel.color = Wizard.LabelDefine.TEXT_COLOR_NORMAL;
		}

		WinLabel.applyGradient = true;
		WinLabel.gradientTop = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_GRAD_TOP);
		WinLabel.gradientBottom = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_GRAD_BOTTOM);
		WinLabel.effectStyle = UILabel.Effect.Outline8;
		WinLabel.effectColor = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_OUTLINE);

		_winNumUnitLabel.applyGradient = true;
		_winNumUnitLabel.gradientTop = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_UNIT_GRAD_TOP);
		_winNumUnitLabel.gradientBottom = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_UNIT_GRAD_BOTTOM);
		_winNumUnitLabel.effectStyle = UILabel.Effect.Outline8;
		_winNumUnitLabel.effectColor = ColorCode.Get(eColorCodeId.GP_SP_WIN_NUM_UNIT_OUTLINE);
	}

	private void UndoChangedLabel()
	{
		UIManager.GetInstance()._Footer.CancelOverwriteLabelColors();
	}

	/// <summary>
	/// Special mode uses the gp orb effects and passes no color code; normal mode uses the standard
	/// effects with the win or lose color.
	/// </summary>
	private string GetWinOrbEffectName() { return IsSpecialMode ? "cmn_ui_orb_gp_1" : "cmn_ui_orb_1"; }

	private eColorCodeId? GetWinOrbEffectColor() { return IsSpecialMode ? (eColorCodeId?)null : eColorCodeId.WIN_ORB_EFFECT_COLOR; }

	private string GetLoseOrbEffectName() { return IsSpecialMode ? "cmn_ui_orb_gp_2" : "cmn_ui_orb_2"; }

	private eColorCodeId? GetLoseOrbEffectColor() { return IsSpecialMode ? (eColorCodeId?)null : eColorCodeId.LOSE_ORB_EFFECT_COLOR; }
}

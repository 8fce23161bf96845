/*
 * Drives the two-pick arena screen with a step machine that onMove advances every frame:
 * initialisation, entry registration, class selection, card picking, the battle-ready matching
 * view, then the result view. Server tasks are started through TaskManager with a handler's name
 * passed as a string (Init, return_arenaPrepare, OnRetireFinish, OnGotReward). Those handlers, and
 * ClassCharaSet, which the class-select child calls as DecideAction, are what move Step forward.
 * onFirstStart builds the child objects once, Init_Coroutine preloads assets and picks the
 * starting step from the stored prepare state, and SetUpMatching with StartMatchingUI lays out the
 * orbs, reward boxes and campaign panels and slides them in. Asset paths loaded along the way are
 * appended to assetPathList, and onClose releases them as a group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetworkTask = Cute.NetworkTask;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;
using Wizard.Scripts;
// using Wizard.Scripts.Network.Data.TableData.Campaign;  (no such namespace; nothing here used it)
// using Wizard.Scripts.Network.Data.TableData.Treasure;  (no such namespace; nothing here used it)
using Wizard.Scripts.Network.Data.TableData.Arena;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena;
// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; without using Cute the static using gives the manager)

public class TwoPickUI : ArenaUIBase
{
	//---------------------------------------
	// 列挙体
	//---------------------------------------
	public enum STEP
	{
		SCENE_INIT = 0,
		SCENE_INIT_WAIT,
		SCENE_ENTRY,
		SCENE_ENTRY_WAIT,
		SCENE_CLASS_SEL,
		SCENE_CARD_PICK,
		/// <summary>
		/// Order matters: onClose tests Step &gt;= SCENE_BATTLE_OK to cover both the battle-ready
		/// and result steps, so these two must stay after the selection steps.
		/// </summary>
		SCENE_BATTLE_OK,
		SCENE_RESULT,
	};

    /// <summary>
    /// Sent to the server as an int by Entry; NONE is the first member, so an unset mode sends 0.
    /// </summary>
    public enum eARENA_MODE
    {
        NONE, // 最初は NONE とする
        TWOPICK,
    }
    /// <summary>
    /// Set to the instance in onFirstStart and returned by GetInstance; it stays null until a first
    /// start has run.
    /// </summary>
    public static TwoPickUI main;
	/// <summary>
	/// Static, so the values persist between visits; Entry casts both to int for the prepare
	/// request.
	/// </summary>
	public static TwoPickUI.eARENA_MODE	mode		= TwoPickUI.eARENA_MODE.NONE;
	public static ArenaData.eARENA_PAY	payType		= ArenaData.eARENA_PAY.None;

	/// <summary>
	/// StartMatchingUI appends the grade minus one as two digits, so grade 3 gives box_campaign_02.
	/// </summary>
	private const string BOX_SPRITE_NAME = "box_campaign_";
	private const int BOX_NONE_LABEL_WIDTH = 70;
	private const int BOX_LABEL_WIDTH = 150;
	private const float NORMAL_BOXROOT_ORIGIN_POSITION = 210f;
	/// <summary>
	/// X coordinate given to the win-campaign box root while the box is unopened and a special win
	/// reward is still unclaimed.
	/// </summary>
	private const float NORMAL_BOXROOT_POSITION = 120f;

	//---------------------------------------
	// オブジェクト変数
	//---------------------------------------
	[HideInInspector] public STEP Step = STEP.SCENE_INIT;

	[SerializeField] private   UIPanel            MatchingPanel;
	/// <summary>
	/// Class of the current run; set from stored class info, by ClassCharaSet and again in
	/// SetUpMatching, and handed to DataMgr when a battle starts.
	/// </summary>
	[HideInInspector] public   int                selectClassId;
	/// <summary>
	/// Skin looked up from selectClassId; its two-digit form builds the class character texture
	/// path.
	/// </summary>
	[HideInInspector] public   int                selectSkinId;
	/// <summary>
	/// Chaos variant that, with ChaosNum, yields the deck name in Chaos format; it is 0 when
	/// ClassCharaSet gets no chaosId.
	/// </summary>
	private                    int                _selectChaosId;

	/// <summary>
	/// Created once from _cardListPrefab in onFirstStart and shared with the card-select child as
	/// its UiCardList.
	/// </summary>
	[HideInInspector] public   UICardList		  _uiCardListClass;
	[SerializeField]	public UICardList		  _cardListPrefab;

	[SerializeField]	public CardDetailUI       CardDetailPrefab;
	[HideInInspector]	public CardDetailUI       CardDetail;
	[SerializeField]	protected   GameObject    _classSelectPrefab;
	[SerializeField]	protected   GameObject    _cardSelectPrefab;

	/// <summary>
	/// Both children are instantiated once in onFirstStart and only toggled afterwards; onMove
	/// swaps class select for card select at SCENE_CARD_PICK.
	/// </summary>
	[HideInInspector]	public TwoPickUIClassSelect	_classSelectClass;
	[HideInInspector]	public TwoPickUICardSelect	_cardSelectClass;

	[SerializeField] private GameObject _bgMask;

	/// <summary>
	/// One-shot guards, so each Step case in onMove does its setup on its first frame only; onOpen
	/// clears them all.
	/// </summary>
	bool isClassSelect = false;
	bool isCardPick = false;
	bool isBattleReady = false;
	bool isResult = false;
	const string IconNormalStr = "orb_empty";
	const string IconWinStr = "orb_win";
	const string IconLoseStr = "orb_lose";

	const string TextWinStr = "2pick_win";
	const string TextLoseStr = "2pick_lose";
	
	const string IconCrystalStr = "thumbnail_crystal";
	const string IconRedEtherStr = "thumbnail_liquid";
	const string IconCardpackTicketStr = "thumbnail_cardpack_ticket";

	[SerializeField] private UITexture ClassCharacterTexture;
	[SerializeField] private GameObject WindowObj;
	[SerializeField] private UILabel WinLabel;
	[SerializeField] private GameObject SelecterObj;
	[SerializeField] private NguiObjs RewardGrpObj;
	[SerializeField] private NguiObjs BattleBtnObj;
	[SerializeField] private NguiObjs DeckViewBtnObj;
	[SerializeField] private NguiObjs DeckCodeBtnObj;
	[SerializeField] private NguiObjs RetireBtnObj;
	/// <summary>
	/// Active while the reward sequence runs, then hidden again just before the received-items
	/// dialog opens.
	/// </summary>
	[SerializeField] private GameObject _notColliderObject;
	/// <summary>
	/// SetUpMatching indexes the first MAX_BATTLE_COUNT entries, so at least five orbs are
	/// required; each orb's labels are read through TITLE_LABEL, WIN_LABEL and LOSE_LABEL.
	/// </summary>
	[SerializeField] private NguiObjs[] BattleOrbs;
	[SerializeField] private GameObject ReceiveObject;
	[SerializeField] private GameObject _stageSelectObject;
	[SerializeField] private NguiObjs _treasureRoot;
	[SerializeField] private GameObject _winRewardDialogBoxPrefab;
	[SerializeField] private NguiObjs _treasureEvolveCpRoot;
    [SerializeField] private Camera _detailCamera;
	[SerializeField] private GameObject _rewardDetailCamera;
	/// <summary>
	/// Counts orb particle effects whose shader-setup callback has not fired yet;
	/// LoadEffectWaitCoroutine waits until it drops to 0.
	/// </summary>
	int _loadEffectNum = 0;
	/// <summary>
	/// Set only by OnRetireFinish; it keeps the result step from relabelling the battle button and
	/// hides the next-reward parts in OnGotReward.
	/// </summary>
	bool isRetire = false;

	/// <summary>
	/// Local position the obtained-reward box slides to at the start of OnGotReward.
	/// </summary>
	static readonly Vector3 TRESURE_BOX_TARGET_POS = new Vector3(-26f, -27f, 0f);
	/// <summary>
	/// Captured in onFirstStart before any offset is applied, so StartMatchingUI can always slide
	/// both treasure roots back to it.
	/// </summary>
	Vector3 _treasureRootDefaultPosition;

	public const int MAX_PICK_NUM = 15;

	/// <summary>
	/// Indices into RewardGrpObj.objs: current box base, arrow, next box base, title, current box
	/// sprite (also parent of the opening effect), next box sprite.
	/// </summary>
	const int REWARD_GET_BASE_OBJ = 0;
	const int REWARD_ARROW_OBJ = 1;
	const int REWARD_NEXT_BASE_OBJ = 2;
	const int REWARD_GET_TITLE_OBJ = 3;
	const int REWARD_GET_ITEM_OBJ = 4;
	const int REWARD_NEXT_ITEM_OBJ = 5;

	/// <summary>
	/// Filled with a two-digit win count: 3 wins gives box_2pick_03_close for the current box and
	/// box_2pick_04_close for the next.
	/// </summary>
	public const string ITEM_BOX_FILE_NAME = "box_2pick_{0}_close";
	/// <summary>
	/// Number of battle slots drawn by SetUpMatching; once this many results exist, the view moves
	/// to SCENE_RESULT.
	/// </summary>
	const int MAX_BATTLE_COUNT = 5;

	TopBar _topBar;
	DialogBase _treasureCpDialog;

	/// <summary>
	/// Indices into each orb's labels.
	/// </summary>
	const int TITLE_LABEL = 0;
	const int WIN_LABEL = 1;
	const int LOSE_LABEL = 2;
	const int WIN_EFFECT_OBJ = 0;
	const int LOSE_EFFECT_OBJ = 1;

	/// <summary>
	/// Each preloaded or shader-registered path is appended here and released together in onClose;
	/// the class-select child receives this same list as LoadAssetList.
	/// </summary>
	[NonSerialized] public List<string> assetPathList = new List<string>();
	bool isFirstLoad = true;
	/// <summary>
	/// Holds home positions stored by onFirstStart under ClassObj, BattleBtnObj and WindowObj;
	/// StartMatchingUI offsets the objects from these and tweens them back.
	/// </summary>
	IDictionary<string, Vector3> defPosDict = new Dictionary<string, Vector3>();
	/// <summary>
	/// Orb effect objects gathered by shader-setup callbacks and activated together once
	/// _loadEffectNum reaches 0.
	/// </summary>
	List<GameObject> _effectObjectList = new List<GameObject>();

	//---------------------------------------
	// スタティック定数
	//---------------------------------------
	public readonly Vector3 TREASURE_POSITION = Vector3.right * 620f;
	/// <summary>
	/// Added to the battle button's home position before it slides in; both this and
	/// TREASURE_POSITION place objects 620 units to the right.
	/// </summary>
	public readonly Vector3 BATTLE_BUTTON_ISTREASURE_ENTRY_POSITION = Vector3.right * 620f;
	/// <summary>
	/// Layer for the card detail view; the card list is given the same layer by name.
	/// </summary>
	const int DetailLayer = 14;

	/// <summary>
	/// Played slots are sized 70 and slots after the current one shrink to 25; the current slot's
	/// size is left as it is.
	/// </summary>
	const int OrbNormalSize = 70;
	const int OrbMinSize	= 25;

	/// <summary>
	/// バトル開始・バトル終了ボタンのオブジェクト。
	/// progressbarのindex0が待機時に表示するオブジェクト、index1が決定時に表示するオブジェクト。
	/// </summary>
	enum eBattleButtonObjIndex
	{
		/// <summary>
		/// 待機時のエフェクト。
		/// </summary>
		WaitEffect,

		/// <summary>
		/// 決定時のエフェクト。
		/// </summary>
		DecideEffect,
	}

	//---------------------------------------
	// メソッド
	//---------------------------------------
	DialogBase dialog;

	/// <summary>
	/// 最初の初期化
	/// </summary>
	public override void onFirstStart()
	{
		// The footer stays hidden through the selection steps; onMove shows it again at
		// SCENE_BATTLE_OK.
		IsShowFooterMenu = false;
		UIManager.GetInstance().ShowFooterMenu(false);
		UIManager.GetInstance()._Footer.UpdateCurrentIndex((int)CommonFooterUi.INDEX_ENUM.CHALLENGE);
		main = this;

		// Localization テキスト
		var st = Wizard.Data.SystemText;

		// TopBar
		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam
		{
			MyPageMenuIndex = (int)UIDefine.MyMenuIndex.CHALLENGE,
			IsCutCardMotion = true,
			OnFinishChangeView = () =>
			{
				// Passed to the top bar; once its change to MyPage finishes, the challenge menu is
				// opened.
				MyPageMenu.Instance.GoToChallengeMenu();
			}
		};

		string title;
		// Cube and Chaos have their own title keys; every other format, Cube2 included, uses the
		// default arena title.
		switch (Wizard.Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat) {
		case Wizard.TwoPickFormat.Cube:
			title = st.Get("Colosseum_0105");
			break;
		case Wizard.TwoPickFormat.Chaos:
			title = st.Get("Chaos_FormatName");
			break;
		default:
			title = st.Get("Arena_0002");
			break;
		}
		
		_topBar = UIManager.GetInstance().CreateTopBar(base.gameObject, title, UIManager.ViewScene.MyPage, false, param, false);

		// デッキコードの取得可能状況に合わせて表示を変更する
		switch (Wizard.Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat) {
		case Wizard.TwoPickFormat.Cube:
		case Wizard.TwoPickFormat.Cube2:
			DeckCodeBtnObj.gameObject.SetActive(false);
			break;
		}

		// Stored before StartMatchingUI first moves these objects, so the tweens keep a fixed home
		// position on every later setup.
		defPosDict["ClassObj"] = ClassCharacterTexture.transform.localPosition;
		defPosDict["BattleBtnObj"] = BattleBtnObj.transform.localPosition;
		defPosDict["WindowObj"] = WindowObj.transform.localPosition;

		_treasureRootDefaultPosition = _treasureRoot.transform.localPosition;

		for (int i = 0; i < BattleOrbs.Length; ++i)
		{
			// Each orb title shows its 1-based slot number, so index 0 shows 1.
			BattleOrbs[i].labels[TITLE_LABEL].text = st.Get("Common_0103", new string[]{ string.Format("{0}", i+1)});
		}

		DeckViewBtnObj.labels[0].text = st.Get("Arena_0009");
		DeckCodeBtnObj.labels[0].text = st.Get("Card_0143");
		RetireBtnObj.labels[0].text = st.Get("Common_0051");

		_uiCardListClass = GameObject.Instantiate(_cardListPrefab).GetComponent<UICardList>();
        _uiCardListClass.SetActive(false);
		// TWO_PICKの中でもCHAOSだけ判別用はそれ用のボタンにしないと動かないので切り替え
		_uiCardListClass.SubmitDeckType = Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat == Wizard.TwoPickFormat.Chaos ?
			GenerateDeckCodeTask.SubmitDeckType.TWO_PICK_CHAOS : GenerateDeckCodeTask.SubmitDeckType.TWO_PICK;
		_uiCardListClass.SetFormatIcon("icon_2pick");
		_uiCardListClass.SetLabelPositionToNoDeckName();
        _uiCardListClass.SetCamera(_detailCamera);

		// カード詳細
		CardDetail = GameObject.Instantiate(CardDetailPrefab) as CardDetailUI;
		CardDetail.transform.parent = this.transform;
		CardDetail.transform.localPosition = Vector3.zero;
		CardDetail.transform.localScale = Vector3.one;
		int detailLayer = DetailLayer;
		CardDetail.Initialize(detailLayer);
		CardDetail.gameObject.SetActive(false);

		// ゲームオブジェクトの生成
		GameObject ClassSelectObj;
		// The class-select child shares assetPathList and calls ClassCharaSet when a class is
		// decided.
		ClassSelectObj			= GameObject.Instantiate(_classSelectPrefab) as GameObject;
		_classSelectClass		= ClassSelectObj.AddComponent<TwoPickUIClassSelect>();
		_classSelectClass.transform.parent	= this.transform;
		_classSelectClass.transform.localPosition	= Vector3.zero;
		_classSelectClass.transform.localScale		= Vector3.one;
		_classSelectClass.ParentObject	= this.gameObject;
		_classSelectClass.LoadAssetList = assetPathList;
		_classSelectClass.DecideAction	= ClassCharaSet;

		GameObject CardSelectObj;
		CardSelectObj			= GameObject.Instantiate(_cardSelectPrefab) as GameObject;
		_cardSelectClass		= CardSelectObj.AddComponent<TwoPickUICardSelect>();
		_cardSelectClass.transform.parent	= this.transform;
		_cardSelectClass.transform.localPosition	= Vector3.zero;
		_cardSelectClass.transform.localScale		= Vector3.one;
		// Card select works on the same list and detail instances as this view.
		_cardSelectClass.UiCardList		= _uiCardListClass;
		_cardSelectClass.UiCardDetail	= CardDetail;

		_classSelectClass.gameObject.SetActive(false);
		_cardSelectClass.gameObject.SetActive(false);

		// Handlers are cleared before one is added, so each button runs only the handler set here.
		BattleBtnObj.buttons[0].onClick.Clear();
		BattleBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate() { OnPushBattleBtn(); } ));
		DeckViewBtnObj.buttons[0].onClick.Clear();
		DeckViewBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate() { OnPushDetailBtnOpen(); } ));
		DeckCodeBtnObj.buttons[0].onClick.Clear();
		DeckCodeBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate() {
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
			// The loading overlay stays up until GenerateDeckCodeSuccessful closes it.
			UIManager.GetInstance().createInSceneCenterLoading(true);

			// デッキコード発行APIと通信
			GenerateDeckCodeTask task = new GenerateDeckCodeTask();
			Deck deck = Wizard.Data.TwoPickInfo.deckInfo;
			int deckId = deck.classId;
			// Submits with the stored deck's class id, using the same SubmitDeckType choice as the
			// card list above.
			task.SetParameter(deckId, Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat == Wizard.TwoPickFormat.Chaos ?
				Wizard.GenerateDeckCodeTask.SubmitDeckType.TWO_PICK_CHAOS : Wizard.GenerateDeckCodeTask.SubmitDeckType.TWO_PICK, deck.cardIds);
			// On success GenerateDeckCodeSuccessful shows the code; failures go to the shared
			// BaseTask handlers.
			StartCoroutine(NetworkManager.Connect(task, GenerateDeckCodeSuccessful, BaseTask.OnRequestFailed, BaseTask.OnFailedErrorCode, false, false, true, true));
		} ));
		RetireBtnObj.buttons[0].onClick.Clear();
		RetireBtnObj.buttons[0].onClick.Add(new EventDelegate(delegate() { OnPushRetireBtn(); } ));

		// Waits for the global load flag without blocking the rest of setup.
		StartCoroutine(WaitForSetup());
        
		base.onFirstStart();
    }

    public static TwoPickUI GetInstance()
    {
        return main;
    }

	/// <summary>
	/// ビューが開かれたときの処理
	/// </summary>
	protected override void onOpen()
	{
		// Each visit restarts at SCENE_INIT with all one-shot flags cleared, so onMove requests
		// top data again and replays each step's setup.
		Step = STEP.SCENE_INIT;
		isClassSelect = false;
		isCardPick = false;
		isBattleReady = false;
		isResult = false;
		isRetire = false;

		MatchingPanel.gameObject.SetActive(false);
		_notColliderObject.SetActive(false);
		
		// Re-enables the battle button that OnPushBattleBtn disables, and removes the grey tint
		// applied at SCENE_RESULT.
		BattleBtnObj.buttons[0].isEnabled = true;
		UIManager.SetObjectToGrey(RetireBtnObj.buttons[0].gameObject, false, null, null);

		if (Step != STEP.SCENE_INIT)
		{
			CreateFadeOpen();
		}
		base.onOpen();
	}

	/// <summary>
	/// ビューが閉じたときの処理
	/// </summary>
	protected override void onClose ()
	{
		// Releases every asset path collected during this visit.
		if ( assetPathList != null ) {
			ResourcesManager.RemoveAssetGroup( assetPathList );
		}
		_cardSelectClass.RemoveData();
		_uiCardListClass.RemoveData();
		// ResourceHandler is added only by ShowReceivedDialog; when it is present, its loaded
		// resources are unloaded.
		ResourceHandler reso = this.gameObject.GetComponent <ResourceHandler>();
		if (reso != null)
		{
			reso.UnloadAll();
		}
		// The footer was shown at SCENE_BATTLE_OK; because of the enum order, this test also
		// covers SCENE_RESULT.
		if (Step >= STEP.SCENE_BATTLE_OK)
		{
			UIManager.GetInstance().ShowFooterMenu(false);
		}
	}

	/// <summary>
	/// エフェクト用フェード開始
	/// </summary>
	void CreateFadeOpen()
	{
		// Tells the UI manager the view scene is ready; Init_Coroutine calls this directly or
		// after a 0.3 s delay.
		UIManager.GetInstance().OnReadyViewScene(true);
	}

	/// <summary>
	/// DataMgrの情報を使用してUI構築するため、全ての利用データがロード完了しているかチェックする
	/// </summary>
	private IEnumerator WaitForSetup()
	{
		// Yields once per frame until Global.IS_LOAD_ALLDONE is set, then clears isFirstLoad.
		while (!Global.IS_LOAD_ALLDONE)
			yield return null;
		if ( isFirstLoad ) {
			isFirstLoad = false;
		}
		yield break;
	}

	/// <summary>
	/// GetHashCode() オーバーライド
	/// </summary>
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	/// <summary>
	/// アセットバンドル全ロード完了後の最後のタイミングで呼ばれる処理
	/// </summary>
	public override void assetBundleEnd()
	{
		base.assetBundleEnd();
	}

	/// <summary>
	/// 毎フレーム呼ばれる処理
	/// </summary>
	public override void onMove()
	{
		base.onMove();

		switch( Step )
		{
			// Requests top data once and parks in SCENE_INIT_WAIT; Init, named here only as a
			// string, later sets the real step.
			case STEP.SCENE_INIT:
				TaskManager.GetInstance().StartArenaTopTaskData( this.gameObject, "Init", 1 );
				Step = STEP.SCENE_INIT_WAIT;
				break;

			// Left only when Init_Coroutine assigns Step.
			case STEP.SCENE_INIT_WAIT:
				break;

			// Entry starts the prepare request, and return_arenaPrepare moves on to
			// SCENE_CLASS_SEL.
			case STEP.SCENE_ENTRY:
				Entry();	// 受付登録処理
				Step = STEP.SCENE_ENTRY_WAIT;
				break;

			case STEP.SCENE_ENTRY_WAIT:	// サーバから応答があるまでここで待機
				break;

			// No work happens here; the class-select child leaves this step by calling
			// ClassCharaSet, which sets SCENE_CARD_PICK.
			case STEP.SCENE_CLASS_SEL:
				if( isClassSelect == false )
				{
					isClassSelect = true;
				}
				break;

			case STEP.SCENE_CARD_PICK:
				if( isCardPick == false )
				{
					isCardPick = true;
					// Swaps the class-select child for card select and initialises it, once per
					// visit.
					_classSelectClass.gameObject.SetActive(false);
					_cardSelectClass.gameObject.SetActive(true);
					_cardSelectClass.Init();

					// In Chaos format the deck name comes from the chosen variant and is shown in
					// both the list and card select.
					if (Wizard.Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat == TwoPickFormat.Chaos) {
						string deck_name = Wizard.ChaosUtil.GetDeckName(_selectChaosId, Data.ArenaData.TwoPickData.ChallengeData.ChaosNum);
						_uiCardListClass.SetChaosDeckName(deck_name);
						_cardSelectClass.SetDeckTypeName(deck_name);
					}
				}
				break;

			case STEP.SCENE_BATTLE_OK:
				if( isBattleReady == false )
				{
					isBattleReady = true;
					// The button shows the next battle's number: with 2 results recorded, it is
					// given 3.
					BattleBtnObj.labels[0].text = Wizard.Data.SystemText.Get("Arena_0051", new string[]{ string.Format("{0}", Wizard.Data.TwoPickInfo.battleResult.resultList.Count+1)});
					RewardGrpObj.objs[REWARD_GET_BASE_OBJ].SetActive(true);
					RewardGrpObj.objs[REWARD_ARROW_OBJ].SetActive(true);
					RewardGrpObj.objs[REWARD_NEXT_BASE_OBJ].SetActive(true);
					RewardGrpObj.labels[0].text = Wizard.Data.SystemText.Get("Arena_0017");
					RewardGrpObj.labels[1].text = Wizard.Data.SystemText.Get("Arena_0018");
					UIManager.GetInstance().ShowFooterMenu(true);		// フッター表示
					// SetUpMatching may itself move Step on to SCENE_RESULT when all battles are
					// done or the run was retired.
					SetUpMatching();
				}
				break;

			case STEP.SCENE_RESULT:
				if( isResult == false )
				{
					isResult = true;
					// 報酬もらえる画面へ
					UIManager.SetObjectToGrey(RetireBtnObj.buttons[0].gameObject, true, null, null);
					// After a retire the battle button keeps its previous text; otherwise it is
					// relabelled.
					if(isRetire == false)
					{
						BattleBtnObj.labels[0].text = Wizard.Data.SystemText.Get("Arena_0027");
					}
					RewardGrpObj.objs[REWARD_GET_BASE_OBJ].SetActive(true);
					// Only the obtained reward stays visible; the arrow and next-box parts are
					// hidden.
					RewardGrpObj.objs[REWARD_ARROW_OBJ].SetActive(false);
					RewardGrpObj.objs[REWARD_NEXT_BASE_OBJ].SetActive(false);
				}
				break;
		}
	}

	/// <summary>
	/// 初期化要求
	/// </summary>
	void Init()
	{
		StartCoroutine ( Init_Coroutine() );
	}

	IEnumerator Init_Coroutine()
	{
		//---- リソースデータ読み込み
		Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck userArenaDeck = Wizard.Data.TwoPickInfo.deckInfo;
		// Cleared by the load callback; the loop below yields each frame until then.
		bool is_load = true;
		List<string> path_list = new List<string>();
		// In these two states a class is already chosen, so its character texture is queued
		// together with the deck's cards.
		if( Wizard.Data.TwoPickInfo.GetPrepareState()
			== Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo.PREPARE_STATE.CARD_SELECT
			|| Wizard.Data.TwoPickInfo.GetPrepareState()
			== Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED ) {
			selectClassId = Wizard.Data.TwoPickInfo.classInfo.selectedClassId;
			// ここ curSelectSleeveId とは扱いが違うので注意が必要
			selectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId( selectClassId, true ).skin_id;
			_selectChaosId = Wizard.Data.TwoPickInfo.classInfo.SelectedChaosId;
			path_list.Add(ResourcesManager.GetAssetTypePath(
				selectSkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false));
		}
		List<int> card_id_list = new List<int>();
		if (userArenaDeck != null) {
			// The deck can be null here; the card file list is then built from an empty id list.
			card_id_list.AddRange( userArenaDeck.cardIds );
		}
		path_list.AddRange( _uiCardListClass.GetLoadFileList( card_id_list ) );

		// 対戦相手と、クエストグループに属さないカードをプリロード
		if( path_list.Count > 0 ) {
			StartCoroutine(ResourcesManager.LoadAssetGroupAsync(path_list, () => {
				is_load = false;
			}, true));
			// Recorded so onClose releases these paths.
			assetPathList.AddRange( path_list );
			
			while (is_load) {
				yield return null;
			}
		}

		//---- 選択後ディレクトリ移動時は戻ってきたらアセットロード完
		if( Wizard.Data.TwoPickInfo.GetPrepareState() == Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED ) {
			// The background mask is hidden at once when setup was already complete.
			_bgMask.gameObject.SetActive(false);
		}

		//---- 選択後ディレクトリ移動時
		if( Wizard.Data.TwoPickInfo.GetPrepareState() == Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo.PREPARE_STATE.CARD_SELECT
			|| Wizard.Data.TwoPickInfo.GetPrepareState() == Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED ) {
			// カードが30枚あるデッキを所持している場合
			if( userArenaDeck.cardIds.Length >= 30 ) {
				// ClassCharaSet sets SCENE_CARD_PICK, so the following line must come after it: a
				// 30-card deck ends at SCENE_BATTLE_OK, while e.g. 12 cards resume picking.
				ClassCharaSet( userArenaDeck.classId, chaosId : _selectChaosId);
				Step = STEP.SCENE_BATTLE_OK;
			}
			else {
				ClassCharaSet( userArenaDeck.classId, chaosId : _selectChaosId);
			}

			// Restricts the list to the deck's class with a 30-card cap.
			_uiCardListClass.Init( gameObject, CardDetail, null, GetInstance().OnPushDetailBtnClose, LayerMask.LayerToName( DetailLayer ), isUseSort: false, clan: (CardBasePrm.ClanType)userArenaDeck.classId, max_num : 30);
			_uiCardListClass.ReSearchUIRoot();
			if (Wizard.Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat == TwoPickFormat.Chaos) {
				var deck_name = Wizard.ChaosUtil.GetDeckName(_selectChaosId, Data.ArenaData.TwoPickData.ChallengeData.ChaosNum);
				_uiCardListClass.SetChaosDeckName(deck_name);
			}
		
			List<int> mycards = new List<int>();
			mycards.AddRange( userArenaDeck.cardIds );
			// Cards are added in the default master sort order, not in pick order.
			List<int> card_id_list_2 = UIManager.GetInstance().getUIBase_CardManager().SortIDList(mycards, Wizard.CardMaster.CardMasterId.Default);
			for( int i = 0; i < card_id_list_2.Count; i++ ) {
				_uiCardListClass.addScrollItem( card_id_list_2[i] );

			}

			// Unity's Invoke calls CreateFadeOpen by name 0.3 s later.
			Invoke("CreateFadeOpen", 0.3f);
		}
		//---- 新規登録時
		else if( Wizard.Data.TwoPickInfo.GetPrepareState()
			== Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo.PREPARE_STATE.CLASS_SELECT ) {
			_classSelectClass.Init(_topBar);
			_classSelectClass.gameObject.SetActive( true );

			// The three candidates come from stored class info here; a new entry takes them from
			// the prepare response in return_arenaPrepare instead.
			List<int> candidateClassIds = new List<int>{Wizard.Data.TwoPickInfo.classInfo.classId1,Wizard.Data.TwoPickInfo.classInfo.classId2,Wizard.Data.TwoPickInfo.classInfo.classId3};
			SetClassImage(candidateClassIds.ToArray());
			Step = STEP.SCENE_CLASS_SEL;
			
			CreateFadeOpen();

			// No class is known yet, so the list starts without a clan; ClassCharaSet sets it
			// later.
			_uiCardListClass.Init( gameObject, CardDetail, null, GetInstance().OnPushDetailBtnClose, LayerMask.LayerToName( DetailLayer ), isUseSort: false, clan: null, max_num : 30);
			_uiCardListClass.ReSearchUIRoot();
		}
		else {
			// No run is stored, so registration starts on the next frame through SCENE_ENTRY.
			Step = STEP.SCENE_ENTRY;
			_classSelectClass.Init(_topBar);
			_classSelectClass.gameObject.SetActive( true );

			CreateFadeOpen();
			_uiCardListClass.Init(this.gameObject, CardDetail, null, GetInstance().OnPushDetailBtnClose, LayerMask.LayerToName(DetailLayer), isUseSort: false, clan: null, max_num : 30);
			_uiCardListClass.ReSearchUIRoot();
		}
		_uiCardListClass.SetShareButtonUse(true);
		yield break;
	}

	//=========================================================
	// ボタン処理
	//=========================================================
	/// <summary>
	/// 詳細ボタン押下時
	/// </summary>
	public void OnPushDetailBtnOpen()
	{
		// The list opens in the task callback whatever result code is passed; the sound plays
		// immediately, not after the task.
		CheckTimeSlipRotationPeriodTask task = new CheckTimeSlipRotationPeriodTask();
		StartCoroutine(NetworkManager.Connect(task, delegate(NetworkTask.ResultCode resultCode) {
			_uiCardListClass.SetActive(true);
			_uiCardListClass.ResetScroll();
		}));
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
	}

	/// <summary>
	/// 詳細ボタン押下時
	/// </summary>
	public void OnPushDetailBtnClose()
	{
		_uiCardListClass.SetActive(false);
	}

	public void OnPushStageSelect()
	{
		// Wraps a new stage-select instance in a closable OK dialog, which is kept in the dialog
		// field.
		var stageSelectDialog = GameObject.Instantiate(_stageSelectObject) as GameObject;
		var st = Wizard.Data.SystemText;
		dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetObj(stageSelectDialog);
		dialog.SetTitleLabel(st.Get("Common_0021"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
	}

	// バトルボタンを押したとき
	void OnPushBattleBtn()
	{
		// 勝敗数の取得
		int battleCount = Wizard.Data.TwoPickInfo.battleResult.resultList.Count;
		// 最大戦闘回数の取得
		int maxBattleCount = Wizard.Data.TwoPickInfo.entryInfo.maxBattleCount;
		// リタイアしているか
		bool isRetire = Wizard.Data.TwoPickInfo.entryInfo.isRetire;

		// Disabled on every press; onOpen re-enables it.
		BattleBtnObj.buttons[0].isEnabled = false;
		// With maxBattleCount 5, 3 results and no retire, battle 4 starts; with 5 results, Finish
		// is requested instead.
		if( battleCount < maxBattleCount && !isRetire)
		{
			// SEを再生(一度折りたたんでから開く系のギミック)
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);
			BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].SetActive(false);
			BattleBtnObj.objs[(int)eBattleButtonObjIndex.DecideEffect].SetActive(true);

			// まずユーザデータの設定
			DataMgr data_mgr = GameMgr.GetIns().GetDataMgr();

			// ユーザのアリーナデッキ情報
			Deck useDeck = Wizard.Data.TwoPickInfo.deckInfo;

			// Configures DataMgr for a two-pick battle with this deck, class, format and the
			// configured two-pick sleeve before switching to RankMatch.
			if( useDeck.cardIds != null ) {
				GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.TwoPick;
				GameMgr.GetIns().GetDataMgr().TwoPickFormat = Wizard.Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat;
				Data.CurrentFormat = Format.TwoPick;
				data_mgr.SetSelectDeckId( useDeck.entryId );
				data_mgr.LastSelectDeckAttributeType = DeckAttributeType.Invalid;
				data_mgr.SetPlayerCharaIdByClassId( selectClassId, true );
				data_mgr.SetCurrentDeckData(useDeck.cardIds);
				// プレイヤースリーブIDを設定
				data_mgr.SetPlayerSleeveId((int)Data.Load.data._challengeConfig.TwoPickSleeveId);

                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);
			}
		}
		else if( battleCount == maxBattleCount)
		{
			// SEを再生
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

			// 終了した
			Finish();
		}
	}

	// サーバに抜けるを通知
	void OnPushRetireBtn()
	{
		// SEを再生
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

		var st = Wizard.Data.SystemText;
		dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetTitleLabel(st.Get("Common_0051"));
		dialog.SetText(st.Get("Arena_0026"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
		// 確認ダイアログ「退出する」ボタンの文言を差し替え
		dialog.SetButtonText(st.Get("Dia_Arena_006_Button"));

		// Confirming calls OnRetireReady on this object by name.
		dialog.SetReturnMsg(this.gameObject, "OnRetireReady", "", "", "");
		dialog.SetPanelDepth(2000);
	}

	/// <summary>
	/// Sends the retire request, with OnRetireFinish given as the handler name.
	/// </summary>
	void	OnRetireReady()
	{
		// サーバに、バトルアリーナ抜けるを通知
		TaskManager.GetInstance().StartArenaRetireTaskData( this.gameObject, "OnRetireFinish", 1 );
	}

	void OnRetireFinish()
	{
		// Jumps straight to the result step, where onMove greys retire and, with isRetire set,
		// keeps the button text.
		Step = STEP.SCENE_RESULT;
		isRetire = true;
		// タップガード
		_notColliderObject.SetActive(true);
		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;
		// After a retire the reward sequence starts here directly; a normal finish reaches
		// OnGotReward through the finish task.
		StartCoroutine(OnGotReward());
	}

	void Finish()
	{
		// サーバに、バトルアリーナ終了を通知
		TaskManager.GetInstance().StartArenaFinishTaskData( this.gameObject, "OnGotReward", 1 );
	}

	IEnumerator OnGotReward ()
	{
		// タップガード
		_notColliderObject.SetActive(true);
		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

		// 勝敗数の取得
		int winCount = Wizard.Data.TwoPickInfo.battleResult.winCount;

		List<string> loadList = new List<string>();
		// The effect follows the win count: 0 wins loads cmn_arena_treasure_1, 4 wins
		// cmn_arena_treasure_5.
		string loadEffectName = "cmn_arena_treasure_" + (winCount+1).ToString();

		loadList.Add( ResourcesManager.GetAssetTypePath(
			loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D ) );

		// Loaded before it is instantiated; the path is kept for release in onClose.
		yield return StartCoroutine( ResourcesManager.LoadAssetGroupAsync( loadList ) );
		assetPathList.AddRange( loadList );

		GameObject tresureEffectObject = GameObject.Instantiate(
			 ResourcesManager.LoadObject (
				 ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true
			 ) as GameObject
		) as GameObject;
		// Parented to the current box sprite and kept hidden until the box has moved.
		tresureEffectObject.transform.SetParent(RewardGrpObj.objs[REWARD_GET_ITEM_OBJ].transform);
		tresureEffectObject.transform.localPosition = Vector3.zero;
		assetPathList.AddRange( GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( tresureEffectObject, null, false ) );
		tresureEffectObject.SetActive(false);

		if(isRetire == true) {
			// 演出に不要な文章を非表示に。
			RewardGrpObj.objs[REWARD_ARROW_OBJ].SetActive(false);
			RewardGrpObj.objs[REWARD_NEXT_BASE_OBJ].SetActive(false);
		}
		
		RewardGrpObj.objs[REWARD_GET_BASE_OBJ].SetActive(true);
		RewardGrpObj.objs[REWARD_GET_TITLE_OBJ].SetActive(false);
		// The box slides over 0.5 s; after 1 s its sprite is swapped for the effect, and 2.5 s
		// later input returns, 3.5 s in all.
		iTween.MoveTo(RewardGrpObj.objs[REWARD_GET_BASE_OBJ].gameObject,
					  iTween.Hash("position"	, TRESURE_BOX_TARGET_POS	,
								  "time"		, 0.5f						,
								  "delay"		, 0.0f						,
								  "islocal"		, true						,
								  "easetype"	, iTween.EaseType.easeOutExpo));

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_2PICK_BOX_OPEN, false);

		yield return new WaitForSeconds(1.0f);

		RewardGrpObj.objs[REWARD_GET_ITEM_OBJ].GetComponent<UISprite>().enabled = false;
		tresureEffectObject.SetActive(true);

		yield return new WaitForSeconds(2.5f);
	
		_notColliderObject.SetActive(false);
		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;

		// Closing this dialog returns to MyPage.
		ShowReceivedDialog();
	}

	/// <summary>
	/// デッキコード発行成功時処理
	/// </summary>
	void GenerateDeckCodeSuccessful(NetworkTask.ResultCode error)
	{
		// Closes the overlay opened by the deck-code button; the first dialog button copies the
		// code to the clipboard and confirms with a second dialog.
		UIManager.GetInstance().closeInSceneCenterLoading(true);
		string deckCode = Wizard.Data.GenerateDeckCode.deck_code;
		DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose();
		dialogBase.SetSize(DialogBase.Size.S);
		dialogBase.SetTitleLabel(Data.SystemText.Get("Card_0120"));
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
		dialogBase.SetText(Data.SystemText.Get("Card_0128", new string[] { deckCode }));
		dialogBase.SetButtonText(Data.SystemText.Get("Card_0133"), Data.SystemText.Get("Common_0008"));
		dialogBase.onPushButton1 = delegate()
		{
			Cute.NativePluginWrapper.SetStringToClipboard(deckCode);
			UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Card_0132", new string[] { deckCode }));
		};
	}

	/// <summary>
	/// ■■■■ 本処理 ■■■■
	///     各画面で使用する情報を確定（取得）し、各UIGameObjecを作成.
	///     利用頻度の高いアイテムは top に 配置すること
	/// </summary>
	void Entry()
	{
		// 受付登録してもらい、以下の情報をもらう
		// 1）対戦相手（クラス名）
		// 2）バトルリザルトジェム保持数
		// 3）もらえるリワードの数
		// 4）連勝数
		// 5）もう始められないか(サーバに登録できない)
		TaskManager.GetInstance().StartArenaPrepareData( this.gameObject, "return_arenaPrepare", (int)mode, (int)payType );
		// A loading overlay without caption stays until return_arenaPrepare closes it.
		UIManager.GetInstance().createInSceneLoading(setCaption: false);
	}

	/// <summary>
	/// 内部キャラ設定
	/// 生成物の設定（引数指定に変更した）
	/// </summary>
	public void ClassCharaSet( int classId, int chaosId = 0 )
	{
		// Called both when the class-select child decides and when a stored deck resumes; it
		// always moves Step to SCENE_CARD_PICK and narrows the card list to the class.
		selectClassId = classId;
		selectSkinId	= GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId( selectClassId, true ).skin_id;
		_selectChaosId = chaosId;
		Step = STEP.SCENE_CARD_PICK;

		// カード画面のクラスを更新
		_uiCardListClass.SetClan(new CardBasePrm.ClanType?((CardBasePrm.ClanType)classId));
	}

	// 本体
	void return_arenaPrepare()
	{
		// Handler named in Entry: it shows the candidate classes from the prepare response,
		// refreshes crystal and rupy counts, and enters class selection.
		UIManager.GetInstance().closeInSceneLoading();
		SetClassImage(Wizard.Data.TwoPickEntry.candidateClassIds);
		UIManager.GetInstance().UpDateCrystalNum();
		UIManager.GetInstance().UpDateRupyNum();
		Step = STEP.SCENE_CLASS_SEL;
	}

	void SetUpMatching()
	{
		int battleCount	= Wizard.Data.TwoPickInfo.battleResult.resultList.Count;
		int winCount	= Wizard.Data.TwoPickInfo.battleResult.winCount;
		bool isRetire	= Wizard.Data.TwoPickInfo.entryInfo.isRetire;
		
		// The selector marks the next battle slot and is hidden once all five slots hold results.
		if(battleCount < MAX_BATTLE_COUNT)
		{
			SelecterObj.gameObject.SetActive(true);		
		}else{
			SelecterObj.gameObject.SetActive(false);
		}

		// Reset before the shader callbacks below are counted.
		_loadEffectNum		= 0;
		// スロットの勝利数表示
		for(int i = 0; i < MAX_BATTLE_COUNT; ++i)
		{
			BattleOrbs[i].objs[(int)eBattleButtonObjIndex.WaitEffect  ].SetActive(false);
			BattleOrbs[i].objs[(int)eBattleButtonObjIndex.DecideEffect].SetActive(false);

			// 保持変数（foreachiの変数を使うとハンダー参照先が末日のIndexのみになってしまう為）
			int	orbNumber = i;
			// For battleCount 2, slots 0 and 1 show win or lose orbs, slot 2 holds the selector,
			// and slots 3 and 4 become empty 25-pixel orbs.
			if(i < battleCount) {
				// きちんと背景を小さく
				BattleOrbs[i].sprites[0].width 		    = OrbNormalSize;
				BattleOrbs[i].sprites[0].height			= OrbNormalSize;
				BattleOrbs[i].labels[TITLE_LABEL].gameObject.SetActive(true);
				BattleOrbs[i].sprites[0].spriteName		= (Wizard.Data.TwoPickInfo.battleResult.resultList[i]) ? IconWinStr : IconLoseStr;
				// 光沢エフェクトの数をプラスする
				_loadEffectNum++;
				// 背景色もプレイヤー、NPC
				if(Wizard.Data.TwoPickInfo.battleResult.resultList[i])
				{
					// 勝利時の演出
					BattleOrbs[i].labels[WIN_LABEL].gameObject.SetActive(true);
					BattleOrbs[i].labels[LOSE_LABEL].gameObject.SetActive(false);
					// objs[0] holds the win effect; its callback queues it for activation and
					// lowers the pending count.
					assetPathList.AddRange( GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( BattleOrbs[i].objs[0].gameObject, () => {
						_effectObjectList.Add(BattleOrbs[orbNumber].objs[0]);
						// 光沢エフェクトの数をマイナスする
						_loadEffectNum--;
					} ) );
				}
				else
				{
					// 負け時の演出
					BattleOrbs[i].labels[WIN_LABEL].gameObject.SetActive(false);
					BattleOrbs[i].labels[LOSE_LABEL].gameObject.SetActive(true);
					// objs[1] holds the lose effect and follows the same counting.
					assetPathList.AddRange( GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( BattleOrbs[i].objs[1].gameObject, () => {
						_effectObjectList.Add(BattleOrbs[orbNumber].objs[1]);
						// 光沢エフェクトの数をマイナスする
						_loadEffectNum--;
					} ) );
				}
			} else if (i > battleCount) {
				BattleOrbs[i].labels[TITLE_LABEL].gameObject.SetActive(true);
				BattleOrbs[i].labels[WIN_LABEL].gameObject.SetActive(false);
				BattleOrbs[i].labels[LOSE_LABEL].gameObject.SetActive(false);
				BattleOrbs[i].sprites[0].spriteName		= IconNormalStr;
				BattleOrbs[i].sprites[0].width		    = OrbMinSize;
				BattleOrbs[i].sprites[0].height			= OrbMinSize;
			} else {
				BattleOrbs[i].labels[TITLE_LABEL].gameObject.SetActive(true);
				BattleOrbs[i].labels[WIN_LABEL].gameObject.SetActive(false);
				BattleOrbs[i].labels[LOSE_LABEL].gameObject.SetActive(false);
				BattleOrbs[i].sprites[0].spriteName		= IconNormalStr;
				SelecterObj.transform.SetParent(BattleOrbs[i].gameObject.transform);
				SelecterObj.transform.localPosition = BattleOrbs[i].sprites[0].transform.localPosition;
			}
		}
		WinLabel.text = winCount.ToString();

		MatchingPanel.gameObject.SetActive(true);
		// The panel is active but transparent until StartMatchingUI has placed everything.
		MatchingPanel.alpha = 0;
		
		// 宝箱スプライトの設定
		RewardGrpObj.objs[REWARD_GET_ITEM_OBJ].GetComponent<UISprite>().spriteName = string.Format(ITEM_BOX_FILE_NAME, winCount.ToString("00"));
		if (battleCount < MAX_BATTLE_COUNT)
		{
			// The next box, set only while battles remain, shows the win count plus one.
			RewardGrpObj.objs[REWARD_NEXT_ITEM_OBJ].GetComponent<UISprite>().spriteName = string.Format(ITEM_BOX_FILE_NAME, string.Format("{0:00}", winCount + 1));
		}

		// The result is reached when five battles are recorded or the entry is retired.
		if (battleCount >= MAX_BATTLE_COUNT || isRetire)
		{
			Step = STEP.SCENE_RESULT;
		}

		// 選択したアバターを設定
		selectClassId = Wizard.Data.TwoPickInfo.classInfo.selectedClassId;
		selectSkinId	= GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId( selectClassId, true ).skin_id;
		var texture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(selectSkinId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, true)) as Texture;
		ClassCharacterTexture.mainTexture = texture;

		// バトル開始ボタンの押下エフェクト表示をオフ。(SE発生と同時にエフェクト表示した場合に間に合わないので。)
		BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect  ].SetActive(false);
		BattleBtnObj.objs[(int)eBattleButtonObjIndex.DecideEffect].SetActive(false);

		// Fades the background mask out over 0.5 s.
		TweenAlpha.Begin(_bgMask, 0.5f, 0f);

		StartCoroutine(StartMatchingUI());
	}
	private IEnumerator StartMatchingUI()
	{
		// 宝箱CP表示準備
		if (Data.TwoPickInfo.TreasureCP.IsInSessionCampaign)
		{
			CampaignBattleWin campaignBattleWin = Data.TwoPickInfo.TreasureCP;

			_treasureRoot.gameObject.SetActive(true);

			// 期限
			_treasureRoot.labels[1].text = Data.SystemText.Get("MyPage_0048",
				new string[] { ConvertTime.UnixTimeToDateTime(campaignBattleWin.EndUnixTime).ToLocal(ConvertTime.FORMAT.TIME_DATE_LONG) });

			// 宝箱報酬確認ボタン
			_treasureRoot.buttons[0].onClick.Clear();
			_treasureRoot.buttons[0].onClick.Add(new EventDelegate(delegate () {
				OnClickWinReward();
			}));

			// Grade 0 means unopened and shows boxes got out of the maximum; any higher grade
			// shows the opened box with sprite index grade minus one, so grade 1 gives
			// box_campaign_00.
			if (0 == (int)campaignBattleWin.BoxGrade)
			{
				// 宝箱開封前
				_treasureRoot.labels[0].width = 70;
				_treasureRoot.labels[0].text = Data.SystemText.Get("MyPage_0046",
					new string[] { campaignBattleWin.GetBoxNum.ToString(), campaignBattleWin.MaxBoxNum.ToString() } );
				_treasureRoot.sprites[0].spriteName = "box_campaign_00";

				// With a special reward still unclaimed, the box root moves to x = 120
				// (NORMAL_BOXROOT_POSITION).
				if (campaignBattleWin.IsHaveSpecialWinReward && !campaignBattleWin.SpecialTreasureInfo.IsGotSpecialTreasureBox)
				{
					_treasureRoot.objs[0].transform.localPosition = new Vector3(NORMAL_BOXROOT_POSITION, _treasureRoot.objs[0].transform.localPosition.y, _treasureRoot.objs[0].transform.localPosition.z);
				}
			}
			else
			{
				// 宝箱開封後
				_treasureRoot.labels[0].width = 150;
				_treasureRoot.labels[0].text = Data.SystemText.Get("MyPage_0047");
				_treasureRoot.sprites[0].spriteName = BOX_SPRITE_NAME + ((int)campaignBattleWin.BoxGrade - 1).ToString("00");
			}
			UIManager.GetInstance().AttachAtlas(_treasureRoot.sprites[0].gameObject, true);
		}
		else
		{
			_treasureRoot.gameObject.SetActive(false);
		}

		// 進化秘宝箱表示準備
		if (Data.TreasureBoxCp.IsWithinPeriod())
		{
			_treasureEvolveCpRoot.gameObject.SetActive(true);

			_treasureEvolveCpRoot.buttons[0].onClick.Clear();
			_treasureEvolveCpRoot.buttons[0].onClick.Add(new EventDelegate(delegate ()
			{
				OnClickTreasureCp();
			}));

			// 期限
			_treasureEvolveCpRoot.labels[0].text = Data.SystemText.Get("MyPage_0048",
				new string[] { ConvertTime.UnixTimeToDateTime((int)Data.TreasureBoxCp.EndUnixTime).ToLocal(ConvertTime.FORMAT.TIME_DATE_LONG) });

			_treasureEvolveCpRoot.labels[1].gameObject.SetActive(false);
			_treasureEvolveCpRoot.labels[2].gameObject.SetActive(false);
			_treasureEvolveCpRoot.objs[0].gameObject.SetActive(true);

			// Three display states: opened shows the open sprite greyed with labels[1]; zero
			// memory at grade 0 hides the box and shows labels[2]; otherwise the closed sprite for
			// the current grade.
			if (Data.TreasureBoxCp.IsTreasureBoxOpened)
			{
				_treasureEvolveCpRoot.sprites[0].spriteName = string.Format("box_campaign_0{0}_open", TreasureBoxCp.GRADE_TO_TREASURE_BOX_ID[Data.TreasureBoxCp.CurrentGrade]);
				_treasureEvolveCpRoot.labels[1].gameObject.SetActive(true);
				UIManager.SetObjectToGrey(_treasureEvolveCpRoot.sprites[0].gameObject, true, null, null);
			}
			// ボックス所持0時はボタン獲得したが、0個でart_view時、宝箱自体は取得している状態が見えてしまう。そのためUIの表示を切切るようにした
			else if (Data.TreasureBoxCp.CurrentMemory == 0 && Data.TreasureBoxCp.CurrentGrade == 0)
			{
                _treasureEvolveCpRoot.objs[0].gameObject.SetActive(false);
				_treasureEvolveCpRoot.labels[2].gameObject.SetActive(true);
			}
			else
			{
				_treasureEvolveCpRoot.sprites[0].spriteName = string.Format("box_campaign_0{0}", TreasureBoxCp.GRADE_TO_TREASURE_BOX_ID[Data.TreasureBoxCp.CurrentGrade]);
			}
			UIManager.GetInstance().AttachAtlas(_treasureEvolveCpRoot.sprites[0].gameObject, true);
		}
		else
		{
			_treasureEvolveCpRoot.gameObject.SetActive(false);
		}

		// Waits for any fade to end, so the slide-in plays in view.
		while(UIManager.GetInstance().isFading())
		{
			yield return null;
		}

		// アニメーションの開始と同時にオブジェクトの位置を変更
		ClassCharacterTexture.transform.localPosition	= defPosDict["ClassObj"] + LEADER_ENTRY_POSITION;
		BattleBtnObj.transform.localPosition			= defPosDict["BattleBtnObj"] + BATTLE_BUTTON_ISTREASURE_ENTRY_POSITION;
		WindowObj.transform.localPosition				= defPosDict["WindowObj"] + WINDOW_ENTRY_POSITION;

		_treasureRoot.transform.localPosition           = _treasureRootDefaultPosition + TREASURE_POSITION;
		_treasureEvolveCpRoot.transform.localPosition   = _treasureRootDefaultPosition + TREASURE_POSITION;

		MatchingPanel.alpha = 1;

		// When this tween completes, iTween calls OnCompleteWindowMoveTween on this object, which
		// then waits for the orb effects.
		iTween.MoveTo(ClassCharacterTexture.gameObject,
					 iTween.Hash("position", defPosDict["ClassObj"],
								 "time", 0.5f,
								 "delay", 0.0f,
								 "islocal", true,
								 "easetype", iTween.EaseType.easeOutExpo,
								 "oncomplete", "OnCompleteWindowMoveTween",
								 "oncompletetarget", this.gameObject));
		iTween.MoveTo(WindowObj,
					  iTween.Hash("position", defPosDict["WindowObj"],
								  "time", 0.5f,
								  "delay", 0.2f,
								  "islocal", true,
								  "easetype", iTween.EaseType.easeOutExpo));
		// Plays the window sound once the sliding window comes into view.
		StartCoroutine(WindowMoveSePlay());
		iTween.MoveTo(BattleBtnObj.gameObject,
					  iTween.Hash("position", defPosDict["BattleBtnObj"],
								  "time", 0.5f,
								  "delay", 0.5f,
								  "islocal", true,
								  "easetype", iTween.EaseType.easeOutExpo,
								  "oncomplete", "OnCompleteBtnMoveTween",
								  "oncompletetarget", this.gameObject));
		iTween.MoveTo(_treasureRoot.gameObject,
						iTween.Hash("position", _treasureRootDefaultPosition,
									"time", 0.5f,
									"delay", 0.5f,
									"islocal", true,
									"easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(_treasureEvolveCpRoot.gameObject,
						iTween.Hash("position", _treasureRootDefaultPosition,
									"time", 0.5f,
									"delay", 0.5f,
									"islocal", true,
									"easetype", iTween.EaseType.easeOutExpo));

		// ActiveButtonEffect shows the waiting effect once its shader setup calls back.
		assetPathList.AddRange( GameMgr.GetIns().GetEffectMgr().SetUIParticleShader( BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].gameObject, ActiveButtonEffect, false ) );
	}

	/// <summary>
	/// ウィンドウし終わった判定
	/// </summary>
	void OnCompleteWindowMoveTween()
	{
		StartCoroutine(LoadEffectWaitCoroutine());
	}

	void OnClickWinReward()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

		// The extra camera is on only while the reward dialog is open; OnClose turns it off.
		_rewardDetailCamera.SetActive(true);

		// 報酬
		var infoList = GetWinnarRewardDialogData();

		// ダイアログ左下に表示する為 ダイアログ表示前に作成しておく
		UnityEngine.GameObject should_display = MyPageRewardDialogBoxCount.Create(_winRewardDialogBoxPrefab, Data.TwoPickInfo.TreasureCP);

		var dialog = PurchaseRewardDialog.Create(
			infoList,
			CardDetail,
			true,
			PurchaseRewardDialog.Layout.TITLE_BOTTOM,
			should_display,
			Data.SystemText.Get("Mission_0025"));
		dialog.SetTitleLabel(Data.SystemText.Get("MyPage_0081"));
		dialog.OnClose = delegate ()
		{
			_rewardDetailCamera.SetActive(false);
		};
		// 別のカメラの上に描画するため "Loading" の Layer を持たせる
		dialog.SetLayer("Loading");
	}

	System.Collections.Generic.List<Wizard.PurchaseRewardInfo> GetWinnarRewardDialogData()
	{
		var list = new System.Collections.Generic.List<Wizard.PurchaseRewardInfo>();
		// Builds one dialog row per campaign reward, in list order, each wrapping a single reward
		// entry; an empty reward list gives an empty result.
		for (int i = 0; i < Data.TwoPickInfo.TreasureCP.RewardList.Count; ++i)
		{
			// リワードデータ本体
			CampaignRewardInfo reward	= Data.TwoPickInfo.TreasureCP.RewardList[i];

			PurchaseRewardInfo dialogInfo	= new PurchaseRewardInfo();
			// カード枚数表記にする名前（例: 「１枚目」
			dialogInfo.PurchaseNthText = GetRewardDialogName(reward);
			dialogInfo.IsGet = reward.IsReceived;

			Wizard.ShopCommonRewardInfo commonInfo	= new Wizard.ShopCommonRewardInfo();
			commonInfo.Type			= (int)reward.Type;
			commonInfo.Num			= reward.GoodsCount;
			commonInfo.UserGoodsId	= reward.GoodsId;

			dialogInfo.RewardInfoList.Add(commonInfo);
			list.Add(dialogInfo);
		}
		return list;
	}

	private static string GetRewardDialogName(CampaignRewardInfo info)
	{
		// Sleeves and emblems are named from their masters; every other type uses the generic
		// goods-name lookup.
		switch (info.Type)
		{
			case UserGoods.Type.Sleeve:
				return Data.Master.SleeveMgr.Get(info.GoodsId).sleeve_name;
			case UserGoods.Type.Emblem:
				return Data.Master.EmblemMgr.Get(info.GoodsId)._name;
		}

		return UserGoods.getUserGoodsName(info.Type, info.GoodsId);
	}

	void OnClickTreasureCp()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
		// The created dialog is kept in _treasureCpDialog.
		_treasureCpDialog = TreasureBoxCpDialog.CreateDialog();
	}
	
	IEnumerator LoadEffectWaitCoroutine()
	{
		// Yields each frame until every orb's shader callback has fired, then shows all gathered
		// effects together.
		while(_loadEffectNum > 0)
		{
			yield return null;
		}
		for(int i = 0; i < _effectObjectList.Count; ++i)
		{
			_effectObjectList[i].SetActive(true);
		}
	}

	IEnumerator WindowMoveSePlay()
	{
		UISprite windowBaseSprite = WindowObj.GetComponent<UISprite>();
		UIPanel parenetPanel = windowBaseSprite.transform.parent.GetComponent<UIPanel>();
		while(true)
		{
			// Checked each frame; the sound plays once, on the first frame the window sprite is
			// visible in its parent panel.
			if(parenetPanel.IsVisible(windowBaseSprite))
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE, false);
				break;
			}
			yield return null;
		}
	}

	// バトル開始ボタンのエフェクトを適応
	void ActiveButtonEffect()
	{
		BattleBtnObj.objs[(int)eBattleButtonObjIndex.WaitEffect].SetActive(true);
	}

	/// <summary>
	/// 受け取ったアイテムを表示するダイアログを開く
	/// </summary>
	protected void ShowReceivedDialog()
	{
		// AddMissingComponent reuses an existing component, so a repeat call does not add a second
		// one.
		ReceiveReward receiveRewardScript = NGUITools.AddMissingComponent<ReceiveReward>(this.gameObject);
		// Rewards recorded for the entry are listed in a scroll view, and closing the dialog
		// returns to MyPage.
		List<ReceivedReward> receivedRewardList = Wizard.Data.TwoPickInfo.entryRewardList;

		// Localization
		var st = Wizard.Data.SystemText;

		DialogBase _dialog = UIManager.GetInstance().CreateDialogClose();
		_dialog.SetTitleLabel(st.Get("Mail_0021"));
		_dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
		_dialog.SetButtonText(st.Get("System_0010"));
		_dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
		_dialog.OnClose = delegate ()
		{
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
		};
		_dialog.SetScrollViewActive(true);

		// This is the same ResourceHandler that onClose unloads.
		ResourceHandler resourceHandler = NGUITools.AddMissingComponent<ResourceHandler>(this.gameObject);
		receiveRewardScript.ShowReadDialog(receivedRewardList, ReceiveObject, this.gameObject, resourceHandler, _dialog);
	}

	void SetClassImage(int[] ids)
	{
        // In Chaos format the ids are ignored and the chaos character data is shown instead.
        if (Wizard.Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat == TwoPickFormat.Chaos) 
        {
            _classSelectClass.SetChaosChara(Wizard.Data.TwoPickInfo.chaosInfo.CharaData, Wizard.Data.ArenaData.TwoPickData.ChallengeData.ChaosNum);
        }
        else
        {
            _classSelectClass.setClass(ids);
        }
	}
}

/*
 * Loads the battle scene and then drives the battle every frame. Start runs the Load coroutine: it
 * waits for the battle manager, sets up a tutorial or a battle from the current deck data when the
 * player side has no class yet, and waits until both sides have a class. It then hands the scene's
 * camera, containers, side logs and card holders to the manager, builds the status panels and the
 * sub UI, wires the buttons and creates the result screen for the battle type. When loading ends
 * it sets isLoadEnd and picks one start path by battle kind; the network paths wait for the
 * agent's Prepared status. Once IsBattleSceneStarted is set, Update advances the manager, runs
 * touch input and opens the result screen when the battle is over.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// バトルシーンの読み込みと進行
/// バトルマネージャが作られて対戦の準備ができるのを待って読み込み完了とし、
/// StartBattleScene の後は毎フレーム、バトルマネージャを経過時間で進め (演出の再生とフェーズの進行)、決着がつけばリザルト画面を始める。
/// </summary>
public class SBattleLoad : MonoBehaviour
{
	/// <summary>
	/// バトルのカードの枠のマテリアル (レアリティごと)。読み込みはバトルのリソース管理が済ませている。
	/// </summary>
	public static class CardFrameMaterialHolder
	{
		/// <summary>場に出ている進化したフォロワーの枠</summary>
		public static Material GetInPlayEvolveUnitFrame(int rarity)
		{
			return BattleManagerBase.GetIns().BattleResourceMgr.GetRerityMaterial(true, false, rarity);
		}
	}

	/// <summary>ターン終了ボタン</summary>
	public GameObject m_TurnEndBtnUI;

	/// <summary>リーダーのライフの置き場のアイコン (クラスキャラごとに複製する)</summary>
	public GameObject LifePoolIcon;

	/// <summary>バトルのカメラ</summary>
	public BattleCamera m_BattleCamera;

	/// <summary>バトルの3Dオブジェクトの親</summary>
	public GameObject m_Battle3DContainer;

	/// <summary>カットイン演出の親</summary>
	public GameObject m_CutInContainer;

	/// <summary>バトルのUIの親</summary>
	public GameObject m_BtlContainer;

	/// <summary>バトルのUIのうちポップアップを載せる親</summary>
	public GameObject m_BtlUIContainer;

	/// <summary>対象を指す矢印</summary>
	public ArrowControl m_ArrowControl;

	/// <summary>サイドログ (自分 / 相手 / 相手の選択スキル)</summary>
	public SideLogControl m_PSideLogControl;
	public SideLogControl m_ESideLogControl;
	public SideLogControl m_ESelectSkillSideLogControl;

	/// <summary>選択中にバトルの上に重ねる暗幕</summary>
	public TweenAlpha m_SubUIOverLayBG;

	/// <summary>メニューボタン</summary>
	public GameObject m_MenuButtonObject;

	/// <summary>バトル開始の演出</summary>
	public BattleStartControl m_BattleStartControl;

	/// <summary>デッキの置き場 (自分 / 相手)、チョイスのカードの置き場、進化するカードの置き場</summary>
	public GameObject m_CardHolder;
	public GameObject m_ECardHolder;
	public GameObject m_ChoiceCardHolder;
	public GameObject m_EvolveCardHolder;

	/// <summary>バトルのリザルト画面 (読み込みで BattleUI が読んだプレハブから作り、決着がついたら始める)</summary>
	[NonSerialized]
	public BattleResultUIController m_BattleResultUI;

	/// <summary>読み込みが終わったか</summary>
	public bool isLoadEnd { get; private set; }

	/// <summary>バトルシーンを始めたか (以降フレームごとにバトルを進める)</summary>
	public bool IsBattleSceneStarted { get; private set; }

	/// <summary>WaitCallBack で待っている読み込みが終わったときに呼ばれる</summary>
	public event Action OnEndWaitCallBack;

	private void Start()
	{
		// Load is a coroutine so the scene can wait whole frames for the manager and both players
		// without blocking the main thread.
		StartCoroutine(Load());
	}

	/// <summary>
	/// バトルマネージャが作られるのを待ち (プログラムが選んだデッキがあればそれで対戦を準備する)、両プレイヤーが揃ったら
	/// このシーンのカメラと入れ物をバトルマネージャに渡し、両陣営とカードのビューを作る
	/// </summary>
	private IEnumerator Load()
	{
		// The battle manager may be created after this scene starts, so this polls once per frame
		// until the instance exists.
		while (BattleManagerBase.GetIns() == null)
		{
			yield return null;
		}
		var battleMgr = BattleManagerBase.GetIns();
		// 通信しない対戦 (ソロ・練習) をここで準備したら、読み込み後にこのシーンが始める (通信対戦・観戦・リプレイ・復帰はそれぞれの制御が始める)
		bool isStartOnLoad = false;
		// チュートリアルは台本から両陣営を作り、読み込み後に BattleControl が開始 (StartOpening) して台本の決まった状態から始める
		var tutorial = battleMgr as Wizard.Battle.Tutorial.TutorialBattleMgrBase;
		// Tutorial setup runs only while the player side still has no class, so a manager that was
		// already prepared is not set up a second time.
		bool isTutorialStart = tutorial != null && battleMgr.BattlePlayer.Class == null;
		if (isTutorialStart)
		{
			tutorial.SetupTutorialBattle();
		}
		// A non-empty current deck sets the battle up from data here; only a non-network battle
		// then starts itself on load, while network, watch, replay and recovery battles start
		// later through their own path.
		if (battleMgr.BattlePlayer.Class == null && GameMgr.GetIns() != null && GameMgr.GetIns().GetDataMgr().GetCurrentDeckData().Count > 0)
		{
			battleMgr.SetupBattleFromData(GameMgr.GetIns().GetDataMgr());
			isStartOnLoad = !GameMgr.GetIns().IsNetworkBattle;
		}
		// Whichever setup ran, loading stays here until both sides have a class, so the views
		// built below are made with both players in place.
		while (battleMgr.BattlePlayer.Class == null || battleMgr.BattleEnemy.Class == null)
		{
			yield return null;
		}
		// 開始の演出はフィールドを映す: 対戦の種類が選んだフィールド (通信対戦はサーバーの)、なければプログラムが選んだソロのフィールド (なければ番号の一番小さいフィールド)
		if (battleMgr.BackGround == null)
		{
			// A negative BackgroundId means the battle kind chose no field, so the solo field id
			// from data is used; CreateField falls back to the lowest-numbered field when the id
			// matches none.
			battleMgr.BackGround = CreateField(battleMgr.BackgroundId >= 0 ? battleMgr.BackgroundId : GameMgr.GetIns().GetDataMgr().GetSoroPlay3DFieldID());
			battleMgr.BackGround.Build(m_BattleCamera);
		}
		// These references are assigned before SetupBattleViews and the sub UI setup below are
		// called.
		battleMgr.SBattleLoad = this;
		battleMgr.Camera = m_BattleCamera;
		battleMgr.Battle3DContainer = m_Battle3DContainer;
		battleMgr.CutInContainer = m_CutInContainer;
		battleMgr.BtlContainer = m_BtlContainer;
		battleMgr.BtlUIContainer = m_BtlUIContainer;
		battleMgr.ArrowControl = m_ArrowControl;
		battleMgr.PSideLogControl = m_PSideLogControl;
		battleMgr.ESideLogControl = m_ESideLogControl;
		battleMgr.ESelectSkillSideLogControl = m_ESelectSkillSideLogControl;
		battleMgr.SubUIOverLayBG = m_SubUIOverLayBG;
		battleMgr.MenuButtonObject = m_MenuButtonObject;
		battleMgr.BattleStartControl = m_BattleStartControl;
		// 開始の演出を準備する: 通信対戦 (復帰・観戦・リプレイでない) は相手の情報を待って準備し、マッチングがそれを待ってバトルへ進む
		bool isLiveNetwork = GameMgr.GetIns().IsNetworkBattle && !battleMgr.IsRecovery && !GameMgr.GetIns().IsWatchBattle && !GameMgr.GetIns().IsReplayBattle;
		m_BattleStartControl.SetUp(this);
		battleMgr.CardHolder = m_CardHolder;
		battleMgr.ECardHolder = m_ECardHolder;
		battleMgr.ChoiceCardHolder = m_ChoiceCardHolder;
		battleMgr.EvolveCardHolder = m_EvolveCardHolder;
		// The player panel is built with PP_MAX PP slots, and the enemy panel with none, since
		// ppSlots defaults to 0.
		battleMgr.SetupBattleViews(CreateStatusPanel<PlayerStatusPanelControl>("PlayerStatusPanel", Wizard.Battle.Player.BattlePlayerBase.PP_MAX), CreateStatusPanel<EnemyStatusPanelControl>("EnemyStatusPanel"), CreateUIParts());
		// バトルの UI の入れ物を出し (バトルを出るとき BattleControl が隠す)、子UI を置く (ボタン制御は Start で自分のビューを読むので、ビューができてから)。
		// プレハブでボタン制御につながれたボタン: ターン終了、マリガンの決定とメニュー
		GameMgr.GetIns().GetGameObjMgr().GetUIContainer().SetActive(true);
		// 前のバトルの子UI (リザルトから続けて始めたバトルなど) は片付ける
		GameMgr.GetIns().GetGameObjMgr().DisposeUIGameObj();
		var subUI = GameMgr.GetIns().GetGameObjMgr().AddUIContainerChildPrefab("Prefab/Container/BattleSubUI");
		battleMgr.BattleUIContainer = subUI.GetComponent<BattleUIContainer>();
		// カード詳細も子UI にあり、詳細のキーワードはボタン制御が開く
		battleMgr.DetailMgr = subUI.GetComponent<DetailMgr>();
		// The battle log window is in the sub UI too; the log opens it and the detail panel lines up with it
		Wizard.Battle.UI.BattleLogManager.GetInstance()._logWindow = subUI.GetComponentInChildren<Wizard.Battle.UI.BattleLogWindow>(true);
		// and its button (which opens the log itself, as it starts), which the log holds off while the user selects cards
		Wizard.Battle.UI.BattleLogManager.GetInstance()._logButton = subUI.GetComponentInChildren<Wizard.Battle.UI.BattleLogButton>(true);
		// The button control comes from the sub UI just added, so the turn end, mulligan and menu
		// handlers can only be wired after that prefab exists.
		var buttons = battleMgr.BattleUIContainer.ButtonControl;
		m_TurnEndBtnUI.GetComponent<TurnEndButtonUI>().GetTurnEndButton().GetComponent<UIButton>().onClick.Add(new EventDelegate(buttons.OnPressTurnEnd));
		ScenePart<UIButton>(subUI, "MulliganDecideButton").onClick.Add(new EventDelegate(buttons.OnPressMulliganSubmit));
		// マリガンの決定ボタンはプレイヤーのマリガンが出るまで隠す (開始の演出の間は押せない。観戦者は何も決めないので出ない)
		Wizard.Battle.Phase.MulliganPhase.HideDecideButton(battleMgr);
		// バトルのメニュー (リタイア・設定) を開くボタン
		(m_MenuButtonObject.GetComponent<UIButton>() ?? m_MenuButtonObject.AddComponent<UIButton>()).onClick.Add(new EventDelegate(buttons.OnPressMenuBtn));
		// The result prefab is picked by ResultPrefabPath from the battle type and placed under
		// the popup container, so it shows above the battle UI.
		m_BattleResultUI = NGUITools.AddChild(m_BtlUIContainer, GameMgr.GetIns().GetPrefabMgr().Get(ResultPrefabPath(GameMgr.GetIns().GetDataMgr()))).GetComponent<BattleResultUIController>();
		battleMgr.BattleResultControl = m_BattleResultUI;
		// ランクマッチとクエストの部分はそれぞれのリザルトのプレハブだけが持つ
		if (!GameMgr.GetIns().GetDataMgr().IsQuestBattleType() && m_BattleResultUI.QuestBattleResultObject != null)
		{
			// DestroyImmediate removes the unused part within this frame instead of at the frame's
			// end, as Destroy would.
			DestroyImmediate(m_BattleResultUI.QuestBattleResultObject.gameObject);
		}
		if (GameMgr.GetIns().GetDataMgr().m_BattleType != DataMgr.BattleType.RankBattle && m_BattleResultUI.RankMatchBattleResultObject != null)
		{
			DestroyImmediate(m_BattleResultUI.RankMatchBattleResultObject.gameObject);
		}
		// シーンに置いた部品 (ステータスパネルなど) の Start を済ませてから、読み込み完了としてバトルを始める
		yield return null;
		// Setting this releases any WaitLoadEnd or WaitLoadEndThen coroutine that is waiting on
		// it.
		isLoadEnd = true;
		// The branches are tried in order and only the first match runs: a self-started solo
		// battle, a live network battle, a replay, a tutorial, then a watch. If none matches, as
		// in a network recovery, Load starts nothing and StartBattleScene is left to another
		// caller.
		if (isStartOnLoad)
		{
			StartBattleScene();
		}
		else if (isLiveNetwork)
		{
			StartCoroutine(StartOnBattleStart());
		}
		else if (GameMgr.GetIns().IsReplayBattle)
		{
			StartCoroutine(StartReplayOnPrepared());
		}
		else if (isTutorialStart)
		{
			// The tutorial does not call StartPhases; marking the scene as started lets Update
			// run, and BattleCtrl.Init begins the scripted opening.
			IsBattleSceneStarted = true;
			GameMgr.GetIns().GetBattleCtrl().Init();
		}
		else if (GameMgr.GetIns().IsWatchBattle && !GameMgr.GetIns().IsReplayBattle)
		{
			StartCoroutine(StartOnWatchBattle());
		}
	}

	/// <summary>
	/// 観戦: マッチングがバトルへ進んだら (通信が Prepared になったら) バトルの制御が開始の演出を始める (その開始で観戦の受け手ができる)
	/// </summary>
	private IEnumerator StartOnWatchBattle()
	{
		// The loop also waits while the agent does not exist yet, so watching starts only once
		// matching has reached Prepared.
		while (Wizard.ToolboxGame.RealTimeNetworkAgent == null || Wizard.ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus != RealTimeNetworkAgent.MatchingStatus.Prepared)
		{
			yield return null;
		}
		// 観戦が始まった (GameStart: 受けた対戦の操作が順に届く)
		Wizard.ToolboxGame.RealTimeNetworkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.GameStart);
		IsBattleSceneStarted = true;
		GameMgr.GetIns().GetBattleCtrl().Init();
	}

	/// <summary>
	/// リプレイ: 観戦のマッチングが通信を Prepared にしたら対戦が始まったとし (GameStart: 記録した操作が順に届く)、
	/// BattleControl が開始 (StartOpening) する。リプレイの制御はその開始で操作を流し始める
	/// </summary>
	private IEnumerator StartReplayOnPrepared()
	{
		// The agent is read once before the loop, and the same instance is then polled and moved
		// on to GameStart.
		var agent = Wizard.ToolboxGame.RealTimeNetworkAgent;
		while (agent.CurrentMatchingStatus != RealTimeNetworkAgent.MatchingStatus.Prepared)
		{
			yield return null;
		}
		agent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.GameStart);
		IsBattleSceneStarted = true;
		GameMgr.GetIns().GetBattleCtrl().Init();
	}

	/// <summary>
	/// 通信対戦: 読み込みが終わったことをサーバーに知らせ (Loaded)、両者がそろった BattleStart でマッチングがバトルへ進んだら
	/// (通信が Prepared になり開始の演出の準備ができたら、次のフレームで) 始める
	/// </summary>
	private IEnumerator StartOnBattleStart()
	{
		var agent = Wizard.ToolboxGame.RealTimeNetworkAgent;
		// Loaded is reported only from the StartLoad status; if the status has already moved past
		// StartLoad, nothing is sent and the coroutine just waits.
		if (agent != null && agent.CurrentMatchingStatus == RealTimeNetworkAgent.MatchingStatus.StartLoad)
		{
			agent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Loaded);
			agent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.Loaded);
		}
		// Both conditions must hold at once: the start effect is ready and the agent is Prepared.
		// A missing agent keeps the loop waiting.
		while (!m_BattleStartControl.IsReady || agent == null || agent.CurrentMatchingStatus != RealTimeNetworkAgent.MatchingStatus.Prepared)
		{
			yield return null;
		}
		yield return null;
		// 対戦が始まった (GameStart: マッチングとルームの後。受けた相手の操作が順に対戦に届く)
		agent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.GameStart);
		// StartBattleScene guards on IsBattleSceneStarted, so a start from another path before
		// this point makes this call do nothing.
		StartBattleScene();
	}

	/// <summary>
	/// デッキの置き場にダミーのカードを count 枚足す (置き場の先頭のカードを複製して先頭に置く。
	/// 非表示のカードが先頭に並ぶ並びを崩さないよう、足したカードは表示する)
	/// </summary>
	public void AddDeckCards(int count, bool isPlayer)
	{
		var battleMgr = BattleManagerBase.GetIns();
		var holder = isPlayer ? battleMgr.CardHolder : battleMgr.ECardHolder;
		// An empty holder has no card to copy from, so no dummy cards are added.
		if (holder.transform.childCount == 0)
		{
			return;
		}
		var template = holder.transform.GetChild(0).gameObject;
		for (int i = 0; i < count; i++)
		{
			// Every copy is made from the card that was first when the method began. With count 2,
			// each copy goes to index 0 in turn, and the template ends up at index 2.
			var card = Instantiate(template, holder.transform);
			card.SetActive(true);
			card.transform.SetAsFirstSibling();
		}
	}

	/// <summary>
	/// 読み込みの終わりを待って OnEndWaitCallBack を呼ぶ
	/// </summary>
	public void WaitCallBack()
	{
		StartCoroutine(WaitLoadEnd());
	}

	private IEnumerator WaitLoadEnd()
	{
		while (!isLoadEnd)
		{
			yield return null;
		}
		// The event is raised once for each WaitCallBack call; a handler added after it has fired
		// is not called for that wait.
		if (OnEndWaitCallBack != null)
		{
			OnEndWaitCallBack();
		}
	}

	/// <summary>
	/// 相手のエンブレムなどを読み込んでから onLoaded を呼ぶ (読み込むものは通常の読み込みで済んでいる)
	/// </summary>
	public void LoadOpponentAssets(Action onLoaded)
	{
		StartCoroutine(WaitLoadEndThen(onLoaded));
	}

	private IEnumerator WaitLoadEndThen(Action onLoaded)
	{
		while (!isLoadEnd)
		{
			yield return null;
		}
		if (onLoaded != null)
		{
			onLoaded();
		}
	}

	/// <summary>フィールド番号 fieldId のフィールド (その番号のフィールドがなければ番号の一番小さいフィールド)</summary>
	private static BackGroundBase CreateField(int fieldId)
	{
		// GetUninitializedObject makes an instance of each concrete BackGroundBase subclass
		// without running its constructor, only to read FieldId for sorting and matching. For
		// example, with fields 3, 1 and 5 and a request for 4, nothing matches, so types[0] is
		// used, which is field 1. With no subclass at all, types[0] throws.
		var types = typeof(BackGroundBase).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(BackGroundBase).IsAssignableFrom(t))
			.OrderBy(t => ((BackGroundBase)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t)).FieldId).ToList();
		var type = types.FirstOrDefault(t => ((BackGroundBase)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t)).FieldId == fieldId) ?? types[0];
		var ctor = type.GetConstructors()[0];
		// The first constructor is called with each parameter's default value where it has one,
		// and null for every other parameter.
		return (BackGroundBase)ctor.Invoke(ctor.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray());
	}

	/// <summary>
	/// バトルを始める: 最初のフェーズを登録し、以降フレームごとに進める
	/// </summary>
	public void StartBattleScene()
	{
		// This guard makes a second call do nothing, so the different start paths cannot start the
		// phases twice.
		if (IsBattleSceneStarted)
		{
			return;
		}
		IsBattleSceneStarted = true;
		// 通信対戦の復帰は観戦と同じく対戦中 (GameStart) としてバトルの制御が開始の演出を始める (その開始で復帰の受け手ができる)
		if (GameMgr.GetIns().IsNetworkBattle && BattleManagerBase.GetIns().IsRecovery)
		{
			// This return comes before StartPhases, so in a recovery the phases are left to
			// BattleCtrl.Init rather than started here.
			Wizard.ToolboxGame.RealTimeNetworkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.GameStart);
			GameMgr.GetIns().GetBattleCtrl().Init();
			return;
		}
		BattleManagerBase.GetIns().StartPhases();
	}

	private void Update()
	{
		// Nothing advances until one of the start paths has set IsBattleSceneStarted.
		if (!IsBattleSceneStarted || BattleManagerBase.GetIns() == null)
		{
			return;
		}
		var battleMgr = BattleManagerBase.GetIns();
		battleMgr.Update(Time.deltaTime);
		// プレイヤーのタッチ (手札のカードを掴んで場へ) もフレームごとに進める
		if (!battleMgr.IsBattleEnd && battleMgr.TouchControl != null)
		{
			// The touch update returns an effect, which is queued as a sequential effect. The
			// update is skipped once the battle has ended.
			battleMgr.VfxMgr.RegisterSequentialVfx(battleMgr.TouchControl.Update(Time.deltaTime, m_BattleCamera.Camera));
		}
		// 決着がついて結果のフェーズに入り、最後の演出 (進化など) を再生し終えたら、リザルト画面を勝敗で始める
		if (battleMgr.IsBattleEnd && battleMgr.GetCurrentPhase() is Wizard.Battle.Phase.IResultPhase && battleMgr.IsResultReady && battleMgr.VfxMgr.IsEnd && !m_BattleResultUI.IsResultOn)
		{
			// The IsResultOn check in the condition above keeps the result screen from starting
			// again while it is already showing.
			m_BattleResultUI.StartUI(battleMgr.BattleResult == BattleManagerBase.BATTLE_RESULT_TYPE.WIN, m_BattleCamera);
		}
	}
	/// <summary>BattleUI がバトルの種類で読み込んだリザルト画面のプレハブ</summary>
	private static string ResultPrefabPath(DataMgr data)
	{
		// Quest types are checked before rank, and the four colosseum types share one prefab;
		// every other battle type uses the default result prefab.
		if (data.IsQuestBattleType())
			return BattleResultUIController.QuestBattleResultObjectPass;
		if (data.m_BattleType == DataMgr.BattleType.RankBattle)
			return BattleResultUIController.RankMatchBattleResultObjectPass;
		bool isColosseum = data.m_BattleType == DataMgr.BattleType.ColosseumNormal || data.m_BattleType == DataMgr.BattleType.ColosseumTwoPick
			|| data.m_BattleType == DataMgr.BattleType.ColosseumWindFall || data.m_BattleType == DataMgr.BattleType.ColosseumHof;
		return isColosseum ? BattleResultUIController.ColosseumBattleResultObjectPass : BattleResultUIController.BattleResultObjectPass;
	}

	/// <summary>
	/// シーンのプレハブが持つ、各プレイヤーのステータスパネル (墓地・デッキのアイコン、EP、PP の欄)
	/// </summary>
	private GameObject CreateStatusPanel<T>(string name, int ppSlots = 0) where T : Component
	{
		// ScenePart creates any missing child, so the PP and EP slots exist as plain objects
		// before AddComponent<T> runs.
		var panel = new GameObject(name);
		// 自分のパネルは PP の上限の数だけ PP の欄 (PPList0..) を持ち、パネルの PPList がそれを並べる
		for (int i = 0; i < ppSlots; i++)
		{
			ScenePart(panel, "PPList" + i);
		}
		// どちらのパネルも EP の 3 つの欄 (EpList0..2) を持つ
		for (int i = 0; i < 3; i++)
		{
			ScenePart(panel, "EpList" + i);
		}
		panel.AddComponent<T>();
		ScenePart<UISprite>(panel, "AnchorL/StatusPanel/GraveIcon");
		ScenePart<UISprite>(panel, "AnchorL/StatusPanel/DeckIcon");
		ScenePart<UISprite>(panel, "AnchorL/StatusPanel");
		// パネルの EP の欄 (EpPanel) とそのアイコン (EpIcon) は AnchorB の下にある
		panel.transform.Find("EpPanel").SetParent(ScenePart(panel, "AnchorB").transform, false);
		panel.transform.Find("EpIcon").SetParent(panel.transform.Find("AnchorB/EpPanel"), false);
		ScenePart(panel, "AnchorB/PPPanel");
		return panel;
	}

	/// <summary>
	/// シーンのプレハブが持つ、手札と場の並び、墓地と消滅の置き場、選択勇者ボタン。UI の親を返す
	/// </summary>
	private GameObject CreateUIParts()
	{
		foreach (var grid in new[] { "HandDeck", "FieldCard", "EHandDeck", "EFieldCard" })
		{
			ScenePart<UIGrid>(m_BtlContainer, grid);
		}
		// 場の列: 自分の列は中央の下、相手の列は上。カード (アイコンが上下 118 にある) の高さより離れ、画面の中にある
		ScenePart(m_BtlContainer, "FieldCard").transform.localPosition = new Vector3(0f, -150f, 0f);
		ScenePart(m_BtlContainer, "EFieldCard").transform.localPosition = new Vector3(0f, 150f, 0f);
		foreach (var place in new[] { "PlayerCemetery", "PlayerBanish", "EnemyCemetery", "EnemyBanish" })
		{
			ScenePart(m_BtlUIContainer, place);
		}
		ScenePart<PlayerChoiceBraveButtonUI>(m_BtlUIContainer, "PlayerChoiceBraveBtn");
		// ScenePart<T> reuses an object that already exists and adds only a missing component, so
		// both calls put their components on the same EnemyChoiceBraveBtn object.
		ScenePart<UIWidget>(m_BtlUIContainer, "EnemyChoiceBraveBtn");
		ScenePart<EnemyChoiceBraveButtonUI>(m_BtlUIContainer, "EnemyChoiceBraveBtn");
		return m_BtlUIContainer;
	}

	/// <summary>root の下の path (名前を / で区切る) のオブジェクト。無い段は作る</summary>
	private static GameObject ScenePart(GameObject root, string path)
	{
		var parent = root.transform;
		// The path is walked one name at a time. For example, "AnchorL/StatusPanel/GraveIcon"
		// visits three levels and creates only the levels that are missing, so repeated calls
		// return the same object.
		foreach (var name in path.Split('/'))
		{
			var child = parent.Find(name);
			if (child == null)
			{
				child = new GameObject(name).transform;
				child.SetParent(parent, false);
			}
			parent = child;
		}
		return parent.gameObject;
	}

	private static T ScenePart<T>(GameObject root, string path) where T : Component
	{
		var part = ScenePart(root, path);
		var component = part.GetComponent<T>();
		// Unity's overloaded null check treats a destroyed component as null, so in that case a
		// fresh component is added.
		return component != null ? component : part.AddComponent<T>();
	}
}

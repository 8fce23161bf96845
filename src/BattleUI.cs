/*
 * Prepares the battle scene when its view opens. onFirstStart releases the my-page views, the
 * footer menu and asset bundles, and onOpen starts WaitForSetUp. That coroutine waits for global
 * loading and loads the network AI deck when needed. It then creates and configures the battle
 * manager, registers BattleControl, and on the first open only runs InitBattleBase, which loads
 * the battle prefabs one after another. Finally it hands over to SBattleLoad and raises OnEndSetup
 * when SBattleLoad reports the end of its wait.
 */
using System.Collections;
using System;
using Cute;

/// <summary>
///  バトルシーン UI
/// </summary>
public class BattleUI : UIBase
{
	/// <summary>
	/// Raised from SBattleLoad's end-of-wait callback, after the battle manager exists and, on the
	/// first open, after the prefab loading has finished.
	/// </summary>
	public event Action OnEndSetup;

	// BattleStartのロードクラス
	[UnityEngine.SerializeField]
	private SBattleLoad m_SBattleLoad;
	// BattleStartのコントロールクラス
	[UnityEngine.SerializeField]
	private BattleControl m_BattleControl;
	/// <summary>
	/// Cached GameMgr, filled in by WaitForSetUp before it is used there and in InitBattleBase.
	/// </summary>
	private GameMgr m_GameMgrIns;

	/// <summary>
	/// Limits InitBattleBase to the first setup run of this instance; later opens skip the prefab
	/// loading.
	/// </summary>
	private bool isFirstLoad = true;

	/// <summary>
	/// アクセス時に一回だけ呼ばれる
	/// </summary>
	public override void onFirstStart()
	{
		base.onFirstStart();

		// マイページ アセットの解放
		UIManager.GetInstance().DestroyView(UIManager.ViewScene.MyPage);
		UIManager.GetInstance().DestroyView(UIManager.ViewScene.CommonBackGround);
        //フッターメニュー削除
		UIManager.GetInstance().DisposeFooterMenu();
		//アセットバンドル解放
        UIManager.GetInstance().AssetBundleLeaveRemove(UIManager.ViewScene.Battle);

	}
	
	/// <summary>
	/// 開く前の初期化処理
	/// </summary>
	protected override void onOpen()
	{
		base.onOpen();

		// バトルシーンの初期化
		StartCoroutine(WaitForSetUp());
	}

	/// <summary> 
	/// 初期処理
	/// </summary>
	IEnumerator WaitForSetUp()
	{
		// Polls once per frame until the global load flag is set, so none of the setup below
		// starts before that.
		while (!Global.IS_LOAD_ALLDONE)
		{
			yield return null;
		}

		if (this.m_GameMgrIns == null)
		{
			this.m_GameMgrIns = GameMgr.GetIns();
		}

		//ネットワークでAIを使う場合、こっちで使用するAIをすぐにセットする必要がある
		if (GameMgr.GetIns().IsAINetwork && BattleManagerBase.GetIns() == null)
		{
			// The AI deck is loaded only when no battle manager exists yet. Its deck and style
			// come from the rank-match AI setting for the AI id in the battle start data.
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			var aiLoad = false;
			int id = Wizard.Data.AIBattleStartData.Data.AIid;
			var data = Wizard.Data.Master.RankMatchAISettingList.GetSettingData(id);
			Wizard.Data.Master.LoadAICsv(new Wizard.AICsvLoadingInfo(data.DeckId, data.StyleId),() =>
			{
				dataMgr.SetCurrentEnemyDeckDataFromAIDeck(data.ClassId, -1, 2, 20, data.DeckId, data.StyleId);
				aiLoad = true;
			});
			// LoadAICsv reports completion through its callback, so the coroutine polls the flag
			// each frame. It moves on only after the enemy deck has been set from the AI deck.
			while (!aiLoad)
			{
				yield return null;
			}
		}
		// バトルマネージャの生成
		m_GameMgrIns.CreateBattleMgr();
		// BM の設定
		BattleManagerBase.GetIns().SetupEnemyAI();
		// BattleControlの登録
		GameMgr.GetIns().SetBattleCtrl(m_BattleControl);

		// The battle manager is created, has its enemy AI set up and gets BattleControl registered
		// before this point, on every run.
		if (isFirstLoad)
		{
			isFirstLoad = false;
			// 初期化
			yield return StartCoroutine(InitBattleBase());
		}

		

		// setup 待ち
		m_SBattleLoad.OnEndWaitCallBack += () =>
		{
			OnEndSetup.Call();
		};
		// The handler is attached before WaitCallBack is called, so the end-of-wait callback
		// reaches OnEndSetup even if it fires during that call.
		m_SBattleLoad.WaitCallBack();
	}

	/// <summary>
	/// バトルシーンの初期化
	/// </summary>
	IEnumerator InitBattleBase()
	{
		// スキルアイコンのProfab
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/CardDeco/SkillIcon"));
		// 名前のプレハブ
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/CardDeco/Name"));
		// スキル説明文のプレハブ
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/CardDeco/SkillDisc"));
		// 死亡通知のプレハブ
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/CardDeco/DeathIcon"));
		// 十字矢印のプレハブ
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/Arrow"));
		// 進化のポインタの回転アイコン
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/ArrowEvo"));
		// ポインタの矢印
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/ArrowHead"));
		// アラートダイアログのプレハブ
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/AlertDialogue"));
		// マリガンの後のスタートステップ演出
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/BattleStart"));
		// バトル終了後のUI演出
		// 他のバトル結果UIと表示項目が大きく違うのでクラス自体が異なる
		DataMgr data = m_GameMgrIns.GetDataMgr();
		// Exactly one result-screen prefab is loaded. Quest battles are checked first, then rank
		// battles, and the four colosseum types share one prefab. Every other type falls back to
		// the generic result UI.
		if (data.IsQuestBattleType())
		{
			yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/BattleResult/QuestSpecialBattleResultUI"));
		}
		else if (data.m_BattleType == DataMgr.BattleType.RankBattle)
		{
			yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/BattleResult/RankMatchBattleResultUI"));
		}
		else if (data.m_BattleType == DataMgr.BattleType.ColosseumNormal
			|| data.m_BattleType == DataMgr.BattleType.ColosseumTwoPick
			|| data.m_BattleType == DataMgr.BattleType.ColosseumWindFall
			|| data.m_BattleType == DataMgr.BattleType.ColosseumHof)
		{
			yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/BattleResult/ColosseumBattleResultUI"));
		}
		else
		{
			yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/BattleResult/BattleResultUI"));
		}
		// 詳細とターンプレイヤー情報
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/StatusPanelP"));
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/StatusPanelE"));
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/DetailPanel"));
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/TurnPanel"));

		// バトルの子UIたち
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/Container/BattleSubUI"));
		// バトルメニューの背景
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/Menu/BattleMenuBG"));
		//マリガン演出
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/MulliganInfo"));
        yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/DrawCardSelectInfo"));
		// サイドログ
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/SideLogP"));
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/SideLogE"));
		yield return StartCoroutine(m_GameMgrIns.GetPrefabMgr().LoadAync("Prefab/UI/SideLogESelectSkill"));
	}
}

/*
 * Runs the post-battle result screen: it loads the result assets, picks a per-mode strategy, gets
 * the result from the server and animates the class experience gain. StartUI chains four
 * asynchronous steps, each started from the previous one's callback: UI particle shaders, result
 * effects, the asset group load, and then mode setup. SetResultFunc picks a matching next-scene
 * selector, result reporter and animation handler for the battle type. ResultSetupEnd then either
 * runs the handler's animation agent at once, for watched battles, or starts GetServerData.
 * GetServerData waits for the reporter, reads the experience gain and the level table, and then
 * starts the agent. The other public methods drive single parts of the screen: the experience
 * tween, notifications, the battle pass gauge, the match title and the mission dialog.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Battle.Recovery;

/// <summary>
/// The GameObject stays inactive from the end of Start until StartUI, so Update and the
/// mission-dialog keyboard handling do nothing in between.
/// </summary>
public class BattleResultUIController : MonoBehaviour
{
	/// <summary>
	/// Resource paths of the result prefab variants (general, rank match, quest special,
	/// colosseum).
	/// </summary>
	public const string BattleResultObjectPass = "Prefab/UI/BattleResult/BattleResultUI";
	public const string RankMatchBattleResultObjectPass = "Prefab/UI/BattleResult/RankMatchBattleResultUI";
	public const string QuestBattleResultObjectPass = "Prefab/UI/BattleResult/QuestSpecialBattleResultUI";
	public const string ColosseumBattleResultObjectPass = "Prefab/UI/BattleResult/ColosseumBattleResultUI";

	/// <summary>
	/// Filled by SetSpecialResultTypeText and written into ResultInfo's first label by
	/// ShowSpecialResultInfo.
	/// </summary>
	private string _resultTypeMsg = "";
	/// <summary>
	/// Start stores four widget positions under fixed keys, and ResultSetupEnd offsets each widget
	/// from them. Start must therefore run first, or those lookups throw KeyNotFoundException.
	/// </summary>
	public IDictionary<string, Vector3> DefaultPosDict = new Dictionary<string, Vector3>();

	/// <summary>
	/// The start colours have zero alpha, so the gain label begins invisible until
	/// SettingAddClassExpTextAnimation fades it in with TweenAlpha.
	/// </summary>
	public static readonly Color PLUS_START_COLOR = new Color32(255, 192, 0, 0);
	public static readonly Color PLUS_END_COLOR = new Color32(255, 192, 0, 255);
	public static readonly Color MINUS_START_COLOR = new Color32(128, 192, 255, 0);

	public const string PLUS_STRING = "+";

	/// <summary>
	/// Timings in seconds for the experience tween and its label. The label duration is also reused
	/// by ShowSpecialResultInfo and RunMatch.
	/// </summary>
	public const float GAUGEUP_DURATION = 0.5f;
	public const float GAUGEUP_DELAY = 0.5f;
	public const float GAUGEUP_LABEL_DURATION = 0.3f;
	public const float GAUGEUP_LABEL_MOVE_DISTANCE = 10f;

	public const float GAUGEUP_LABEL_DISAPPEAR_DURATION = 0.5f;
	public const float GAUGEUP_LABEL_DISAPPEAR_DELAY = 0.5f;

	/// <summary>
	/// Both flags start false and are only set true, by SetSpecialResultTypeText and
	/// SetBattleFinishConsistency.
	/// </summary>
	public bool ResultMsgWindowFlag { get; private set; }
	public bool ResultMsgReportBtnFlag { get; private set; }

	/// <summary>
	/// ランクマッチのリザルト用データ
	/// </summary>
	[SerializeField]
	public RankMatchBattleResult RankMatchBattleResultObject;


	/// <summary>
	/// クエストのリザルト用データ
	/// </summary>
	[SerializeField]
	public QuestSpecialBattleResult QuestBattleResultObject;

	/// <summary>
	/// バトルリザルト終了処理コールバック関数群
	/// </summary>
	public event System.Action OnResultFinish;

	/// <summary>
	/// Assigned only inside StartUI's asset-load callback, so it holds the result only after
	/// loading finishes. SetResultFunc reads it for the class tutorial case.
	/// </summary>
	public bool IsWin { get; set; }

	/// <summary>
	/// Copied from the reporter in GetServerData and used as the tween target. It can be negative,
	/// which changes the label format.
	/// </summary>
	public int AddClassExp { get; private set; }

	/// <summary>
	/// Reset in Start, and set true only by SetBattleFinishConsistency.
	/// </summary>
	public bool IsDraw { get; private set; }

	/// <summary>
	/// Guards StartUI so that a second call leaves the running result untouched.
	/// </summary>
	public bool IsResultOn { get; private set; }
	public bool AlreadyResultRecovery { get; set; }
	#region UI

	/// <summary>
	/// A prefab instantiated by SetBattlePassGauge. A null here turns the battle pass display off
	/// entirely.
	/// </summary>
	[SerializeField]
	private GameObject _battlePassResultPanel;

	[SerializeField]
	private Transform _acncorNoneRoot;

	/// <summary>
	/// SetBackGroundNeedBattlePoint keeps exactly one of these two backgrounds active.
	/// </summary>
	[SerializeField]
	private UISprite _backGroundWithRank;

	[SerializeField]
	private UISprite _backGroundNotNeedRank;

	[Header("共通")]

	[SerializeField]
	public UIPanel MainPanel;

	/// <summary>
	/// キャラクターオブジェクト
	/// </summary>
	[SerializeField]
	public NguiObjs ClassCharObj;

	/// <summary>
	/// 背景
	/// </summary>
	[SerializeField]
	public UITexture Bg;

	/// <summary>
	/// アルカナの象徴入る
	/// </summary>
	[SerializeField]
	public UISprite ArcaneIn;
	/// <summary>
	/// アルカナの象徴直線
	/// </summary>
	[SerializeField]
	public UISprite ArcaneOut;
	/// <summary>
	/// リザルトタイトル
	/// </summary>
	[SerializeField]
	public UISprite ResultTitle;


	[Header("クラス情報")]

	/// <summary>
	/// クラス情報
	/// </summary>
	[SerializeField]
	public GameObject ClassInfo;

	/// <summary>
	/// クラス情報パーツ
	/// </summary>
	[SerializeField]
	private ClassInfoParts _classInfoParts;

	/// <summary>
	/// クラスアイコン画像
	/// </summary>
	[SerializeField]
	private UITexture ClassLvImg;

	/// <summary>
	/// クラスLv
	/// </summary>
	[SerializeField]
	private UILabel ClassLvLabel;

	/// <summary>
	/// レベルアップ経験値ゲージ
	/// </summary>
	[SerializeField]
	private UIGauge ClassGaugeBar;

	/// <summary>
	/// Gets the UI particle shader in StartUI, plays while the experience tween runs and stops when
	/// it completes.
	/// </summary>
	[SerializeField]
	private ParticleSystem ClassGaugeEfc;
	/// <summary>
	/// 獲得経験値
	/// </summary>
	[SerializeField]
	public UILabel ClassExpAddLabel;
	/// <summary>
	/// 次のレベルアップまで
	/// </summary>
	[SerializeField]
	private UILabel ClassExpNextTitle;
	/// <summary>
	/// 次のレベルアップに必要な経験値
	/// </summary>
	[SerializeField]
	private UILabel ClassExpNextLabel;
	/// <summary>
	/// Level derived from _classExp by GetClassLv on every SetClassExp call.
	/// </summary>
	private int _classLv;//クラスレベル
	/// <summary>
	/// The last level that triggered level-up effects. GetServerData sets it to the pre-battle
	/// level.
	/// </summary>
	private int _classLvPrev;
	/// <summary>
	/// Equals the number of entries in _classExpList, so levels are capped at that count.
	/// </summary>
	private int _classLvMax;
	/// <summary>
	/// Running total: the pre-battle experience plus the part of the gain animated so far.
	/// SetClassLvAndExp overwrites it with the server value.
	/// </summary>
	private int _classExp;//獲得した経験値
	/// <summary>
	/// Experience inside the current level, as computed by GetClassExpNow.
	/// </summary>
	private int _nowClassExp;//現在の経験値
	/// <summary>
	/// What the current level still needs, clamped at zero for display.
	/// </summary>
	private int _nextClassExp;//次のレベルまで
	/// <summary>
	/// Total class experience before the battle, read from the selected class's parameters in
	/// GetServerData.
	/// </summary>
	private int _beforeClassExp;//以前の経験値
	/// <summary>
	/// Set for tutorial story stages, which skip class selection and the per-mode setup.
	/// </summary>
	private bool _isResultTutorial = false;
	/// <summary>
	/// Used only for TwoPick. An id of 0 makes GetServerData fall back to the player's class id.
	/// </summary>
	private bool _isUsingSpecialDeck = false;
	private int _usingSpecialDeckClassId = 0;
	private INextSceneSelector _nextSceneSelector;

	/// <summary>
	/// Each entry is hidden by ResultSetupEnd.
	/// </summary>
	private IList<NguiObjs> _missionLogList = new List<NguiObjs>();
	/// <summary>
	/// Experience needed per level: index 0 is the cost from level 1 to 2, and so on. It is rebuilt
	/// from the load data in GetServerData.
	/// </summary>
	private IList<int> _classExpList = new List<int>();
	/// <summary>
	/// Paths loaded as one group in StartUI and then added to the battle asset cache list.
	/// </summary>
	private List<string> _resultAssetList = new List<string>();

	[Header("下部ボタン")]

	/// <summary>
	/// ボタン貼り付け
	/// </summary>
	[SerializeField]
	public UIAnchor AnchorBottom;

	/// <summary>
	/// ボタン設置
	/// </summary>
	[SerializeField]
	public UIGrid ButtonGrid;

	/// <summary>
	/// ミッション報酬画面ボタン
	/// </summary>
	[SerializeField]
	public NguiObjs MissionBtnObj;

	/// <summary>
	/// ホーム移動ボタン
	/// </summary>
	[SerializeField]
	public NguiObjs HomeBtnObj;

	/// <summary>
	/// リトライ
	/// </summary>
	[SerializeField]
	public NguiObjs RetryBtnObj;

	/// <summary>
	/// 再戦リクエストボタン
	/// </summary>
	[SerializeField]
	public NguiObjs ReportBtnObj;

	[Header("タイトル画像")]
	/// <summary>
	/// タイトル画像
	/// </summary>
	[SerializeField]
	private GameObject _titleRoot;

	/// <summary>
	/// 勝利のタイトル
	/// </summary>
	[SerializeField]
	public UISprite TitleWin;

	/// <summary>
	/// 敗北のタイトル
	/// </summary>
	[SerializeField]
	public UISprite TitleLose;

	/// <summary>
	/// 引き分けのタイトル
	/// </summary>
	[SerializeField]
	public UISprite TitleDraw;

	/// <summary>
	/// １ラウンド目のタイトル
	/// </summary>
	[SerializeField]
	public UISprite TitleMatch;

	/// <summary>
	/// ShowSpecialResultInfo uses only labels[0] and sprites[0]; ResultSetupEnd hides both.
	/// </summary>
	[Header("通知表示")]

	/// <summary>
	/// 何かを知らせる時の注意点
	/// </summary>
	[SerializeField]
	public NguiObjs ResultInfo;

	/// <summary>
	/// 実績通知生成エリア
	/// </summary>
	[SerializeField]
	private GameObject _notificationAnimationParent;

	/// <summary>
	/// 実績通知アニメーション
	/// </summary>
	[SerializeField]
	private Wizard.NotificatonAnimation _notificationAnimationPrefab;

	/// <summary>
	/// The live notification instance. ShowAchieveLog destroys it before creating a new one, so at
	/// most one exists.
	/// </summary>
	private Wizard.NotificatonAnimation _notificationAnimation;

	[SerializeField]
	private UISprite _battlePassBG;

	/// <summary>
	///  灰色のスプライトパネルの表示/非表示
	/// </summary>
	public bool GreySpriteBGVisible
	{
		// Write-only. SetBattlePassGauge turns it on and nothing in this class turns it off.
		set
		{
			_battlePassBG.gameObject.SetActive(value);
		}
	}

	#endregion

	/// <summary>
	/// Null until StartUI's load callback, or SetResultFunc, assigns a mode-specific reporter.
	/// </summary>
	[System.NonSerialized]
	public IBattleResultReporter resultReporter; // ローカルとネットワークで個別のインスタンスを持つ

	/// <summary>
	/// Chosen together with the reporter and the selector. Its m_resultAnimationAgent runs the
	/// result sequence, and OnDestroy destroys it.
	/// </summary>
	private IResultAnimationHandler resultAnimationHandler;

	#region Mission View

	/// <summary>
	/// Template cloned once per mission row in CreateMissionList.
	/// </summary>
	[SerializeField]
	private GameObject m_MissionBase;
	/// <summary>ミッションスプライト幅</summary>
	public const int MISSION_SPRITE_WIDTH = 800;
	/// <summary>ミッションマージン</summary>
	private const int MISSION_MARGIN = 24;

	/// <summary>
	/// Key in the finish response's "data" object. Its value is parsed as a date by
	/// PrepareAchievementLog.
	/// </summary>
	private const string MAINTENANCE_TIME_KEY = "maintenance_time";

	#endregion

	/// <summary>
	/// The class whose parameters SetClassLvAndExp updates. It stays 0 for tutorial results.
	/// </summary>
	private int _selectedClassId = 0;
	/// <summary>
	/// Cleared by RewardCheck.
	/// </summary>
	[System.NonSerialized]
	public bool IsRewardWait = false;

	/// <summary>
	/// リザルト設定
	/// </summary>
	public IBattleResultReporter ResultReporter{get{return resultReporter; }}

	/// <summary>
	/// Puts the streaming HUD scene back to Home, stops the three result background effects, and
	/// releases the animation handler and any rank winner reward object.
	/// </summary>
	void OnDestroy()
	{
		// リザルト遷移時はデフォルトのシーン(ホーム)を復帰させる
		VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.Home);

		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_RESULT_BACK_1);
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_RESULT_BACK_2);
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_RESULT_BACK_3);

		if (resultAnimationHandler != null)
		{
			resultAnimationHandler.Destroy();
		}

		if (GameMgr.GetIns()._rankWinnerReward != null)
		{
			GameMgr.GetIns()._rankWinnerReward.RemoveObject();
			GameMgr.GetIns()._rankWinnerReward = null;
		}


	}

	/// <summary>
	/// Initial hidden state: only the title root is enabled, and the panel and match title are
	/// transparent.
	/// </summary>
	void Start()
	{
		// タイトル画像だけ表示にする
		_titleRoot.SetActive(true);

		IsResultOn = false;

		// Positions are saved before ResultSetupEnd moves the widgets off their layout spots.
		DefaultPosDict["ClassCharObj"] = ClassCharObj.transform.localPosition;
		DefaultPosDict["ResultTitle"] = ResultTitle.transform.localPosition;
		DefaultPosDict["ClassInfo"] = ClassInfo.transform.localPosition;
		DefaultPosDict["ButtonGrid"] = ButtonGrid.transform.localPosition;

		MainPanel.alpha = 0;
		TitleMatch.alpha = 0;

		// result
		Cute.Toolbox.AudioManager.AddCueSheet("bgm_btl_jingle", "bgm_btl_jingle.acb", "b/", "bgm_btl_jingle.awb");

		ButtonGrid.gameObject.SetActive(false);

		IsDraw = false;

		// Deactivates itself; StartUI turns the object back on.
		base.gameObject.SetActive(false);

		// The rank and quest sub-results are optional; each null check below lets one prefab serve
		// modes without them.
		if (RankMatchBattleResultObject != null)
		{
			RankMatchBattleResultObject.Init();
		}

		if (QuestBattleResultObject != null)
		{
			QuestBattleResultObject.Init();
		}

	}



	// ====================================
	// *utility
	// ------------------------------------
	/// <summary>UIリザルトスタート</summary>
	// ====================================
	public void StartUI(bool win, BattleCamera battleCamera)
	{
		// Activation comes before the guard, so a repeated call still leaves the object active.
		base.gameObject.SetActive(true);

		//２重起動防止
		if (this.IsResultOn)
		{
			return;
		}
		this.IsResultOn = true;

		Cute.Toolbox.AudioManager.AddCueSheet("bgm_btl_jingle", "bgm_btl_jingle.acb", "b/", "bgm_btl_jingle.awb");

		// リザルト遷移時は固定シーン(リザルト)の映像を配信
		VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.BattleResult);

		// データ管理を取得
		var dataMgr = GameMgr.GetIns().GetDataMgr();
		// The skin id and its evolved state choose which character image and voice variant is
		// queued.
		int usingSkin = dataMgr.GetPlayerSkinId();
		bool usingSkinIsevolve = BattleManagerBase.GetIns().BattlePlayer.IsSkinEvolved;

		//アセット格納List初期化
		if (!BattleManagerBase.IsTutorial)
		{
			// チュートリアルではキャラクターの標準画像が取れないため
			if (win)
			{
				// The skin id is formatted to two digits (5 becomes "05") to build the win image
				// path.
				_resultAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(usingSkin.ToString("00"), usingSkinIsevolve ? ResourcesManager.AssetLoadPathType.ClassCharaEvolveWin : ResourcesManager.AssetLoadPathType.ClassCharaWin, false));

				// デッキ音声設定の復元
				var voiceId = dataMgr.GetPlayerEmotionData()[ClassCharaPrm.EmotionType.WIN].GetVoiceId(usingSkinIsevolve);

				// A puzzle battle's clear voice, when non-empty, replaces the win emotion voice.
				if(BattleManagerBase.GetIns().IsPuzzleMgr)
				{
					var pmd =  BattleManagerBase.GetIns() as PuzzleBattleManager;
					string c_voiceId = pmd.PuzzleQuestData.ClearVoiceId;
					if (!string.IsNullOrEmpty(c_voiceId))
					{
						voiceId = c_voiceId;
					}
				}
				// Voice cue sheet path of the form "v/vo_<id>.acb".
				var voice = usingSkinIsevolve ? "v/vo_" + voiceId +".acb" : "v/vo_" + voiceId +".acb";
				_resultAssetList.Add(voice);
			}
			else
			{
				_resultAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath( usingSkin.ToString("00"), usingSkinIsevolve ? ResourcesManager.AssetLoadPathType.ClassCharaEvolveLose : ResourcesManager.AssetLoadPathType.ClassCharaLose, false));

				// デッキ音声設定の復元
				var voiceId = dataMgr.GetPlayerEmotionData()[ClassCharaPrm.EmotionType.LOSE].GetVoiceId(usingSkinIsevolve);
				var voice = usingSkinIsevolve ? "v/vo_" + voiceId +".acb" : "v/vo_" + voiceId +".acb";
				_resultAssetList.Add(voice);

			}
		}

		// The rank icon is queued only for battle types that use formats, keyed by the current
		// format number as two digits.
		if(dataMgr.IsFormatEnableBattleType())
		{
			 int format = PlayerStaticData.UserRankCurrentFormat();
			_resultAssetList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(format.ToString("00"),Cute.ResourcesManager.AssetLoadPathType.RankIcon_L, false));
		}

		// The class gauge particle is always included; the rank and quest gauge particles are
		// added only when those objects exist.
		var particleList = new List<GameObject>();
		particleList.Add(ClassGaugeEfc.gameObject);
		if (RankMatchBattleResultObject != null)
		{
			particleList.Add(RankMatchBattleResultObject.RankGaugeEfc.gameObject);
		}

		if (QuestBattleResultObject != null)
		{
			particleList.Add(QuestBattleResultObject.QuestPointGaugeEffect.gameObject);
		}

		// UIパーティクルのシェーダーをセットする
		GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(particleList, ()=>{

			// エフェクトの初期化
			GameMgr.GetIns().GetEffectMgr().InitCommonEffect("Json/EffectResultData", true, false, true, ()=>{


				// アセットの非同期読み込み
				Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(_resultAssetList, () =>
				{
					// BATTLE のリソースとしてキャッシュする
					Cute.Toolbox.ResourcesManager.BattleListAssetPathList.AddRange( _resultAssetList );

					// 勝利フラグを保存
					IsWin = win;
					var battleType = dataMgr.m_BattleType;

					// チュートリアルステージならそっちのリザルトにもっていく
					if (battleType == DataMgr.BattleType.Story && Wizard.Data.SelectedStoryInfo.IsTutorialCategory)
					{
						_isResultTutorial = true;
						_nextSceneSelector = new TutorialNextSceneSelector(this);
						resultReporter = new TutorialResultReporter();
						resultAnimationHandler = new TutorialResultAnimationHandler(battleCamera);
					}
					else
					{

						Texture t;
						ResourcesManager.AssetLoadPathType type;
						// 現在設定している表示形態に合わせたアセットパスでキャッシュする
						if (usingSkinIsevolve)
						{
							// The texture type mirrors the queued asset: evolved or normal, then
							// win or lose from IsWin.
							type = IsWin ? ResourcesManager.AssetLoadPathType.ClassCharaEvolveWin : ResourcesManager.AssetLoadPathType.ClassCharaEvolveLose;
						}
						else
						{
							type = IsWin ? ResourcesManager.AssetLoadPathType.ClassCharaWin : ResourcesManager.AssetLoadPathType.ClassCharaLose;

						}
						// Reads the character texture for the same skin id and variant that was
						// loaded above.
						t = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(usingSkin.ToString("00"), type, true), cache:true) as Texture;

						ClassCharObj.textures[0].mainTexture = t;

						// クラス情報
						_classInfoParts.InitByCharaPrm(dataMgr.GetPlayerCharaData());
						ClassLvImg.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(dataMgr.GetPlayerClassId().ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, true), cache:true) as Texture;

						// For TwoPick the class comes from the deck info. In a resumed battle,
						// with no deck info, it comes from the recovery record.
						if (battleType == DataMgr.BattleType.TwoPick)
						{
							_isUsingSpecialDeck = true;
							if (Data.TwoPickInfo.deckInfo != null)
							{
								_usingSpecialDeckClassId = Data.TwoPickInfo.deckInfo.classId;
							}
							else // 復帰バトル
							{
								_usingSpecialDeckClassId = Data.BattleRecoveryInfo.chara_id;
							}
						}

						SetResultFunc(battleCamera);
					}

					// Runs for both the tutorial and the normal branch, after the handlers are
					// set.
					ResultSetupEnd();
				},true);

			});

		}, true,false);


	}

	// 操作起動モード別（特殊スタイル分の追記)
	private void SetResultFunc(BattleCamera battleCamera)
	{

		// A replay uses the room match trio whatever the battle type.
		if (GameMgr.GetIns().IsReplayBattle)
		{//リプレイバトルなのでリクストは無い
			_nextSceneSelector = new NullNextSceneSelector(this);
			resultReporter = new RoomMatchResultReporter();
			resultAnimationHandler = new RoomMatchResultAnimationHandler(battleCamera);
		}
		else
		{
			// Each battle type sets its next-scene selector, reporter and animation handler as a
			// trio.
			switch (GameMgr.GetIns().GetDataMgr().m_BattleType)
			{
				case DataMgr.BattleType.FreeBattle: // フリーバトル
					_nextSceneSelector = new NetworkMatchNextSceneSelector(this);
					resultReporter = new FreeMatchResultReporter();
					resultAnimationHandler = new FreeMatchResultAnimationHandler(battleCamera);
					break;

				case DataMgr.BattleType.RankBattle: // ランクバトル
					_nextSceneSelector = new NetworkMatchNextSceneSelector(this);
					resultReporter = new RankMatchResultReporter();
					resultAnimationHandler = new RankMatchResultAnimationHandler(battleCamera);
					break;

				case DataMgr.BattleType.Practice: // 練習バトル
					if (GameMgr.GetIns().IsPuzzleQuest)
					{
						_nextSceneSelector = new PracticePuzzleNextSceneSelector(this);
						resultReporter = new PracticePuzzleResultReporter();
						resultAnimationHandler = new PracticeResultAnimationHandler(battleCamera);
					}
					else
					{
						_nextSceneSelector = new PracticeNextSceneSelector(this);
						resultReporter = new PracticeResultReporter();
						resultAnimationHandler = new PracticeResultAnimationHandler(battleCamera);
					}
					break;

				case DataMgr.BattleType.ColosseumNormal:
				case DataMgr.BattleType.ColosseumTwoPick:
				case DataMgr.BattleType.ColosseumHof:
				case DataMgr.BattleType.ColosseumWindFall:
				case DataMgr.BattleType.ColosseumAvatar:
					_nextSceneSelector = new ArenaNextSceneSelector(this);
					resultReporter = new ColosseumResultReporter();
					resultAnimationHandler = new ColosseumResultAnimationHandler(battleCamera);
					break;

				case DataMgr.BattleType.CompetitionNormal:
				case DataMgr.BattleType.CompetitionTwoPick:
					_nextSceneSelector = new ArenaNextSceneSelector(this);
					resultReporter = new Wizard.CompetitionResultReporter();
					resultAnimationHandler = new Wizard.CompetitionResultAnimationHandler(battleCamera);
					break;

				case DataMgr.BattleType.TwoPick: // アリーナ
				case DataMgr.BattleType.Sealed: // アリーナ
					_nextSceneSelector = new ArenaNextSceneSelector(this);
					resultReporter = new ArenaResultReporter();
					resultAnimationHandler = new ArenaResultAnimationHandler(battleCamera);
					break;
				case DataMgr.BattleType.RoomBattle: // ルームバトル
				case DataMgr.BattleType.TwoPickBackdraft: //2ピックバックドラフト
				case DataMgr.BattleType.RoomTwoPick:
					_nextSceneSelector = new NullNextSceneSelector(this);
					resultReporter = new RoomMatchResultReporter();
					resultAnimationHandler = new RoomMatchResultAnimationHandler(battleCamera);
					break;

				case DataMgr.BattleType.Story: // ストーリー
					_nextSceneSelector = new StoryNextSceneSelector(this);
					resultReporter = new StoryResultReporter();
					resultAnimationHandler = new StoryResultAnimationHandler(battleCamera);
					// A won class tutorial shows no buttons (StoryResultAnimationAgent): its finished result goes on as the home button would.
					if (IsWin && Wizard.Data.SelectedStoryInfo.IsClassTutorial)
						OnResultFinish += () => UIEventListener.Get(HomeBtnObj.gameObject).onClick(HomeBtnObj.gameObject);
					break;

				case DataMgr.BattleType.Quest:
				case DataMgr.BattleType.BossRushQuest:
				case DataMgr.BattleType.SecretBossQuest:
					_nextSceneSelector = new QuestNextSceneSelector(this);
					resultReporter = new QuestResultReporter();
					resultAnimationHandler = new QuestSpecialResultAnimationHandler(battleCamera, QuestBattleResultObject);
					break;

				// These types assign no selector, reporter or handler in this method.
				case DataMgr.BattleType.Gathering:
				case DataMgr.BattleType.PvE:
				case DataMgr.BattleType.TwoArena:
				case DataMgr.BattleType.Avatar:
				case DataMgr.BattleType.Matchup:
					break;
			}
		}



		// A lost puzzle battle always gets the null selector, overriding the one the switch chose.
		if (BattleManagerBase.GetIns().IsPuzzleMgr && IsWin == false)
		{
			_nextSceneSelector = new NullNextSceneSelector(this);
		}
	}

	private void ResultSetupEnd()
	{
		// Needs the selector chosen by StartUI or SetResultFunc.
		_nextSceneSelector.Setup(IsWin, gameObject);

		// begin 初期位置の設定
		ClassCharObj.transform.localPosition = DefaultPosDict["ClassCharObj"] + Vector3.right * 1200;
		ResultTitle.transform.localPosition = DefaultPosDict["ResultTitle"] + Vector3.up * 500;
		ClassInfo.transform.localPosition = DefaultPosDict["ClassInfo"] + Vector3.left * 2000;
		ButtonGrid.transform.localPosition = DefaultPosDict["ButtonGrid"] + Vector3.down * 200;

		for (var i = 0; i < _missionLogList.Count; i++)
		{
			_missionLogList[i].gameObject.SetActive(false);
		}

		ClassCharObj.gameObject.SetActive(true);
		ResultTitle.gameObject.SetActive(true);
		ClassInfo.gameObject.SetActive(true);
		ButtonGrid.gameObject.SetActive(true);

		// The arcana sprites start at 1% scale and zero alpha.
		ArcaneIn.transform.localScale = Vector3.one * 0.01f;
		ArcaneOut.transform.localScale = Vector3.one * 0.01f;

		ArcaneIn.alpha = 0f;
		ArcaneOut.alpha = 0f;

		ClassExpAddLabel.alpha = 0f;

		ResultInfo.labels[0].alpha = 0f;
		ResultInfo.sprites[0].alpha = 0f;
		// end 初期位置の設定

		ButtonGrid.repositionNow = true;

		ClassExpNextTitle.text = Wizard.Data.SystemText.Get("Battle_0205");

		// Uses the high rank format when the data manager says to show it, and maps PreRotation to
		// Rotation. The result is passed to the sub-results below.
		var format = Data.CurrentFormat;
		if (GameMgr.GetIns().GetDataMgr().IsDipslayHighRankFormat())
		{
			format = Wizard.PlayerStaticData.HighRankFormat();
		}
		if (format == Format.PreRotation)
		{
			format = Format.Rotation;
		}

		// A watched battle destroys the reporter without reporting and runs the animation at once,
		// with no server data or experience setup.
		if (GameMgr.GetIns().IsWatchBattle)
		{
			resultReporter.Destroy();
			StartCoroutine(resultAnimationHandler.m_resultAnimationAgent.RunUI(this, _nextSceneSelector, IsWin));
		}
		else
		{
			StartCoroutine(GetServerData());
		}

		// 終了後、次シーンを待機中のものをセット
		if (RankMatchBattleResultObject != null)
		{
			RankMatchBattleResultObject.ResultSetupEnd(format);
		}

		if (QuestBattleResultObject != null)
		{
			QuestBattleResultObject.ResultSetupEnd(format);
		}
	}

    public void SetBattlePassGauge(System.Action completeAction)
    {
        // With no panel prefab, the preference off or no reporter data, the callback runs at once.
        // Every path either invokes completeAction or hands it to the panel.
        if (_battlePassResultPanel == null || !PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.BATTLE_PASS_SHOW_RESULT)
            || !resultReporter.IsDataExist)
        {
            completeAction.Invoke();
            return;
        }

        var jsonData = resultReporter.GetFinishResponseData();
        // Needs a "data" object in the response; the gauge info under it is optional.
        if (jsonData != null
            && jsonData["data"]
            .Keys
            .Contains("battle_pass_gauge_info"))
        {
            var battlePassGaugeInfo = new BattlePassGaugeInfo(jsonData["data"]["battle_pass_gauge_info"]);

            // When the points were already at maximum before the battle and still are, there is
            // nothing to animate.
            if (battlePassGaugeInfo.IsMaxPoint && battlePassGaugeInfo.IsBeforeMaxPoint)
            {
                completeAction.Invoke();
                return;
            }

            GreySpriteBGVisible = true;

            // The panel is placed under the anchor-free root, and its point-up animation receives
            // completeAction.
            var battlePassResultPanel = Instantiate(_battlePassResultPanel, _acncorNoneRoot)
                .GetComponent<BattlePassResultPanel>();

            battlePassResultPanel.Initialize(battlePassGaugeInfo);
            battlePassResultPanel.SetPointupAnimation(completeAction);
        }
        else
        {
            completeAction.Invoke();
        }
    }

	/// <summary>ミッションリスト作成</summary>
	public void CreateMissionList()
	{
		var SysText = Data.SystemText;
		// ダイアログ作成
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(SysText.Get("Mission_0003"));	
		dialog.SetButtonLayout (DialogBase.ButtonLayout.CloseBtn);
		NGUITools.DestroyChildren (dialog.ScrollView.transform);

		// Insets the scroll panel 24 units from each side.
		dialog.ScrollView.panel.leftAnchor.absolute = MISSION_MARGIN;
		dialog.ScrollView.panel.rightAnchor.absolute = -MISSION_MARGIN;

		var tableObject = new GameObject("table");
		
		dialog.ScrollView.contentPivot = UIWidget.Pivot.Top;
		dialog.AttachToScrollView(tableObject.transform);	
		
		var table = tableObject.AddComponent<UITable>();
		table.columns = 1;
		table.keepWithinPanel = true;
		table.cellAlignment = UIWidget.Pivot.Center;
		table.pivot = UIWidget.Pivot.Center;
		
		// One ResourceHandler on this object is shared by every mission row.
		ResourceHandler resourceHandler = NGUITools.AddMissingComponent<ResourceHandler> (this.gameObject);
		
		// Each mission gets a template clone at width 800, and the fourth argument is true for
		// every row except the last.
		var count = Data.MissionInfo.data.user_mission_list.Count;
		for (int i = 0; i < Data.MissionInfo.data.user_mission_list.Count; ++i)
		{
			var missionData = Data.MissionInfo.data.user_mission_list[i];
			
			var missionObject = Instantiate(m_MissionBase) as GameObject;
			missionObject.transform.parent = table.transform;
			missionObject.transform.localPosition = Vector3.zero;
			missionObject.transform.localScale = Vector3.one;
			missionObject.SetActive(true);
			
			missionObject.GetComponent<UISprite>().width = MISSION_SPRITE_WIDTH;
            var achievementWindow = missionObject.GetComponent<AchievementWindowBase>();
            
            achievementWindow.SetMission(missionData, resourceHandler, false, i != count-1, false);
		}

		// Keeping the dialog here makes Update run the keyboard handling for it.
		_missionDialog = dialog;

		// Resets the scroll position 0.1 s later, after the new rows have had frames to lay out.
		StartCoroutine (ResetMissionScrollPos (dialog.ScrollView));
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
	}

	private IEnumerator ResetMissionScrollPos(UIScrollView scroll)
	{
		yield return new WaitForSeconds(0.1f);
		
		scroll.ResetPosition();
	}

	/// <summary>サーバ情報を取得（バトル終了時に呼ばれ、そのあと初めて次遷移が働く）</summary>
	private IEnumerator GetServerData()
	{
		LocalLog.AccumulateLastTraceLog("GetServerData ");
		// バトル終了時ログを送っていた。
		LocalLog.SendClientInfoTraceLog( ()=>{
			resultReporter.Report(IsWin);
		});

		while (resultReporter.IsEnd == false)
		{
			yield return null;
		}

		LocalLog.AccumulateLastTraceLog("GetServerData ReporterEnd");
		// When no data came back, it shows a go-to-title error and the coroutine ends, so the
		// result animation never starts.
		if (resultReporter.IsDataExist == false)
		{
			// 通信エラー
			Cute.Toolbox.NetworkManager.NetworkUI.OpenGoToTitleErrorPopUp(
					Wizard.Data.SystemText.Get("ErrorHeader_3502"),
					Wizard.Data.SystemText.Get("Error_3502"), "");

			yield break;
		}

		var dataMgr = GameMgr.GetIns().GetDataMgr();

		// 各リザルトシーンから呼ばれるコールバックから値を設定する
		if (RankMatchBattleResultObject != null)
		{
			RankMatchBattleResultObject.GetServerData();
		}

		if (QuestBattleResultObject != null)
		{
			QuestBattleResultObject.GetServerData(this.resultReporter);
		}

		if (dataMgr.IsColosseumBattleType())
		{
			SetBackGroundNeedBattlePoint(false);
		}
		// Once the result is known, the single recovery data is cached and the recovery file
		// deleted.
		GameMgr.GetIns().GetDataMgr().CacheSingleRecovryData();
		RecoveryRecordManagerBase.DeleteRecoveryFile();

		// The gain is read before Destroy is called on the reporter.
		AddClassExp = resultReporter.ClassExp;
		resultReporter.Destroy();

		// Tutorial results keep _selectedClassId at 0 and leave _beforeClassExp unchanged.
		if (!_isResultTutorial)
		{
			if (_isUsingSpecialDeck)
			{

				// A special deck with no class id (0) falls back to the player's current class.
				_selectedClassId = (_usingSpecialDeckClassId != 0) ? _usingSpecialDeckClassId : dataMgr.GetPlayerClassId();
			}
			else
			{
				_selectedClassId = dataMgr.GetPlayerClassId();
			}
			_beforeClassExp = dataMgr.GetClassPrm(_selectedClassId).GetClassCharaExp();
		}

		// Rebuilds the per-level requirement table from the load data; its length becomes the
		// level cap.
		_classExpList.Clear();
		for (var i = 0; i < Data.Load.data._classCharaExpList.Count; ++i)
		{
			_classExpList.Add(Data.Load.data._classCharaExpList[i].necessary_exp);
		}

		_classLvMax = _classExpList.Count;
		// Shows the pre-battle state (animatedExp = 0) with no level-up check, then records that level as
		// the baseline for level-up detection.
		SetClassExp(0, false);
		// Sets the baseline so that only levels gained during the tween fire effects.
		_classLvPrev = _classLv;
		StartCoroutine(resultAnimationHandler.m_resultAnimationAgent.RunUI(this, _nextSceneSelector, IsWin));
	}

	//実績称号を開けるのは「通常通りのリザルト」処理の最中のみとする
	public void PrepareAchievementLog()
	{
		// Watched battles show no notifications.
		if (GameMgr.GetIns().IsWatchBattle)
		{
			return;
		}

		var paramList = new List<NotificatonAnimation.Param>();

		// Notifications are queued in order: maintenance time, gathering match message, missions,
		// then achievements.
		var jsonData = resultReporter.GetFinishResponseData();
		const string KEY = "gathering_notification";

		if (jsonData != null
			&& jsonData["data"].Keys.Contains(MAINTENANCE_TIME_KEY))
		{
			// The maintenance time string is parsed, converted to local time and inserted into the
			// System_0044 text.
			var maintenanceStartTime = System.DateTime.Parse(jsonData["data"][MAINTENANCE_TIME_KEY].ToString());
			var message = Data.SystemText.Get("System_0044", new [] { ConvertTime.ToLocal( maintenanceStartTime,ConvertTime.FORMAT.TIME_DATE_LONG) });
			paramList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.MaintenanceOnResult, message));
		}
		if (jsonData != null
				&& jsonData["data"].Keys.Contains(KEY))
		{
			// The gathering message defaults to empty and is queued only when non-empty.
			string m = JsonDataExtension.GetValueOrDefault ( jsonData["data"][KEY] , "matching_established_message" , string.Empty);
			if(!string.IsNullOrEmpty(m))
			{
				paramList.Add( new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.GatheringMatching, m));
			}
		}

		//ミッション
		for (var i = 0; i < resultReporter.UserMission.Count; i++)
		{
			paramList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.Result, resultReporter.UserMission[i].achieved_message));
		}

		//アチーブメントは特殊処理でうごくので、バトル前にデータを取ってリザルト時に再生を行う
		for (var i = 0; i < resultReporter.UserAchievement.Count; i++)
		{
			paramList.Add(new NotificatonAnimation.Param(NotificatonAnimation.Param.Type.Result, resultReporter.UserAchievement[i].achieved_message));
		}

		// ShowAchieveLog plays the whole list through one notification instance.
		StartCoroutine(ShowAchieveLog(paramList));
	}

	public void RewardCheck()
	{
		IsRewardWait = false;
	}

	/// <summary>
	/// リザルト終了
	/// </summary>
	public void FinishResult()
	{
		// Invokes every handler added to OnResultFinish, including the class tutorial one from
		// SetResultFunc.
		this.OnResultFinish.Call();
	}

	public void SettingAddClassExpTextAnimation()
	{
		// iTween calls StartClassExp, UpdateClassExp and CompleteClassExp on this GameObject by
		// name, so renaming them stops the callbacks. The tween runs from 0 to AddClassExp over
		// 0.5 s after a 0.5 s delay.
		iTween.ValueTo(gameObject, iTween.Hash(
				"from", 0,
				"to", AddClassExp,
				"time", GAUGEUP_DURATION,
				"delay", GAUGEUP_DELAY,
				"onstart", "StartClassExp",
				"onupdate", "UpdateClassExp",
				"oncomplete", "CompleteClassExp",
				"easetype", iTween.EaseType.easeOutQuad
				));

		// Zero counts as a gain: 30 shows "+30", 0 shows "+0", and -5 shows "-5" in the cooler
		// colour.
		var missionPointPlusFlag = AddClassExp >= 0;

		ClassExpAddLabel.text = (missionPointPlusFlag ? PLUS_STRING : string.Empty) + AddClassExp.ToString();
		ClassExpAddLabel.color = missionPointPlusFlag ? PLUS_START_COLOR : MINUS_START_COLOR;

		// Fades the label in over 0.3 s while it rises 10 units into place.
		TweenAlpha.Begin(ClassExpAddLabel.gameObject, GAUGEUP_LABEL_DURATION, 1f);
		iTween.MoveFrom(ClassExpAddLabel.gameObject, iTween.Hash(
				"y", ClassExpAddLabel.transform.localPosition.y - GAUGEUP_LABEL_MOVE_DISTANCE,
				"time", GAUGEUP_LABEL_DURATION,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo
				));
	}

	private void StartClassExp()
	{
		// Runs when the tween starts, after its delay.
		ClassGaugeEfc.gameObject.SetActive(true);
		ClassGaugeEfc.Play();
	}

	private void UpdateClassExp(int animatedExp)
	{
		SetClassExp(animatedExp, true);
	}

	public void SetClassExp(int animatedExp, bool isLvUpCheck)
	{
		// animatedExp is the part of AddClassExp shown so far by the tween. The level and gauge are
		// recomputed from the pre-battle experience each frame, so the gauge follows the running
		// total.
		_classExp = _beforeClassExp + animatedExp;
		// Example with table [100, 200, 300] and a total of 150: GetClassLv gives 2,
		// GetClassExpNow gives 50, the next label shows 200 - 50 = 150 and the gauge sits at 0.25.
		// The table must have at least one entry.
		_classLv = GetClassLv(_classExp);
		_nowClassExp = GetClassExpNow(_classExp);
		_nextClassExp = Mathf.Max(0, _classExpList[_classLv - 1] - _nowClassExp);

		ClassLvLabel.text = _classLv.ToString();
		ClassExpNextLabel.text = _nextClassExp.ToString();
		if (AddClassExp >= 0)
		{
			// The label counts down what is still left to add. For a gain of +30 with animatedExp at 12 it
			// shows "+18", and "+0" at the end. A negative gain skips the plus sign because
			// ToString already adds the minus.
			ClassExpAddLabel.text = ((AddClassExp - animatedExp) >= 0 ? "+" : "") + (AddClassExp - animatedExp).ToString();
		}
		else
		{
			ClassExpAddLabel.text = (AddClassExp - animatedExp).ToString();
		}

		// A negative requirement shows a full gauge, and the ratio is capped at 1.
		ClassGaugeBar.Value = _classExpList[_classLv - 1] >= 0 ? Mathf.Min(_nowClassExp / (float)_classExpList[_classLv - 1], 1) : 1;
		// Effects fire once each time the level rises above _classLvPrev. A jump of several levels
		// in one frame fires them once.
		if (isLvUpCheck && _classLv > _classLvPrev)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_LEVELUP, false);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_LVUP_1, ClassLvImg.transform.position);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_GAUGE_1, ClassGaugeBar.GetTransformGaugeStartEdge().position);
			_classLvPrev = _classLv;
		}
	}

	private void CompleteClassExp()
	{
		// Stops the gauge particles and fades the gain label out over 0.5 s after a 0.5 s delay,
		// then stores the final level and experience.
		ClassGaugeEfc.Stop();
		TweenAlpha.Begin(ClassExpAddLabel.gameObject, GAUGEUP_LABEL_DISAPPEAR_DURATION, 0f).delay = GAUGEUP_LABEL_DISAPPEAR_DELAY;
		SetClassLvAndExp();
	}

	public void SetClassLvAndExp()
	{
		var dataMgr = GameMgr.GetIns().GetDataMgr();
		var battleType = dataMgr.m_BattleType;

		// Takes the final level and experience from that mode's finish response; RoomBattle reads
		// the free match response. TwoPick and unlisted types keep the values SetClassExp last
		// computed.
		switch (battleType)
		{
			case DataMgr.BattleType.FreeBattle:
				_classLv = Data.FreeMatchFinish.data.class_chara_level;
				_classExp = Data.FreeMatchFinish.data.class_chara_experience;
				break;

			case DataMgr.BattleType.RankBattle:
				_classLv = Data.RankMatchFinish.data.class_chara_level;
				_classExp = Data.RankMatchFinish.data.class_chara_experience;
				break;

			case DataMgr.BattleType.Story:
				_classLv = Data.StoryFinish.data.class_chara_level;
				_classExp = Data.StoryFinish.data.class_chara_experience;
				break;

			case DataMgr.BattleType.Practice:
				_classLv = Data.PracticeFinish.data.class_chara_level;
				_classExp = Data.PracticeFinish.data.class_chara_experience;
				break;
			case DataMgr.BattleType.RoomBattle:
				_classLv = Data.FreeMatchFinish.data.class_chara_level;
				_classExp = Data.FreeMatchFinish.data.class_chara_experience;
				break;

			case DataMgr.BattleType.TwoPick:
				break;
			case DataMgr.BattleType.Quest:
			case DataMgr.BattleType.BossRushQuest:
			case DataMgr.BattleType.SecretBossQuest:
				_classLv = Data.QuestFinish.data.class_chara_level;
				_classExp = Data.QuestFinish.data.class_chara_experience;
				break;
		}

		// Writes the values into the class chosen in GetServerData.
		var selectedClassPrm = dataMgr.GetClassPrm(_selectedClassId);
		selectedClassPrm.SetClassCharaLv(_classLv);
		selectedClassPrm.SetClassCharaExp(_classExp);
	}

	/// <summary>
	/// Returns 1 plus the number of levels whose cumulative requirement is at most totalExp, capped
	/// at _classLvMax. With [100, 200, 300]: 99 gives 1, 100 gives 2, 300 gives 3.
	/// </summary>
	private int GetClassLv(int totalExp)
	{
		int rt = 1;
		int sum = 0;

		for (int i = 0; i < _classExpList.Count; ++i)
		{
			sum += _classExpList[i];
			if (totalExp < sum)
			{
				break;
			}
			++rt;
		}
		return Mathf.Min(rt, _classLvMax);
	}

	/// <summary>
	/// Subtracts each level's requirement while the remainder covers it, leaving the experience
	/// inside the reached level. With [100, 200, 300], 150 leaves 50.
	/// </summary>
	private int GetClassExpNow(int totalExp)
	{

		int sum = totalExp;

		for (int i = 0; i < _classExpList.Count; ++i)
		{

			if (sum < _classExpList[i])
			{
				break;
			}
			sum -= _classExpList[i];
		}

		return sum;
	}

	private IEnumerator ShowAchieveLog(List<NotificatonAnimation.Param> paramList)
	{
		// Removes any earlier notification so a second call does not stack instances.
		if (_notificationAnimation != null)
		{
			Destroy(_notificationAnimation.gameObject);
			_notificationAnimation = null;
		}

		_notificationAnimation = NGUITools
			.AddChild(_notificationAnimationParent, _notificationAnimationPrefab.gameObject).GetComponent<NotificatonAnimation>();

		// The coroutine ends when Exec has gone through every queued notification.
		yield return StartCoroutine(_notificationAnimation.Exec(paramList));
	}

	public void SetSpecialResultTypeText(string text)
	{
		_resultTypeMsg = text;
		ResultMsgWindowFlag = true;
	}

	/// <summary>
	/// Marks the result as a draw and turns on the report button flag.
	/// </summary>
	public void SetBattleFinishConsistency()
	{
		IsDraw = true;
		ResultMsgReportBtnFlag = true;
	}

	/// <summary>
	/// 対戦切断中のみ表示の演出
	/// </summary>
	/// <returns></returns>
	public IEnumerator ShowSpecialResultInfo()
	{
		//テキスト入れ替え
		ResultInfo.labels[0].text = _resultTypeMsg;

		//ぽぽーんアニメを始めるための最初の状態
		ResultInfo.labels[0].alpha = 0f;
		// Sequence: the sprite fades in and widens from 1% to full width at 10% height in 0.2 s,
		// then grows to full height. After 0.5 s the label fades in and slides from x 200 to 0. It
		// holds 2 s, then both fade out, the sprite flattens and the label slides to x -200. The
		// coroutine does not wait for this exit.
		ResultInfo.sprites[0].alpha = 0f;
		ResultInfo.labels[0].transform.localPosition = Vector3.right * 200f;
		ResultInfo.sprites[0].transform.localScale = new Vector3(0.01f, 0.1f, 1f);

		TweenAlpha.Begin(ResultInfo.sprites[0].gameObject, 0.2f, 1f);

		iTween.ScaleTo(ResultInfo.sprites[0].gameObject, iTween.Hash(
				"scale", new Vector3(1, 0.1f, 1),
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInQuad
				));

		iTween.ScaleTo(ResultInfo.sprites[0].gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.5f,
				"delay", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutBack
				));

		yield return new WaitForSeconds(0.5f);

		//アニメ開始
		TweenAlpha.Begin(ResultInfo.labels[0].gameObject, 0.2f, 1f);

		iTween.MoveTo(ResultInfo.labels[0].gameObject, iTween.Hash(
				"position", Vector3.zero,
				"time", GAUGEUP_LABEL_DURATION,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo
				));

		yield return new WaitForSeconds(2f);

		//決着アニメ
		TweenAlpha.Begin(ResultInfo.sprites[0].gameObject, 0.1f, 0f).delay = 0.2f;
		TweenAlpha.Begin(ResultInfo.labels[0].gameObject, 0.1f, 0f).delay = 0.2f;

		iTween.ScaleTo(ResultInfo.sprites[0].gameObject, iTween.Hash(
				"scale", new Vector3(1, 0.1f, 1),
				"time", GAUGEUP_LABEL_DURATION,
				"islocal", true,
				"easetype", iTween.EaseType.easeInExpo
				));

		//テキストスライド
		iTween.MoveTo(ResultInfo.labels[0].gameObject, iTween.Hash(
				"position", Vector3.left * 200f,
				"time", GAUGEUP_LABEL_DURATION,
				"islocal", true,
				"easetype", iTween.EaseType.easeInExpo
				));
	}

	/// <summary>
	/// Turning ClassInfo off and on runs OnDisable and OnEnable on the components under it.
	/// </summary>
	public void Recovery()
	{
		ClassInfo.SetActive(false);
		ClassInfo.SetActive(true);
	}

	/// <summary>
	/// ランクバトルのマッチング演出
	/// </summary>
	/// <returns>The match.</returns>
	public IEnumerator RunMatch()
	{
		// The match title starts 10 times its size and shrinks to 0.8 in 0.2 s while fading in. It
		// is then reset to 1 and grows slowly toward 1.1. After 2.5 s it fades out and grows back
		// to 10 over 0.3 s. The coroutine lasts about 3 s in all.
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RANK_UP_MACH_BEGIN);
		TweenAlpha.Begin(TitleMatch.gameObject, 0.2f, 1f);
		TitleMatch.transform.localScale = Vector3.one * 10;
		iTween.ScaleTo(TitleMatch.gameObject, iTween.Hash(
				"scale", Vector3.one * 0.8f,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeInQuad
				));

		yield return new WaitForSeconds(0.2f);

		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_MATCH_1, Vector3.back);

		TitleMatch.transform.localScale = Vector3.one;
		iTween.ScaleTo(TitleMatch.gameObject, iTween.Hash(
				"scale", Vector3.one * 1.1f,
				"time", 3f,
				"easetype", iTween.EaseType.linear
				));

		yield return new WaitForSeconds(2.5f);
		TweenAlpha.Begin(TitleMatch.gameObject, GAUGEUP_LABEL_DURATION, 0f);
		iTween.ScaleTo(TitleMatch.gameObject, iTween.Hash(
				"scale", Vector3.one * 10,
				"time", GAUGEUP_LABEL_DURATION,
				"easetype", iTween.EaseType.easeInExpo
				));

		yield return new WaitForSeconds(GAUGEUP_LABEL_DURATION);
	}


	// ============================================
	// ここからミッションポップアップ
	// ============================================

	[SerializeField]
	private GameObject _missionSelect;
	[SerializeField]
	private GameObject _retrySelect;
	[SerializeField]
	private GameObject _homeSelect;

	private const int MISSION_SELECT = 0;
	private const int RETRY_SELECT = 1;
	private const int HOME_SELECT = 2;

	/// <summary>メニュー上で押されているキー</summary>
	private BattleResultUIController.MenuDialogSelect _menuDialogSelect = BattleResultUIController.MenuDialogSelect.None;

	/// <summary>ミッションポップアップ</summary>
	public DialogBase _missionDialog;

	/// <summary>
	/// None is -1, so the arrow step in MenuDialogUpdate moves it to 0 (Button1) the first time.
	/// </summary>
	private enum MenuDialogSelect
	{
		None	= -1,
			Button1,
			ButtonClose,
	}


	// Update is called once per frame
	void Update()
	{
		// Keyboard handling runs while a mission dialog reference is held.
		if (_missionDialog != null)
		{
			MenuDialogUpdate(_missionDialog);
		}
	}

	private void MenuDialogUpdate(DialogBase dialog)
	{
		var input = GameMgr.GetIns().GetInputMgr();

		// Cancel closes the dialog and clears the highlight.
		if (input.IsKeyboardCancel())
		{
			_missionDialog.CloseWithoutSelect();
			_menuDialogSelect = BattleResultUIController.MenuDialogSelect.None;
		}

		bool select = false;
		if (input.IsKeyboardLeftArrow() || input.IsKeyboardRightArrow())
		{
			// Both arrows toggle the highlight: (-1 + 1) % 2 = 0 gives Button1, (0 + 1) % 2 = 1
			// gives ButtonClose, and (1 + 1) % 2 = 0 gives Button1 again.
			_menuDialogSelect = (BattleResultUIController.MenuDialogSelect)(((int)_menuDialogSelect + 1) % 2);
			select = true;
		}
		if (select == true)
		{
			dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.Button1, (_menuDialogSelect == BattleResultUIController.MenuDialogSelect.Button1));
			dialog.KeyboardSelectButton(DialogBase.KeyboardDialogSelect.CloseButton, (_menuDialogSelect == BattleResultUIController.MenuDialogSelect.ButtonClose));
		}

		// Enter with either button highlighted closes the dialog in the same way as cancel. Enter
		// with nothing highlighted does nothing.
		if (input.IsKeyboardEnter() && _menuDialogSelect != BattleResultUIController.MenuDialogSelect.None)
		{
			_missionDialog.CloseWithoutSelect();
			_menuDialogSelect = BattleResultUIController.MenuDialogSelect.None;
		}
	}

	public void SetBackGroundNeedBattlePoint(bool needBattlePoint)
	{
		// Exactly one background is active: with rank when needBattlePoint is true, the other one
		// otherwise.
		_backGroundWithRank.gameObject.SetActive(needBattlePoint);
		_backGroundNotNeedRank.gameObject.SetActive(!needBattlePoint);
	}
}

/*
 * Holds one process-wide instance that owns the shared managers, the per-screen task objects, the
 * player and opponent info, and the flags that describe the current battle mode. CreateIns must
 * run before GetIns returns anything but null. CreateMgrIns must run next, because building the UI
 * containers reaches back through GetIns to the prefab manager. CreateBattleMgr reads the battle
 * flags to pick a battle manager and its recovery and replay recorders, and
 * DestroyBattleManagements clears the manager and most flags for the next battle. The tutorial
 * helpers skip the flags and install a manager directly through SetBattleMgr.
 */
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Recovery;
using Wizard.BattleMgr;
using Wizard.Battle.Replay;
using Wizard.Battle.Tutorial;

public partial class GameMgr
{
    /// <summary>
    /// Set by CreateIns and cleared by Destroy; GetIns returns null outside that window.
    /// </summary>
    private static GameMgr _instance;

    private SoundMgr _soundMgr;
    private DataMgr _dataMgr;
    private GameObjMgr _gameObjMgr;
    private PrefabMgr _prefabMgr;
    private InputMgr _inputMgr;
    private EffectMgr _effectMgr;

	// Wizard.Task
	private Wizard.MyPageTask _myPageTask;
	private Wizard.MailTopTask _mailTopTask;
	private Wizard.DeckUpdateTask _deckUpdateTask;
	private Wizard.CardDestructTask _cardDestructTask;
	private Wizard.CardCreateTask _cardCreateTask;
	private Wizard.DeckInfoTask _deckInfoTask;
	private Wizard.MissionInfoTask _missionInfoTask;

    // プレイヤ番号
    private int _viewerId;
	/// <summary>
	/// Root object given to CreateMgrIns; GameObjMgr parents both UI containers under its
	/// transform.
	/// </summary>
	public GameObject m_GameManagerObj;

	// ネットワーク対戦か否か.
	private bool _isNetworkBattle;
	public bool IsNetworkBattle
	{
		set { _isNetworkBattle = value; }
		get { return _isNetworkBattle; }
	}

	// AIとのネットワーク対戦か否か.
	private bool _isAINetwork { set; get; }
    public bool IsAINetwork
	{
		set { _isAINetwork = value; }
		get { return _isAINetwork; }
	}

	// バトル観戦か否か.
	public bool IsWatchBattle = false;
	// バトル観戦リプレイか否か
	public bool IsReplayBattle = false;
	// バトル観戦リプレイ(ロギングベース)か否か(Replay2への移行期間中に使用)
	public bool IsNewReplayBattle = false;
    // バトル観戦（管理者モード）か否か.
	public bool IsAdmin = false;
    // バトル中の管理者モード管理者権限か否か.
	public bool HasAuthAdmin = false;
    // 管理者モード手札非表示中か否か
    public bool IsWatchHandInvisible = false;

	// 管理者モードであるかどうか
	public bool IsAdminWatch {
		// A watch without admin rights gives false, and so do admin flags outside watch mode.
		get{ return IsWatchBattle && (IsAdmin || HasAuthAdmin); }
	}

    /// <summary>
    /// Read by CreateBattleMgr only when IsNetworkBattle is false, so a network battle wins over a
    /// puzzle quest.
    /// </summary>
    public bool IsPuzzleQuest { get; set; }

	// 対戦相手情報.
	private NetworkUserInfoData _networkUserInfoData = null;

	public System.DateTime AnnounceTime = System.DateTime.MinValue;

	/// <summary> ランキングウィナー報酬 </summary>
	public Wizard.RankWinnerReward _rankWinnerReward = null;

    // バトルマネージャ
    private BattleManagerBase _battleMgr = null;
    // バトルコントローラー
    private BattleControl _battleCtrl = null;
    // シェーダー
    private ShaderLevelMgr _shaderLevelMgr = null;

	/// <summary>
	/// CreateMgrIns overwrites this with the real screen ratio.
	/// </summary>
	public float ScreenAspect = 1.777f; // Screen display aspect ratio, especially calc by NGUIMath::CalculateAdjustedSize() (16/9) 1.777
	
    /// <summary>
    /// Private, so instances come only from CreateIns.
    /// </summary>
    private GameMgr()
    {
    }

    ~GameMgr()
    {

    }

    /// <summary>
    /// Replaces any earlier instance and hands the same object to Wizard.ToolboxGame.GameManager.
    /// </summary>
    public static void CreateIns()
    {
		_instance = new GameMgr();
		Wizard.ToolboxGame.GameManager = _instance;
    }

    /// <summary>
    /// Clears only the static field; it does not touch Wizard.ToolboxGame.GameManager.
    /// </summary>
    public static void Destroy()
    {
        _instance = null;
    }

    /// <summary>
    /// The order matters: the prefab manager must exist before CreateUIContainer, and the effect
    /// manager must exist before InitTouchEffect.
    /// </summary>
    public void CreateMgrIns( GameObject gameobj )
    {
        m_GameManagerObj = gameobj;

        _gameObjMgr = new GameObjMgr( gameobj );
        _prefabMgr = new PrefabMgr();
        _dataMgr = new DataMgr();
        _soundMgr = new SoundMgr();
        _inputMgr = new InputMgr();
        _effectMgr = new EffectMgr();
		// Wizard.Task
		_myPageTask = new Wizard.MyPageTask();
		_mailTopTask = new Wizard.MailTopTask();
		_deckUpdateTask = new Wizard.DeckUpdateTask();
		_cardDestructTask = new Wizard.CardDestructTask();
		_cardCreateTask = new Wizard.CardCreateTask();
		_deckInfoTask = new Wizard.DeckInfoTask(false);
		_missionInfoTask = new Wizard.MissionInfoTask();

		_networkUserInfoData = new NetworkUserInfoData();

        // Needs m_GameManagerObj already set and _prefabMgr already built, because the containers
        // are loaded through GetIns().GetPrefabMgr() and parented under m_GameManagerObj.
        _gameObjMgr.CreateUIContainer();

        InitTouchEffect();

		// Both sides are cast to float so that, for example, 1920/1080 gives about 1.777 instead
		// of the integer result 1.
		ChangeAspectRatio(((float)Screen.width) / ((float)Screen.height));
	}

	public void ChangeAspectRatio(float newAspectRatio)
	{
		ScreenAspect = newAspectRatio;
	}

	public void BuildDeckData()
	{
		 // _dataMgr exists only after CreateMgrIns.
		 _dataMgr.Load();
	}

	/// <summary>
	/// This clears the manager so the next CreateBattleMgr builds a new one, and it resets the AI,
	/// network and replay flags that would otherwise carry over (each battle's start sets its own).
	/// </summary>
	public void DestroyBattleManagements()
	{
		// IsPuzzleQuest and the admin flags are left as they are; CreateBattleMgr resets the admin
		// flags on its own.
		_battleMgr = null;
		IsAINetwork = false;
		IsNetworkBattle = false;
		IsReplayBattle = false;
		IsNewReplayBattle = false;
		// A watched battle's end ends its watch: the room's watcher sends again (its next InitWatch and polls).
		IsWatchBattle = false;
		// Recovery data is cleared in both places that hold it, in DataMgr and in Data.
		_dataMgr.SetRecoveryData( null );
		Data.BattleRecoveryInfo = null;
	}

	// タッチエフェクト
	public void InitTouchEffect()
	{
        _effectMgr.InitTouchEffect();
    }

	public void Init()
	{
		// Unlike InitTouchEffect, this is not called from CreateMgrIns, so common effects load
		// only when Init is called.
		_effectMgr.InitCommonEffect("Json/EffectData", false, false, false, null);
    }

    public void Update()
    {
        // Input is updated before effects on each call.
        _inputMgr.Update();
        _effectMgr.Update();
    }

	// バトル管理生成処理.
	public void CreateBattleMgr()
	{
        // Admin state is kept only for a live watch: a battle that is not watched, or a replay
        // even when IsWatchBattle is set, clears all three flags. This step runs before the check
        // for an existing manager, so the flags are reset even when no new manager is built.
        if ( !IsWatchBattle || IsReplayBattle ) 
		{
			IsAdmin = false;
			IsWatchHandInvisible = false;
			HasAuthAdmin = false;
		}
		
		// 存在する場合は何もしない.
		if( _battleMgr != null )
			return;

		// ネット対戦（当方とCPUとのバトルは含まず）は、通信することがあるものを用いる。
		if( IsNetworkBattle )
		{
			// An AI opponent goes through the network flow but records recovery with the AI
			// recorder and never records a replay.
			if( IsAINetwork == true )
			{
				// AI戦の場合、データをリクエストしない.
				_battleMgr = new AINetworkBattleManager
                (
                    new NetworkBattleMgrContentsCreator
				    (
						new AINetworkBattleRecoveryRecordManager(),
						new NullReplayRecordManager()
					)
				);
			}
			else
			{
				// Replay is checked before watch, so when IsReplayBattle and IsWatchBattle are
				// both set, a replay manager is built. IsNewReplayBattle chooses
				// NewReplayBattleMgr, which takes its own contents creator instead of null
				// recorders.
				if( IsReplayBattle )
				{
					_battleMgr = IsNewReplayBattle
						? new NewReplayBattleMgr( new NewReplayBattleMgrContentsCreator() )
						: new NetworkReplayBattleMgr
						(
							new NetworkBattleMgrContentsCreator
							(
								new NullRecoveryRecordManager(), 
								new NullReplayRecordManager()
							)
						);
				}
				else if( IsWatchBattle == true )
				{
					// A watched battle records neither recovery nor replay.
					_battleMgr = new NetworkWatchBattleMgr
					(
                        new NetworkBattleMgrContentsCreator
					    (
							new NullRecoveryRecordManager(), 
							new NullReplayRecordManager()
						)
					);
				}
				else
				{
					// リプレイ機能「全て」のメンテナンスが入っている場合、観戦・リプレイ切断はNotRegisteredの状態となるため、保存処理を行わないモードへ切り替えます
					if( Data.MaintenanceCodeList.Contains( NetworkDefine.MAINTENANCE_TYPE.REPLAY_ALL ) ||
                        Data.MaintenanceCodeList.Contains( NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_ALL ) ||
                        Data.MaintenanceCodeList.Contains( NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_RECORD ) ||
                       (Data.MaintenanceCodeList.Contains( NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_EXCLUDE_ROTATION ) && Data.CurrentFormat != RegulationType.ROTATION) )
					{
						// This differs from the else branch only in the replay recorder, so under
						// these maintenance codes a live match still records recovery but not a
						// replay. The rotation-excluding code turns recording off only when the
						// current format is not ROTATION.
						_battleMgr = new NetworkStandardBattleMgr
						(
							new NetworkBattleMgrContentsCreator
							(
								new NetworkBattleRecoveryRecordManager(),
								new NullReplayRecordManager()
							)
						);
					}
					else
					{
						_battleMgr = new NetworkStandardBattleMgr
						(
							new NetworkBattleMgrContentsCreator
							(
								new NetworkBattleRecoveryRecordManager(),
								new ReplayRecordManager()
							)
						);
					}
				}
			}
		}
		else if( IsPuzzleQuest )
		{
			// The puzzle manager is built without a contents creator.
			_battleMgr = new PuzzleBattleManager();
		}
		else
		{
			// An offline battle records recovery locally and records no replay.
			_battleMgr = new SingleBattleMgr
            (
                new Wizard.BattleMgr.StandardBattleMgrContentsCreator
				(
					new SingleBattleRecoveryRecordManager(), 
					new NullReplayRecordManager()
				)
			);
		}
	}

	/// <summary>
	/// デバッグ用バトルマネージャの作成
	/// </summary>
	public void CreateDebugBattleMgr()
	{
		// Replaces any existing manager, unlike CreateBattleMgr, which returns early when one
		// exists. Both recorders are passed as null.
		_battleMgr = new SingleBattleMgr( new StandardBattleMgrContentsCreator(null, null) );
	}

    public void SetBattleMgr( BattleManagerBase battleMgr )
    {
        // Replaces the manager without touching any battle flag.
        _battleMgr = battleMgr;
    }

    public void SetViewerID( int viewerid )
    {
        _viewerId = viewerid;
    }

    public int GetViewerID()
    {
        return _viewerId;
    }

    public Wizard.MailTopTask GetMailTopTask()
    {
        return _mailTopTask;
    }

	public Wizard.MyPageTask GetMyPageTask()
	{
		return _myPageTask;
	}

	public Wizard.DeckUpdateTask GetDeckUpdateTask(){
		return _deckUpdateTask;
	}
	
	// Taskの文字列は「◯◯Task」にしてください
	public Wizard.CardDestructTask GetCardDestructTask()
	{
		return _cardDestructTask;
	}

	public Wizard.CardCreateTask GetCardCreateTask()
	{
		return _cardCreateTask;
	}

	public Wizard.DeckInfoTask GetDeckInfoTask()
	{
		return _deckInfoTask;
	}

	public Wizard.MissionInfoTask GetMissionInfoTask()
	{
		return _missionInfoTask;
	}

	public static GameMgr GetIns()
    {
        return _instance;
    }

    public SoundMgr GetSoundMgr()
    {
        return _soundMgr;
    }

    public DataMgr GetDataMgr()
    {
        return _dataMgr;
    }

    public GameObjMgr GetGameObjMgr()
    {
        return _gameObjMgr;
    }

    public PrefabMgr GetPrefabMgr()
    {
        return _prefabMgr;
    }

    public InputMgr GetInputMgr()
    {
        return _inputMgr;
    }

    public EffectMgr GetEffectMgr()
    {
        return _effectMgr;
    }
	
	public BattleControl GetBattleCtrl()
	{
		return _battleCtrl;
	}
	
	public void SetBattleCtrl( BattleControl battleCtrl )
	{
		_battleCtrl = battleCtrl;
	}

	// シェーダー設定を取得
	public ShaderLevelMgr GetShaderLevelMgr()
	{
		// Searches by name on every call instead of reusing the cached field. An active object
		// named _ShaderLevelMgr must exist; otherwise Find returns null and the GetComponent call
		// throws.
		_shaderLevelMgr = GameObject.Find( "_ShaderLevelMgr" ).GetComponent<ShaderLevelMgr>();
		return _shaderLevelMgr;
	}

	public void SettingOpponentInfo( System.Collections.Generic.Dictionary<string,object> info, bool isWatchReplayRecovery = false )
	{
		// Every Setting* call writes into whatever object _networkUserInfoData holds at that
		// moment.
		_networkUserInfoData.SetOpponentInfo( info, isWatchReplayRecovery );
	}

	public void SettingBattleStartOpponentInfo( System.Collections.Generic.Dictionary<string,object> info )
	{
		_networkUserInfoData.SetOpponentNetworkInfo( info );
	}

	public void InitializeSelfInfo()
	{
		_networkUserInfoData.InitializeSelfInfo();
	}

	public void SettingSelfInfo( System.Collections.Generic.Dictionary<string,object> info, bool isWatchReplayRecovery = false )
	{
		_networkUserInfoData.SetSelfInfo( info, isWatchReplayRecovery );
	}

	public void SettingBattleStartSelfInfo( System.Collections.Generic.Dictionary<string,object> info )
	{
		_networkUserInfoData.SetNetworkSelfInfo( info );
	}

	public void SettingSelfDeck( System.Collections.Generic.List<object> info )
	{
		_networkUserInfoData.SetSelfDeck( info );
	}

	public void SetNetworkUserInfoData( NetworkUserInfoData infoData )
	{
		// Replaces the instance built in CreateMgrIns, so later Setting* calls and
		// GetNetworkUserInfoData use the passed object.
		_networkUserInfoData = infoData;
	}

	public NetworkUserInfoData GetNetworkUserInfoData()
	{
		return _networkUserInfoData;
	}

	// 未承認カードリストを使用するかを判断する
	public bool IsUseUnapprovedList( bool isPlayer )
	{
		bool isSpectatorOrReplay = IsWatchBattle;
		// In a replay the player's own side always gives false. Otherwise watching gives true, and
		// the opponent side in a non-AI network battle gives true. For example, a live match
		// against a person gives false for isPlayer=true and true for isPlayer=false, and an AI
		// network match gives false for both.
		return !(IsReplayBattle && isPlayer) && (isSpectatorOrReplay || (!isPlayer && ( IsNetworkBattle && !GameMgr.GetIns().IsAINetwork )));
	}
	
	public enum TutorialBattleType
	{
		Chapter1,
		Chapter2,
		Chapter3,
	}
	
	public	void SetTutorialBattleManager( TutorialBattleType type )
	{
		SetBattleMgr( CreateTutorialBattleManager( type ) );
	}

	/// <summary>
	/// Each chapter gets its own manager type and contents creator, all with null recorders. A
	/// value outside the enum, such as (TutorialBattleType)3, throws ArgumentOutOfRangeException.
	/// </summary>
	private static BattleManagerBase CreateTutorialBattleManager( TutorialBattleType type )
	{
		switch( type )
		{
		case TutorialBattleType.Chapter1:
			return new Tutorial1BattleMgr
			(
				new StandardTutorialBattleMgrContentsCreator
				(
					new NullRecoveryRecordManager(),
					new NullReplayRecordManager()
				)
			);
		case TutorialBattleType.Chapter2:
			return new Tutorial2BattleMgr
			(
				new MidBattleTutorialBattleMgrContentsCreator
				(
					new NullRecoveryRecordManager(),
					new NullReplayRecordManager()
				)
			);
		case TutorialBattleType.Chapter3: 
            return new Tutorial3BattleMgr
			(
				new WithMulliganTutorialBattleMgrContentsCreator
				(
					new NullRecoveryRecordManager(),
					new NullReplayRecordManager()
				)
			);
        default:
            throw new System.ArgumentOutOfRangeException( "type" );
		}
	}
	
	public	void SetClassTutorialBattleManager( CardBasePrm.ClanType classType )
	{
		SetBattleMgr( CreateClassTutorialBattleManager( classType ) );
	}
	
	private static BattleManagerBase CreateClassTutorialBattleManager( CardBasePrm.ClanType classType )
	{
        // All class tutorials share this one creator with null recorders.
        var creator = new MidBattleTutorialBattleMgrContentsCreator
		(
			new NullRecoveryRecordManager(),
			new NullReplayRecordManager()
		);
		switch( classType )
		{
		// ClanType.MIN maps to the elf manager. Any clan not listed, ROYAL through NEMESIS,
		// reaches the default and throws.
		case CardBasePrm.ClanType.MIN: 	return new StoryTutorialElfBattleMgr( creator );
		case CardBasePrm.ClanType.ROYAL: 	return new StoryTutorialRoyalBattleMgr( creator );
		case CardBasePrm.ClanType.WITCH: 	return new StoryTutorialWitchBattleMgr( creator );
		case CardBasePrm.ClanType.DRAGON: 	return new StoryTutorialDragonBattleMgr( creator );
		case CardBasePrm.ClanType.NECRO: 	return new StoryTutorialNecromancerBattleMgr( creator );
		case CardBasePrm.ClanType.VAMPIRE: return new StoryTutorialVampireBattleMgr( creator );
		case CardBasePrm.ClanType.BISHOP:	return new StoryTutorialBishopBattleMgr( creator );
		case CardBasePrm.ClanType.NEMESIS:return new StoryTutorialNemesisBattleMgr( creator );
		default: throw new System.ArgumentOutOfRangeException( "classType" );
		}
	}
}

/*
 * Drives a room match from joining a room to the start of the battle. The constructor copies an
 * InitializeParameter into this controller, registers it as RoomBase.ConnectController and picks a
 * watch or room Matching object. Three coroutines (first connect, recovery and reconnect) share
 * the ConnectRoomResultType field. Server callbacks, network-checker callbacks, node error codes
 * and a timeout coroutine move that field off IDLE, and each coroutine polls it every frame
 * between steps. Every attempt first opens the real-time agent through ConnectRealTimeNetworkAgent
 * and then waits on a room battle server step, and _ResultCheck turns a failure into an error
 * dialog. StartConnect builds OwnCtrl and OppoCtrl itself; the recovery and reconnect paths use
 * the controllers that already exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Cute;
using Coroutine = UnityEngine.Coroutine;
using Wizard.ErrorDialog;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// ルームの参加から試合開始までのコネクトシステム
	/// </summary>
	public partial class RoomConnectController
	{
		/// <summary>
		/// タイムアウト時間(秒)
		/// </summary>
		private const float TIMEOUT_SEC = 10.0f;

		/// <summary>
		/// ルームの種類.ノーマル.
		/// </summary>
		public const int SERVER_ROOM_TYPE_NORMAL = 1;

		/// <summary>
		/// ルームの種類. 2pick.
		/// </summary>
		public const int SERVER_ROOM_TYPE_TWOPICK = 2;

		/// <summary>
		/// ルームの種類. 2pickバックドラフト.
		/// </summary>
		public const int SERVER_ROOM_TYPE_TWOPICK_BACK_DRAFT = 3;

		/// <summary>
		/// ルームの種類. Bo3.
		/// </summary>
		public const int SERVER_ROOM_TYPE_BO3 = 4;

		/// <summary>
		/// ルームの種類. Bo5.
		/// </summary>
		public const int SERVER_ROOM_TYPE_BO5 = 5;

		/// <summary>
		/// ルームの種類. 2pickキューブフォーマット
		/// </summary>
		public const int SERVER_ROOM_TYPE_TWOPICK_QUBE = 6;

		/// <summary>
		/// ルームの種類. 殿堂
		/// </summary>
		public const int SERVER_ROOM_TYPE_HOF = 7;

		/// <summary>
		/// ルームの種類. 2pick Bo3.
		/// </summary>
		public const int SERVER_ROOM_TYPE_TWOPICK_BO3 = 8;

		/// <summary>
		/// ルームの種類. 2pick Bo5.
		/// </summary>
		public const int SERVER_ROOM_TYPE_TWOPICK_BO5 = 9;

		/// <summary>
		/// ルームの種類. 黄金の刻.
		/// </summary>
		public const int SERVER_ROOM_TYPE_WINDFALL = 10;

		/// <summary>
		/// ルームの種類. ユニオンアリーナ.
		/// SERVER_ROOM_TYPE_NORMAL時に利用
		/// </summary>
		public const int SERVER_ROOM_TYPE_AVATAR = 11;
	    
        /// <summary>
        /// ルームIDの桁数
        /// </summary>
        public const int ID_NUMBER_OF_DIGIT = 5;

        /// <summary>
        /// コンベンションIDの桁数
        /// </summary>
        public const int CONVENTION_ID_NUMBER_OF_DIGIT = 5;

        /// <summary>
        /// 試合のルール
        /// </summary>
        public enum BattleRule
		{
			None = 0,	// 不明（エラー？）、黒海用（通信時にActivePlayerId以下をもらわないようにする為）
			Bo1,		// Bo1
			Bo3,		// Bo3
			Bo5,		// Bo5
			Bo3Ban,		// Bo3 + BAN
			Bo5Ban,		// Bo5 + BAN
			/// <summary>
			/// Invalid shares the value 0 with None, so the two compare equal and fall into the
			/// same switch case.
			/// </summary>
			Invalid = None,
		}
        
		/// <summary>
		/// 接続結果の種類.
		/// 毎フレーム呼ばれる場合があるので、IDLEはコネクト中のみ返す
		/// </summary>
		public enum ConnectRoomResult
		{
			/// <summary>
			/// Only IDLE means a step is still pending, and every connect loop spins until the
			/// value leaves IDLE. TIMEOUT, ERROR and CONNECT_ERROR make _ResultCheck fail, while
			/// SUCCESS and any other value pass.
			/// </summary>
			IDLE = -1,
			TIMEOUT = -2,
			ERROR = -3,
			CONNECT_ERROR = -4,
			SUCCESS = 0,
			/// <summary>
			/// NONE shares the value 0 with SUCCESS, so a result written as NONE passes
			/// _ResultCheck as a success.
			/// </summary>
			NONE = SUCCESS,
		}

		/// <summary>
		/// ポジション状態.
		/// </summary>
		public enum PositionMode
		{
			OWNER,		// 0. 部屋主
			VISITOR,	// 1. 部屋主以外
			WATCHER,    // 2. 観戦者
			/// <summary>
			/// These aliases share values with OWNER and VISITOR, so every switch on
			/// PositionModeValue handles them in the OWNER or VISITOR case, and IsWatch is false
			/// for them.
			/// </summary>
			INPUT = VISITOR, Host = OWNER, Guest = VISITOR, // names used by the typed-ID entry and the recovery return

        };	

		/// <summary>
		/// 先攻の取り方.
		/// </summary>
		public enum FirstTurn
		{
			INVALID = 0,			/// 異常値
			RANDOM = 1,				/// ランダム
			OWNER_FIRST_TURN = 2,	/// 部屋主先攻
			OWNER_SECOND_TURN = 3,	/// 部屋主後攻
			/// <summary>
			/// MAX takes the value 4, one past the last real choice.
			/// </summary>
			MAX,
			/// <summary>
			/// NONE is 0 like INVALID, and VISITOR_FIRST_TURN is 3 like OWNER_SECOND_TURN, because
			/// the visitor going first is the same setting as the owner going second.
			/// </summary>
			NONE = INVALID, VISITOR_FIRST_TURN = OWNER_SECOND_TURN,
		};		

		/// <summary>
		/// 接続失敗時のエラーダイアログを閉じた後の挙動.
		/// </summary>
		private enum RoomSetupErrorAction
		{
			/// <summary>
			/// Chosen for each connect step and read only by _ResultCheck. With CALL_ACTION the
			/// dialog runs the callback passed with it, and it does nothing extra on close when no
			/// callback was passed.
			/// </summary>
			CALL_ACTION = 0,	/// ダイアログを閉じた時にコールバックを実行
			GO_HOME,			/// ダイアログを閉じた時にホームに飛ぶ
			GO_TITLE,			/// ダイアログを閉じた時にタイトルに飛ぶ.エラーコードがAPI用で分けられない時.
		}

		/// <summary>
		/// ルーム参加の初期化パラメータ
		/// </summary>
		public class InitializeParameter
		{
			/// <summary>
			/// ルームID
			/// </summary>
			public string RoomId { get; private set; } = null;

			/// <summary>
			/// ポジション
			/// </summary>
			public PositionMode PositionModeType { get; private set; }

			/// <summary>
			/// バトルフォーマットパラメータ
			/// </summary>
			public BattleParameter BattleParameterInstance { get; set; } = null;

			/// <summary>
			/// コンベンションのルール
			/// </summary>
			public ConventionInfo ConventionInfo { get; set; }

			/// <summary>
			/// 友達観戦許可
			/// </summary>
			public bool IsPermitFriendWatch { get; set; } = false;

			/// <summary>
			/// ギルド観戦許可
			/// </summary>
			public bool IsPermitGuildWatch { get; set; } = false;

			/// <summary>
			/// コンベンション時はTrue
			/// </summary>
			public bool IsConvention	=> ConventionInfo != null;

			/// <summary>
			/// コンベンションリマッチ可能。
			/// コンベンション用の2Pickのロビー作成の場合のみ来る。 
			/// </summary>
			public bool IsEnableConventionRematch { get; set; } = false;

			/// <summary>
			/// Defaults to false here, but the constructor sets it to true. It therefore stays on
			/// unless a caller clears it after construction.
			/// </summary>
			public bool IsEnableTurnSelect { get; set; } = false;

			/// <summary>
			/// ゲストのチャット発言を許可する。
			/// </summary>
			public bool IsGuildChatPost { get; set; } = false;

            /// <summary>
            /// ギャザリングフラグ
            /// </summary>
            public bool IsGathering { get; set; } = false;

            /// <summary>
            /// ギャザリング自動入場情報
            /// </summary>
            public GatheringAutoJoinTaskInfo GatheringAutoJoinTaskInfo { get; set; }


			/// <summary>
			/// 以下のパラメータが必ず必要
			/// ここで確定しておきたい情報の為、ハードに初期化
			/// </summary>
			public InitializeParameter(PositionMode positionMode, BattleParameter battleParameter, string roomId)
			{
				// RoomId and PositionModeType have private setters, so these two stay fixed once
				// constructed, while BattleParameterInstance can still be replaced.
				RoomId					= roomId;
				PositionModeType		= positionMode;
				BattleParameterInstance = battleParameter;

				IsEnableTurnSelect = true;
			}
		}

		/// <summary>
		/// Profile of one room participant, filled field by field from a server JSON object by
		/// Parse.
		/// </summary>
		public class RoomUserData
		{
			public int ViewerId { get; set; }

			public string      Name           { get; set; }
			public int         DegreeId       { get; set; }
			public string      CountryId      { get; set; }
			public int         Rank           { get; set; }

			public int  EmblemId       { get; set; }				///< 称号
			public bool IsOfficialUser { get; set; }				///< 公認ユーザー

			//-----パース用-----
			public void Parse (LitJson.JsonData data)
			{
				// Each value is read by its JSON key and converted with ToInt or ToString. The
				// property names here do not all match the keys, for example CountryId comes from
				// "country_code".
				ViewerId = data["viewer_id"].ToInt ();				//ユーザーＩＤ

				Name      = data["name"].ToString ();				//名前
				DegreeId  = data["degree_id"].ToInt ();				//段位
				CountryId = data["country_code"].ToString ();		//所属国
				this.Rank    = data["rank"].ToInt ();				//順位

				EmblemId = data["emblem_id"].ToInt ();				//称号

				// The official flag arrives as an integer. Any nonzero value such as 1 maps to
				// true, and 0 maps to false.
				IsOfficialUser = data["is_official_user"].ToInt () != 0;	//公認ユーザー
			}
			//-------------------
		}

        /// <summary>
        /// オンライン時のマッチングオブジェクト
        /// </summary>
        public Matching MatchingClass { get; set; }
        
        /// <summary>
        /// ルームの部屋名.
        /// </summary>
        private string _roomId;

        /// <summary>
        /// マッチングで設定されるルームの部屋名.
        /// </summary>
        public string RoomID
        {
	        // Changing the room ID does not move DisplayRoomID after it has been set once.
	        get => _roomId;
            set
            {
	            _roomId = value;
	            // DisplayRoomID keeps the first non-empty ID it receives. For example, with
	            // DisplayRoomID null, setting RoomID to "12345" copies it, and a later RoomID of
	            // "67890" leaves DisplayRoomID at "12345". A tournament display ID set beforehand
	            // is never overwritten here.
	            if ( string.IsNullOrEmpty( DisplayRoomID ) )
	            {
		            DisplayRoomID = value;
	            }
            }
        }

        /// <summary>
        /// 所属しているギルドへの招待ボタンが有効であるか
        /// </summary>
        public bool IsEnableGuildInviteButton { get; set; }

        /// <summary>
        /// ギルド内対戦
        /// </summary>
        public bool IsJoinGuild { get; set; }

        /// <summary>
        /// ルームの部屋名(表示用)
        /// 大会用IDの場合に利用
        /// </summary>
        public string DisplayRoomID { get; set; }

        /// <summary>
        /// This is false while no room UI is attached, for example during the constructor, so
        /// ExitRoomTask and _GoHome treat an owner as a non-tournament host until RoomUIClass is
        /// set.
        /// </summary>
        public bool IsTournament => RoomUIClass != null && RoomUIClass.IsTournament;

        /// <summary>
        /// 未保持カードの使用解放可否
        /// </summary>
        public bool CanUseNonPossessionCard { get; set; } = false;

        /// <summary>
        /// 大会に部屋が使われているかどうか。
        /// 2Pick以外での大会で使用。
        /// </summary>
        public bool IsTournamentSettled { get; set; } = false;

        /// <summary>
        /// ルーム本体.
        /// ロビー、ルーム、マッチング、名前決め直し、ルーム復帰画面.
        /// 作成直後は接続中の表示になる
        /// </summary>
        public RoomBase RoomUIClass { get; set; }

        /// <summary>
        /// ダイアログ管理
        /// </summary>
        public static RoomDialog RoomDialog { get; set; } = null;

        /// <summary>
        /// 自分自身が切断した側か
        /// </summary>
        public bool IsDisconnectSelf { get; set; } = false;

        /// <summary>
        /// 通信実体.
        /// </summary>
        public RealTimeNetworkAgent NetworkAgent { get; private set; } = null;

        /// <summary>
        /// RoomUIClassから取得するとRoomUIClass変更のたびに毎回接続が必要になってしまう為、ここで一元管理
        /// </summary>
        public RoomFormatEventHandler FormatEventHandler { get; private set; }

        /// <summary>
        /// 自分のプレイヤー管理.
        /// </summary>
        public PlayerController OwnCtrl { get; private set; } = null;

        /// <summary>
        /// 相手のプレイヤー管理.
        /// </summary>
        public PlayerController OppoCtrl { get; private set; } = null;

        /// <summary>
        /// 復帰用のタスク.
        /// 復帰時のみUIから引き渡し
        /// </summary>
        public OpenRoomBattleGetRecoveryParamTask RecoveryTask { get; private set; } = null;

        /// <summary>
        /// ポジション状態設定値.
        /// 参照時は関数を通すこと
        /// </summary>
        public PositionMode PositionModeValue { get; private set; }

        /// <summary>
        /// ルール
        /// </summary>
        public BattleParameter BattleParameterInstance { get; set; }

        /// <summary>
        /// Static, so it is shared by every controller instance. ConnectRealTimeNetworkAgent reads
        /// it to put the network checker into its before-battle-start retry mode even on a first
        /// connect.
        /// </summary>
        public static bool IsAlreadyStartBattle { get; set; } = false;

        /// <summary>
        /// プレイヤーが多重接続した場合のタイムアウトを判定する機能を一時停止するフラグ
        /// 大会でたまにタイムアウトが起こる問題が存在する為、その対策
        /// </summary>
        public bool IsTournamentTimeOutCheack { get; set; } = true;

        /// <summary>
        /// ルーム復帰で接続中か
        /// </summary>
        public bool IsRoomRecovery { get; private set; } = false;
        /// <summary>
        /// Copied once from the parameter, where it is true when ConventionInfo is non-null.
        /// SetConventionInfo later replaces _conventionInfo without touching this flag.
        /// </summary>
        public bool IsConvention { get; private set; } = false;
        public bool IsGuildChatPost { get; private set; } = false;
        private ConventionInfo _conventionInfo = null;
        public ConventionInfo ConventionInfo { get { return _conventionInfo; } }

        /// <summary>
        /// Initialised from the saved challenge configuration in the constructor, and settable
        /// afterwards.
        /// </summary>
        public long SelfSleeveIdForTwoPick { get; set; } = 0;

        /// <summary>
        /// 先行・後攻指定を、ランダムに決める。
        /// ２回先攻-２回後攻になる。
        /// Wizard3.Debugで事前指定可能。
        /// </summary>
        public FirstTurn FirstTurnType { get; set; } = FirstTurn.RANDOM;

        /// <summary>
        /// ギャザリングのルームか
        /// </summary>
        public bool IsGathering { get; private set; } = false;

        private GatheringAutoJoinTaskInfo _gatheringAutoJoinTaskInfo = null;

        /// <summary>
        /// ギャザリング自動入場情報
        /// 入場の時のみtrueの情報を持つ
        /// </summary>
        public GatheringAutoJoinTaskInfo GatheringAutoJoinTaskInfo { get { return _gatheringAutoJoinTaskInfo; } }
        /// <summary>
        /// This is true only when auto-join info exists and marks a room entry. In that case an
        /// OWNER enters the existing room by RoomID in both server steps of StartConnect instead of
        /// creating one.
        /// </summary>
        private bool _isAutoJoinEntry { get { return GatheringAutoJoinTaskInfo != null && GatheringAutoJoinTaskInfo.IsEntryRoom; } }

        /// <summary>
        /// タイムアウト用のコルーチン
        /// </summary>
        private Coroutine _timeOutCoroutine = null;

        /// <summary>
        /// 観戦処理
        /// </summary>
        private RoomWatchEventDispatch _watchEventDispatch = null;

        /// <summary>
        /// 観戦戦のバトルの戦闘起動スタート済みか
        /// </summary>
        public bool IsWatchBattleLoadStart = false;

        /// <summary>
        /// エラーダイアログオブジェクト
        /// </summary>
        private DialogBase _nodeErrorDialog = null;

        public int TotalBattleNum = 0;
        public int TotalWatchBattleNum = 0;	// 観戦総数

        /// <summary>
        /// デバッグ用ビルドではなく開発ビルドかを判定するため
        /// </summary>
        public bool IsRelease = false;

        /// <summary>
        /// ルーム情報を受け取ったか
        /// </summary>
        public bool IsReceivedInitWatch { get; set; } = false;

        /// <summary>
        /// Set true by the constructor and by a completed StartConnect or reconnect. It is set
        /// false only when DestroyRealTimeNetwork actually releases an agent.
        /// </summary>
        public bool IsConnect { get; private set; } = false;

        /// <summary>
        /// バトルフォーマットの接続結果
        /// </summary>
        public event Action OnConnectDone;

		/// <summary>
		/// The shared status word. It is written by the timeout coroutine, the checker callbacks
		/// TimeoutInitNetwork and ConnectError, IsCheckConnectResultType, the default branch of
		/// ResultCodeError, and server-step callbacks outside this class. Each connect loop waits
		/// for it to leave IDLE.
		/// </summary>
		public ConnectRoomResult ConnectRoomResultType{ get; set; }

        public bool IsEnterErrorDeckCount { get; set; } = false;

        /// <summary>
        /// アビリティFormatかどうか
        /// </summary>
        public bool IsAvatar
        {
            get
            {
                // This is false for every two-pick room even if DeckFormat is Avatar. It reads
                // BattleParameterInstance, so that must be set.
                return !IsTwoPick && this.BattleParameterInstance.DeckFormat == Format.Avatar;
            }
        }

        /// <summary>
        /// 読み取り専用で参照する側のデッキデータを履歴からクリアするタイミングか
        /// </summary>
        public bool IsMultiDeckHistoryClearSoon
        {
            get
            {
                // This is true for any participant whose own target is not the owner. It needs
                // OwnCtrl, which InitPlayerController creates.
                if (OwnCtrl.Target.IsOwner)
				{
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// マルチデッキモードか
        /// </summary>
        public bool IsMultiDeckRule
        {
	        // True for Bo3, Bo5 and their BAN variants; see IsMultiDeck.
	        get { return IsMultiDeck(BattleParameterInstance.Rule); }
        }

        /// <summary>
        /// 選択するデッキの総数
        /// </summary>
        public int SelectDeckCount
        {
            get
            {
	            // Decks to pick include the one the opponent bans. For example, Bo5Ban gives 3
	            // battle decks plus 1, which is 4, and Bo3 gives 2 with no extra.
	            // RuleSelectDeckCount computes the same for any rule.
	            var count = RuleBattleDeckCount(BattleParameterInstance.Rule);
	            if (IsDeckBanRule(BattleParameterInstance.Rule))
                {
                    count++;
                }

                return count;
            }
        }

        /// <summary>
        /// Decks actually played, without the extra banned deck. Bo3Ban gives 2.
        /// </summary>
        public int BattleUseDeckCount
        {
	        get { return RuleBattleDeckCount( BattleParameterInstance.Rule ); }
        }

        /// <summary>
        /// True only for the backdraft two-pick formats; see IsTwoPickDraftMatchingAPI.
        /// </summary>
        public bool IsTwoPickDraftAPI { get { return IsTwoPickDraftMatchingAPI(BattleParameterInstance.TwoPickFormat); } }

		public static bool IsDeckBanRule(BattleRule rule)
		{
			// Only the two BAN rules count. Plain Bo3 and Bo5 are multi-deck without a ban.
			return	rule == BattleRule.Bo3Ban ||
					rule == BattleRule.Bo5Ban;
		}

		public static bool IsMultiDeck(BattleRule rule)
		{
			// Multi-deck covers Bo3, Bo5, Bo3Ban and Bo5Ban. Bo1 and None return false.
			if(	rule == BattleRule.Bo3 ||
				rule == BattleRule.Bo5)
			{
				return true;
			}
			if(IsDeckBanRule(rule))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Both the matchmaking TwoPick type and the room RoomTwoPick type count as two-pick.
		/// </summary>
		public static bool IsTwoPickFormat(NetworkDefine.ServerBattleType type)
		{
			return type == NetworkDefine.ServerBattleType.TwoPick || type == NetworkDefine.ServerBattleType.RoomTwoPick;
		}

		/// <summary>
		/// 2Pick系を含む、ハイランカールームの操作が必要な判定
		/// </summary>
		public static bool IsShowHighRankRoomRuleFormat(BattleParameter battleFormatBase)
		{
			// Checks deck formats first and then battle types, and the first match returns true.
			// Every other combination, including Avatar sent as a Bo3 battle type with another
			// format, returns false.
			if (battleFormatBase.DeckFormat == Format.MyRotation) return true;
			if (battleFormatBase.DeckFormat == Format.Avatar)     return true;//条件を変更したとき忘れずに下のメソッドも変更してネ
			if (battleFormatBase.DeckFormat == Format.Hof)        return true;
			if (battleFormatBase.DeckFormat == Format.Windfall)   return true;
			if (battleFormatBase.BattleType == NetworkDefine.ServerBattleType.TwoPick)     return true;
			if (battleFormatBase.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick) return true;
			//Format.Avatar は NetworkDefine.ServerBattleType.BO3 として送られてくるので ここではtrueにしない
			return false;
		} 
		/// <summary>
		/// Instance form of IsShowHighRankRoomRuleFormat for this room's current parameters.
		/// </summary>
		public bool IsShowHighRankFormat
		{
			get
			{
				return IsShowHighRankRoomRuleFormat(BattleParameterInstance);
			}
		}

		/// <summary>
		/// 2pickのルームであるか
		/// </summary>
		public bool IsTwoPick
		{
			get
			{
				// Reads BattleParameterInstance.BattleType, so this needs the parameters to be
				// set.
				return IsTwoPickFormat( BattleParameterInstance.BattleType );
			}
		}

		/// <summary>
		/// 2pickのルームであり、混沌であるか
		/// </summary>
		public bool IsChaosFormat
		{
			get
			{
				// Chaos counts only inside a two-pick room, and both Chaos and BackdraftChaos
				// qualify.
				return IsTwoPick && (BattleParameterInstance.TwoPickFormat == TwoPickFormat.Chaos || BattleParameterInstance.TwoPickFormat == TwoPickFormat.BackdraftChaos);
			}
		}

		/// <summary>
		/// The default branch covers Bo1 and None, so an unknown rule plays a single deck. Bo3 and
		/// Bo3Ban give 2, and Bo5 and Bo5Ban give 3.
		/// </summary>
		public static int RuleBattleDeckCount(BattleRule rule)
		{
			switch( rule )
			{
			case BattleRule.Bo3:
			case BattleRule.Bo3Ban:
				return 2;
			case BattleRule.Bo5:
			case BattleRule.Bo5Ban:
				return 3;
			default:
				return 1;
			}
		}

        /// <summary>
        /// Static counterpart of SelectDeckCount. For example, Bo3Ban gives 2 plus 1, which is 3.
        /// </summary>
        public static int RuleSelectDeckCount(BattleRule rule)
        {
            var count = RuleBattleDeckCount(rule);
            if (IsDeckBanRule(rule))
            {
                count++;
            }
            return count;
        }

		/// <summary>
		/// Backdraft, BackdraftCube and BackdraftChaos use the draft matching API. Every other
		/// TwoPickFormat returns false.
		/// </summary>
		public static bool IsTwoPickDraftMatchingAPI( TwoPickFormat rule )
		{
			switch( rule )
			{
			case TwoPickFormat.Backdraft:
			case TwoPickFormat.BackdraftCube:
			case TwoPickFormat.BackdraftChaos:
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only RoomTwoPick returns false. ServerBattleType.TwoPick still returns true here, unlike
		/// IsTwoPickFormat.
		/// </summary>
		public static bool IsNormalMatchingAPI(BattleParameter rule)
		{
			if( rule.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick )
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// WATCHER is the only non-player position; the OWNER and VISITOR aliases count as players.
        /// </summary>
        public bool IsWatch
		{
			get
			{
				return this.PositionModeValue == PositionMode.WATCHER;
			}
		}
        /// <summary>
        /// Always the opposite of IsWatch.
        /// </summary>
        public bool IsPlayer
		{
			get
			{
				return this.PositionModeValue != PositionMode.WATCHER;
			}
		}

        /// <summary>
		/// 友達への観戦許可フラグ
		/// </summary>
        public bool IsPermitFriendWatch { get; private set; }

        /// <summary>
		/// ギルドメンバーへの観戦許可フラグ
		/// </summary>
        public bool IsPermitGuildWatch { get; private set; }

        /// <summary>
        /// コンベンションリマッチ可能かどうか。
        /// コンベンション用の2Pickのロビー作成の場合のみ来る。 
        /// </summary>
        public bool IsConventionRematchEnable { get; private set; } = false;

        /// <summary>
        /// Set from the parameter in the constructor and overwritten by SetConventionInfo from the
        /// convention rules.
        /// </summary>
        public bool IsEnableTurnSelect { get; private set; } = false;

        /// <summary>
        /// Only RoomTwoPick is split, by IsBackDraft into a backdraft or a plain room two-pick.
        /// Every other battle type, ServerBattleType.TwoPick included, maps to RoomBattle.
        /// </summary>
        public static DataMgr.BattleType RoomRuleToBattleType(BattleParameter battleParameter)
		{
			if(battleParameter.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick){
				if(battleParameter.IsBackDraft){return DataMgr.BattleType.TwoPickBackdraft;}else{return DataMgr.BattleType.RoomTwoPick;}
			}else{
				return DataMgr.BattleType.RoomBattle;
			}
		}

        public void SetConventionInfo( ConventionRoomBattleWatchTask watchTask )
        {
            // The property read on the next line returns this new value, so turn selection follows
            // the convention's IsSelectableTurn. A null ConventionInfo on the task would make that
            // read throw.
            this._conventionInfo    = watchTask.ConventionInfo;
            IsEnableTurnSelect = ConventionInfo.IsSelectableTurn;
        }

        /// <summary>
        /// ルーム参加の初期化.
        /// </summary>
        public RoomConnectController( InitializeParameter param )
		{
            // Starts at IDLE so that nothing reads a stale success before the first connect step.
            ConnectRoomResultType = ConnectRoomResult.IDLE;
			// Goes through the RoomID setter, which also fills DisplayRoomID when that is still
			// empty.
			RoomID = param.RoomId;
			PositionModeValue = param.PositionModeType;
			BattleParameterInstance = param.BattleParameterInstance;
			IsPermitFriendWatch = param.IsPermitFriendWatch;
			IsPermitGuildWatch = param.IsPermitGuildWatch;
            IsConvention = param.IsConvention;
            _conventionInfo = param.ConventionInfo;
            this.IsConventionRematchEnable = param.IsEnableConventionRematch;
            // Registers this controller in the static slot before any connect begins. StartConnect
            // assigns it again once it completes.
            RoomBase.ConnectController = this;
            IsConnect = true;
            IsEnableTurnSelect = param.IsEnableTurnSelect;
            // Always reset to false here. ConnectRecoveryRoom sets it to true, and
            // ConnectRealTimeNetworkAgent consumes it.
            IsRoomRecovery = false;  // true指定を忘れるのでメソッド内で指定する

            IsGuildChatPost = param.IsGuildChatPost;
            SelfSleeveIdForTwoPick = Data.Load.data._challengeConfig.TwoPickSleeveId;

            IsGathering = param.IsGathering;
            _gatheringAutoJoinTaskInfo = param.GatheringAutoJoinTaskInfo;

            // DeckFormat Max leaves the global Data.CurrentFormat unchanged. Any other format
            // becomes the current one.
            if( param.BattleParameterInstance.DeckFormat != Format.Max )
			{
				Data.CurrentFormat = param.BattleParameterInstance.DeckFormat;
			}

			// Mirrors the convention flag into a static mode, which applies process-wide rather
			// than per controller.
			Convention.Offline.IsConventionMode = IsConvention;
			
			// RoomDialog is static, so each new controller replaces the dialog manager of any
			// earlier one.
			RoomDialog = new RoomDialog();
            // Created once per controller, so swapping RoomUIClass does not require reconnecting
            // the format events.
            FormatEventHandler = new RoomFormatEventHandler(this);
            
			// A watcher gets a watch matching object, and OWNER or VISITOR gets a Matching_Room
			// configured through CreateMatchingRoom.
			if( IsWatch )
			{
				MatchingClass = new Matching_RoomWatch();
			}
			else
			{
				CreateMatchingRoom( IsConvention, IsGathering, BattleParameterInstance );
			}
        }

        public void InitializeWatchEventDispatch()
        {
            // A second call is a no-op. NetworkAgent must already exist, because the dispatcher is
            // subscribed to its events.
            if(_watchEventDispatch != null){return;}
            _watchEventDispatch = new RoomWatchEventDispatch(this);
            NetworkAgent.OnReceivedEvent += _watchEventDispatch.OnReceived;
        }

        /// <summary>
        /// Each side reports separately. Only after both the own and the opponent side have asked
        /// to stop is the handler unsubscribed and the dispatcher dropped. For example, a call with
        /// true and then a call with false removes it on the second call, and a call after that
        /// returns early.
        /// </summary>
        public void RemoveWatchEventDispath(bool isOwn)
        {
            if( _watchEventDispatch == null ) return;

            if (isOwn)
            {
                _watchEventDispatch.IsReceiveStopOwn = true;
            }
            else
            {
                _watchEventDispatch.IsReceiveStopOppo = true;
            }

            if (_watchEventDispatch.IsReceiveStopOwn && _watchEventDispatch.IsReceiveStopOppo)
            {
                NetworkAgent.OnReceivedEvent -= _watchEventDispatch.OnReceived;
                _watchEventDispatch = null;
            }
        }

		/// <summary>
		/// Replaces MatchingClass with a new room matching that carries the given parameters, and
		/// returns it for further setup.
		/// </summary>
		public Matching_Room CreateMatchingRoom( bool isConvention, bool isGathering, BattleParameter battleParameter )
		{
			var room = new Matching_Room( isConvention, isGathering );
			room.SetBattleParameter( battleParameter );
			MatchingClass = room;
			return room;
		}

		/// <summary>
		/// 先行判定情報をつくる
		/// </summary>
		public void InitPlayerController()
		{
            // OWNER and VISITOR each get an own-side controller for their side and an opponent
            // controller for the other side. A watcher gets two watching controllers, with the
            // owner side in OwnCtrl. Each call replaces both controllers.
            Player AIn = null;
            Player AOut = null;
            switch (PositionModeValue)
            {
                case PositionMode.OWNER:
                    AIn = new RoomOwner();
                    AOut = new RoomVisitor();
                    OwnCtrl = new PlayerControllerForOwn(AIn, this);
                    OppoCtrl = new PlayerControllerForOpponent(AOut, this);
                    return;
                case PositionMode.VISITOR:
                    AIn = new RoomVisitor();
                    AOut = new RoomOwner();
                    OwnCtrl = new PlayerControllerForOwn(AIn, this);
                    OppoCtrl = new PlayerControllerForOpponent(AOut, this);
                    return;
                case PositionMode.WATCHER:
                    AIn = new RoomOwner();
                    AOut = new RoomVisitor();
                    OwnCtrl = new PlayerControllerForWatching(AIn, this);
                    OppoCtrl = new PlayerControllerForWatching(AOut, this);
                    return;
            }
        }

		/// <summary>
		/// 自分のプレイヤーの先行を設定する
		/// </summary>
		public void InitializeOwnPlayer()
		{
			// Gives OwnCtrl a fresh player object for the same side InitPlayerController chose, so
			// a watcher's own target is the owner.
			switch (PositionModeValue)
			{
                case PositionMode.OWNER:
                    OwnCtrl.SetNewTarget(new RoomOwner());
                    break;
                case PositionMode.VISITOR:
                    OwnCtrl.SetNewTarget(new RoomVisitor());
                    break;
                case PositionMode.WATCHER:
                    OwnCtrl.SetNewTarget(new RoomOwner());
                    break;
            }
		}
		/// <summary>
		/// 相手のプレイヤーの先行を設定する
		/// </summary>
		public void InitializeOpponentPlayer()
		{
			// Mirror of InitializeOwnPlayer: the opponent target is always the side opposite the
			// own target.
			switch (PositionModeValue)
			{
                case PositionMode.OWNER:
                    OppoCtrl.SetNewTarget(new RoomVisitor());
                    break;
                case PositionMode.VISITOR:
                    OppoCtrl.SetNewTarget(new RoomOwner());
                    break;
                case PositionMode.WATCHER:
                    OppoCtrl.SetNewTarget(new RoomVisitor());
                    break;
            }
		}

		/// <summary>
		/// 接続開始コルーチン
		/// </summary>
		public IEnumerator StartConnect( string battleId = "" )
		{
            // Clears any saved room info and rebuilds both controllers before any server call.
            RoomBase.DestroyMyRoomInfo();
            InitPlayerController();

            // The default empty battle ID skips this step. A non-empty ID is handed to the
            // own-side controller, which is a PlayerControllerForOwn for OWNER and VISITOR.
            if( battleId != "" )
            {
                ( OwnCtrl as PlayerControllerForOwn ).SetBattleId( battleId );
            }
            // Reset before the first server call, so a leftover status cannot end the wait loop
            // below at once.
            ConnectRoomResultType = ConnectRoomResult.IDLE;
			// Step one is the room server. The owner creates a room unless it is an auto-join
			// entry, while visitors, watchers and auto-join owners enter the room named by RoomID.
			switch (PositionModeValue)
			{
			case PositionMode.OWNER:
                if (_isAutoJoinEntry)
                {
                    OwnCtrl.EnterRoomServer(RoomID);
                }
                else
                {
                    OwnCtrl.CreateRoomServer(this);
                }
                break;
			case PositionMode.VISITOR:
				OwnCtrl.EnterRoomServer(RoomID);
				break;
            case PositionMode.WATCHER:
                OwnCtrl.EnterRoomServer(RoomID);
                break;

            }

			// The loop waits for the server callback to move the result off IDLE. This wait has no
			// timer of its own.
			while(true)
			{
				if(ConnectRoomResultType != ConnectRoomResult.IDLE)
				{
					break;
				}
				yield return null;
			}

			// The dialog manager is shown in both outcomes. On failure the network is released and
			// the coroutine ends without an error dialog from _ResultCheck.
			RoomDialog.DispDialog();
			if(ConnectRoomResultType != ConnectRoomResult.SUCCESS)
			{
				DestroyRealTimeNetwork();
				yield break;
			}

			// Shows a loading indicator, then waits for ConnectRealTimeNetworkAgent to open the
			// real-time agent or report an error.
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
			yield return ConnectRealTimeNetworkAgent();
			// Each frame this advances offline matching and checks the agent.
			// IsCheckConnectResultType sets SUCCESS once the agent is open and initialised, and
			// the checker callbacks can end the loop with TIMEOUT or CONNECT_ERROR instead.
			while(true)
			{
                MatchingClass.UpdateOffLineMatching();
                if (IsCheckConnectResultType())
				{
					break;
				}
				yield return null;
			}
            // On failure the dialog's close runs ExitRoomTask, which closes or leaves the room
            // joined in step one.
            if (!_ResultCheck(ConnectRoomResultType, RoomSetupErrorAction.CALL_ACTION, ExitRoomTask))
            {
                yield break;
            }

            // Only players hand the agent to the opponent controller. A watcher's OppoCtrl is a
            // watching controller, so the cast gives null.
            var opponentPlayer = OppoCtrl as PlayerControllerForOpponent;
            if (opponentPlayer != null)
            {
                opponentPlayer.OnConnectSuccess(NetworkAgent);
            }
            
            // StartTimeout resets the result to IDLE, so the SUCCESS from the agent step cannot
            // end the next wait. It also starts the 10-second timer.
            StartTimeout();
            // Step two is the room battle server. A watcher needs no server call and is marked
            // SUCCESS directly.
            switch (PositionModeValue)
			{
                case PositionMode.OWNER:
                    if (_isAutoJoinEntry)
                    {
                        OwnCtrl.EnterRoomBattleServer();
                    }
                    else
                    {
                        OwnCtrl.CreateRoomBattleServer(this);
                    }
                    break;
			case PositionMode.VISITOR:
                OwnCtrl.EnterRoomBattleServer();
				break;
            case PositionMode.WATCHER:
                ConnectRoomResultType = ConnectRoomResult.SUCCESS;
                break;
            }

			// Ends when a server callback sets the result or when TimeMeasurement writes TIMEOUT
			// after TIMEOUT_SEC.
			while(true)
			{
				if(ConnectRoomResultType != ConnectRoomResult.IDLE)
				{
					break;
				}
				yield return null;
			}
            if (!_ResultCheck(ConnectRoomResultType, RoomSetupErrorAction.CALL_ACTION, ExitRoomTask))
            {
                yield break;
            }

			
            // This runs after _ResultCheck has passed, so the coroutine still completes and raises
            // OnConnectDone. Listeners that read ConnectRoomResultType then see ERROR.
            if(NetworkAgent != null && NetworkAgent.IsExistTitleReturnError)
            {
                ConnectRoomResultType = ConnectRoomResult.ERROR;
            }
            // Stopping the timer here keeps a late TIMEOUT from overwriting the final result.
            BattleCoroutine.GetInstance().StopCoroutine(_timeOutCoroutine);
            RoomBase.ConnectController = this;

			this.IsConnect = true;
            // Raised only when both steps succeeded; every failure path above returns before this.
            OnConnectDone.Call();
        }

        /// <summary>
        /// Resets the result to IDLE and stops any running timer. The field keeps the old handle,
        /// and stopping it again is harmless for later calls.
        /// </summary>
        private void InitTimeout()
        {
            ConnectRoomResultType = ConnectRoomResult.IDLE;
            if (_timeOutCoroutine != null)
            {
                BattleCoroutine.GetInstance().StopCoroutine(_timeOutCoroutine);
            }
        }

        /// <summary>
        /// Starts a fresh timer. TimeMeasurement writes TIMEOUT after about 10 seconds of real
        /// elapsed time unless a later InitTimeout or StopCoroutine stops it first.
        /// </summary>
        private void StartTimeout()
        {
            InitTimeout();
           _timeOutCoroutine = BattleCoroutine.GetInstance().StartCoroutine(TimeMeasurement( TIMEOUT_SEC ));
        }

        /// <summary>
        /// 復帰で接続を行うコルーチン
        /// </summary>
        /// <param name="task"> 復帰用のタスク. </param>
        public IEnumerator ConnectRecoveryRoom(OpenRoomBattleGetRecoveryParamTask task)
		{
            // ConnectRealTimeNetworkAgent passes this flag to the new agent and then clears it, so
            // only this first connect runs in recovery mode.
            IsRoomRecovery = true;
            RecoveryTask = task;

            ( OwnCtrl as PlayerControllerForOwn ).SetBattleId( task.BattleId );

            // Recovery always resumes as a normal room battle, whatever the room's rule.
            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomBattle;

            yield return ConnectRealTimeNetworkAgent();
			// This is the same agent-ready poll as in StartConnect, but offline matching is not
			// advanced here.
			while(true)
			{
                if (IsCheckConnectResultType())
				{
					break;
				}
				yield return null;
			}
            // A failed recovery ends in a dialog whose close performs a software reset back to the
            // title. The agent's recovery flag is cleared, if an agent exists, before it is
            // destroyed.
            if (!_ResultCheck(ConnectRoomResultType, RoomSetupErrorAction.GO_TITLE))
            {
                NetworkAgent?.SetIsRecovery(false);
                DestroyRealTimeNetwork();
                yield break;
            }

            var opponentPlayer = OppoCtrl as PlayerControllerForOpponent;
            if( opponentPlayer != null )
            {
                // The skip sequence number from the recovery task is applied before the agent is
                // handed to the opponent controller.
                opponentPlayer.SetSkipSeqNumber( task.SkipSeqNumber );
                opponentPlayer.OnConnectSuccess(NetworkAgent);
            }

            // StartTimeout resets the result to IDLE, and Init(true) starts the own controller's
            // recovery initialisation. The loop then waits for its callback or TIMEOUT.
            StartTimeout();
            OwnCtrl.Init(true);
			while(true)
			{
				if(ConnectRoomResultType != ConnectRoomResult.IDLE)
				{
					break;
				}
				yield return null;
			}
            if (!_ResultCheck(ConnectRoomResultType, RoomSetupErrorAction.GO_TITLE))
            {
                // The agent is known to exist here, because the earlier check passed only after it
                // opened.
                NetworkAgent.SetIsRecovery(false);
                DestroyRealTimeNetwork();
                yield break;
            }

			// Recovery mode ends once the room battle step has succeeded.
			NetworkAgent.SetIsRecovery(false);
			OnConnectDone.Call();
		}



        /// <summary>
        /// 再接続するコルーチン.
        /// </summary>
        /// <param name="matching"> 再接続したいマッチング情報. </param>
        public IEnumerator ReSetConnectCoroutine(Matching matching)
		{
			// Both controllers reset their per-room state before the agent is rebuilt for the
			// recreated room.
			OwnCtrl.OnRoomReCreate();
			OppoCtrl.OnRoomReCreate();
            // 操作権の更新を行うことで、試合終了後にルーム部屋主の画面が切り替わらない事象が発生する為追加
            RoomUIClass.FirstTurnSelect.RefreshEnableFirstTurnChange();
            // Passing false marks this as a reconnect, which puts the network checker into its
            // before-battle-start retry mode.
            yield return ConnectRealTimeNetworkAgent(false);
			while(true)
			{
                if (IsCheckConnectResultType())
				{
					break;
				}
				yield return null;
			}
            // An agent failure here ends in a dialog that resets back to the title.
            if (!_ResultCheck(ConnectRoomResultType, RoomSetupErrorAction.GO_TITLE))
            {
                DestroyRealTimeNetwork();
                yield break;
            }

            // No StartTimeout precedes the next step, so the result is reset to IDLE by hand. That
            // way the agent step's SUCCESS does not end the wait at once, and the next wait runs
            // without a timer.
            BattleCoroutine.GetInstance().StopCoroutine(_timeOutCoroutine);
            ConnectRoomResultType = ConnectRoomResult.IDLE;
            // The room battle server is initialised for the current RoomID, and the loop below
            // waits for its callback.
            OwnCtrl.InitilizeRoomBattleServer(RoomID);

            while (true)
            {
                if (ConnectRoomResultType != ConnectRoomResult.IDLE)
                {
                    break;
                }
                yield return null;
            }
            // A failure here runs ExitRoomTask on close, which closes or leaves the room.
            if (!_ResultCheck(ConnectRoomResultType, RoomSetupErrorAction.CALL_ACTION, ExitRoomTask))
            {
                yield break;
            }

            var opponentPlayer = OppoCtrl as PlayerControllerForOpponent;
            if  (opponentPlayer != null)
            {
                opponentPlayer.OnConnectSuccess(NetworkAgent);
            }

            // From here the final Init(false) step is timed by TIMEOUT_SEC.
            StartTimeout();
            OwnCtrl.Init(false);
            while (true)
			{
				if(ConnectRoomResultType != ConnectRoomResult.IDLE)
				{
					break;
				}
				yield return null;
			}
            // A final-step failure ends in a dialog that goes home through _GoHome, after the
            // network is destroyed.
            if (!_ResultCheck(ConnectRoomResultType, RoomSetupErrorAction.GO_HOME))
            {
                DestroyRealTimeNetwork();
                yield break;
			}

			// Connected again, as StartConnect ends: releasing the agent before the reconnect marked it not connected.
			this.IsConnect = true;
			OnConnectDone.Call();
		}

		/// <summary>
		/// タイムアウトの経過時間を測るコルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator TimeMeasurement(float timeout)
		{
			// Stopwatch measures real time, so the game time scale does not stretch the limit. The
			// check runs once per frame, so TIMEOUT is set on the first frame after 10 seconds,
			// and it overwrites whatever result was there.
			var sw = new Stopwatch();
			sw.Start();
			while (sw.Elapsed.TotalSeconds < timeout)
			{
				yield return null;
			}
			ConnectRoomResultType = ConnectRoomResult.TIMEOUT;
		}

		/// <summary>
		/// This is a no-op when there is no agent. IsConnect is cleared only when an agent is
		/// actually released.
		/// </summary>
		public void DestroyRealTimeNetwork()
		{
            if (NetworkAgent != null)
            {
                NetworkAgent.DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.Room);
                NetworkAgent = null;
                this.IsConnect = false;
            }
        }

        /// <summary>
        /// 退出の通信実行
        /// </summary>
        private void ExitRoomTask()
        {
            // A non-tournament owner closes the room. Visitors, watchers and tournament owners
            // leave the room named by RoomID. Both requests pass a null callback, and the agent is
            // destroyed right after the request is sent.
            var playerController = OwnCtrl;
            // コンベンション時はホストもRoomIDに画面遷移しない為、ここで退出処理
            if (PositionModeValue == PositionMode.OWNER && !IsTournament)
            {
                var closeRoom = new OpenRoomBattleCloseRoomTask( this );
                playerController.ConnectAPI(closeRoom, null);
            }
            else
            {
                var leaveRoom =  new OpenRoomBattleLeaveRoomTask( this );
                leaveRoom.SetParameter( RoomID );
                playerController.ConnectAPI(leaveRoom, null);
            }
           
            DestroyRealTimeNetwork();
        }

        /// <summary>
        /// コネクトコルーチン
        /// </summary>
        private IEnumerator ConnectRealTimeNetworkAgent( bool isFirstConnect = true )
		{
            // Clears the status and the timer, and destroys any existing global agent. It then
            // points the connect checker at RoomID, with callbacks that write TIMEOUT or
            // CONNECT_ERROR.
            InitTimeout();
            ToolboxGame.DestroyNetworkAgent();
            MatchingClass._matchingNetworkConnectCheker.SetBattleId( RoomID );
            MatchingClass._matchingNetworkConnectCheker.OnTimeoutInitNetwork = TimeoutInitNetwork;
            MatchingClass._matchingNetworkConnectCheker.OnConnectError = ConnectError;
            MatchingClass._matchingNetworkConnectCheker.Start();

            // The && binds tighter than ||. Retry mode is used whenever the static
            // IsAlreadyStartBattle flag is set, or on any call with isFirstConnect false while
            // MatchingClass exists. For example, ReSetConnectCoroutine passes false and always
            // gets it.
            if( IsAlreadyStartBattle || MatchingClass != null && !isFirstConnect )
            {
                MatchingClass._matchingNetworkConnectCheker.SetBeforeBattleStartRetry();
            }
            // The checker is marked as not initialising a battle on every call, first connect and
            // reconnect alike.
            MatchingClass._matchingNetworkConnectCheker.SetNotInitBattle();

            // Waits until the global agent exists and is open, or until a checker callback moves
            // the result off IDLE.
            while ( ToolboxGame.RealTimeNetworkAgent == null || !ToolboxGame.RealTimeNetworkAgent.IsOpen() )
            {
                MatchingClass.UpdateOffLineMatching();
                if (ConnectRoomResultType != ConnectRoomResult.IDLE)
				{
					break;
				}
                yield return null;
            }
            // イレギュラーのエラー対策
            if (ToolboxGame.RealTimeNetworkAgent == null)
            {
                DestroyRealTimeNetwork();
                yield break;
            }
            // Takes over the global agent. The recovery flag is consumed, so later reconnects on
            // this controller run in normal mode.
            NetworkAgent = ToolboxGame.RealTimeNetworkAgent;
			NetworkAgent.SetIsRecovery(IsRoomRecovery);
            IsRoomRecovery = false;
			NetworkAgent.SetRoomWatchMode( IsWatch );
            // Result codes from the node all go through CommonResultCodeError, which picks the
            // watcher or the player handler.
            NetworkAgent.OnResultCodeError = CommonResultCodeError;
			// Only players route acks to their own controller. A watcher leaves OnAck unset here.
			switch ( PositionModeValue )
			{
			case PositionMode.OWNER:
			case PositionMode.VISITOR:
				var myCrtl = OwnCtrl as PlayerControllerForOwn;
                NetworkAgent.OnAck = myCrtl.OnAck;
                break;
			case PositionMode.WATCHER:
                break;
			}

        }

        private void TimeoutInitNetwork()
        {
            // Called by the connect checker when network initialisation times out. It ends the
            // wait in ConnectRealTimeNetworkAgent and the poll after it.
            ConnectRoomResultType = ConnectRoomResult.TIMEOUT;
        }

        private void ConnectError()
        {
            // Called by the connect checker on a connection error. _ResultCheck shows the same
            // text for this as for IDLE.
            ConnectRoomResultType = ConnectRoomResult.CONNECT_ERROR;
        }
		/// <summary>
		/// 接続が完了したかの判定
		/// </summary>
		/// <returns> true:完了. false:完了していない. </returns>
		private bool IsCheckConnectResultType()
		{
			// An open, initialised agent forces SUCCESS and marks the matching status as
			// room-ready. This overrides a TIMEOUT or error written in the same frame.
			if(NetworkAgent != null && NetworkAgent.IsOpen() && NetworkAgent.IsInitNetworkSuccess())
			{
				ConnectRoomResultType = ConnectRoomResult.SUCCESS;
				NetworkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.RoomReady);
			}

			// Any non-IDLE value ends the caller's poll, whether it is a success or a failure.
			if(ConnectRoomResultType != ConnectRoomResult.IDLE)
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// 接続結果を判定し、失敗時はエラーダイアログを出す
        /// </summary>
        private bool _ResultCheck(ConnectRoomResult result, RoomSetupErrorAction errorActionType, Action inDialogCloseAction = null)
        {
            // Builds the error dialog from one template. When the IPv6 dialog applies, the text is
            // replaced by a fixed header and an IPv6 toggle.
            Action< string, string > setErrorAction = ( head, body ) =>
                    {
                        _nodeErrorDialog = Wizard.ErrorDialog.Dialog.Create("TIMEOUT_NORETRY");
                        if (MatchingNetworkConnectChecker.IsOpenIpv6Dialog())
                        {
                            _nodeErrorDialog.SetTitleLabel(Data.SystemText.Get("ErrorHeader_0016"));
                            _nodeErrorDialog.SetText("", false);
                            MatchingIPv6Toggle.AddMatchingIPv6Toggle(_nodeErrorDialog);
                        }
                        else
                        {
                            _nodeErrorDialog.SetText(body, false);
                            _nodeErrorDialog.SetTitleLabel(head);
                        }

                        // GO_TITLE relabels the button and performs a software reset on close, and
                        // GO_HOME calls _GoHome. Otherwise the passed callback runs, and when
                        // there is no callback the dialog only closes.
                        if (errorActionType == RoomSetupErrorAction.GO_TITLE)
                        {
                            _nodeErrorDialog.SetButtonText( Data.SystemText.Get( "System_0006" ), null, null );
                            _nodeErrorDialog.OnClose = () => 
                            { 
                                SoftwareReset.exec(null, false);
                            };
                        }
                        else if (errorActionType == RoomSetupErrorAction.GO_HOME)
                        {
                            _nodeErrorDialog.OnClose = () => 
                            {
                                _GoHome();
                            };
                        }
                        else if (inDialogCloseAction != null)
                        {
                            _nodeErrorDialog.OnClose = () => 
                            { 
                                inDialogCloseAction();
                            };
                        }

                        //エラーダイアログが上にいるRoomSceneではなく別シーン(ロビーシーン）に戻る。
                        UIManager.GetInstance().OnReadyViewScene(true);
                    };

            var systemText = Data.SystemText;
            switch (result)
            {
            // An IDLE result reaching this check is reported with the same texts as a connect
            // error.
            case ConnectRoomResult.CONNECT_ERROR:
            case ConnectRoomResult.IDLE:
                setErrorAction( systemText.Get( "ErrorHeader_0012" ), systemText.Get( "Error_0012" ) );
                return false;
            case ConnectRoomResult.TIMEOUT:
                setErrorAction( systemText.Get( "ErrorHeader_0006" ), systemText.Get( "Error_0006" ) );
                return false;
            // ERROR fails with no dialog from here. The caller still stops its coroutine, and the
            // recovery and reconnect paths also destroy the network.
            case ConnectRoomResult.ERROR:
                return false;
            // SUCCESS, and NONE since it shares that value, pass.
            default:
                return true;
            }
		}

        public bool IsExistNodeErrorDialog()
        {
            // Becomes true from the first error dialog _ResultCheck creates.
            return _nodeErrorDialog != null;
		}

        /// <summary>
        /// エラーポップ出力後にボタンをタップした際の挙動
        /// </summary>
        private void _GoHome()
        {
            // A non-tournament owner first sends a close-room request and moves on when the
            // response arrives. A tournament owner and a visitor move at once, and a watcher moves
            // at once with a success code.
            switch (PositionModeValue)
            {
                case PositionMode.OWNER:
                    if (IsTournament)
                    {
                        _MoveView(Cute.NetworkTask.ResultCode.Error);
                        break;
                    }
                    var closeRoomTask = new OpenRoomBattleCloseRoomTask(this);
                    RoomUIClass.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(closeRoomTask, _MoveView));
                    break;
                case PositionMode.VISITOR:
                    _MoveView(Cute.NetworkTask.ResultCode.Error);
                    break;
                case PositionMode.WATCHER:
                    _MoveView(Cute.NetworkTask.ResultCode.Success);
                    break;
            }
        }

        /// <summary>
        /// エラーポップの後に次の画面を呼び出し
        /// </summary>
        private void _MoveView(Cute.NetworkTask.ResultCode in_ResultCode)
        {
            // Goes to My Page and clears the saved room info, whichever result code arrives.
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
            RoomBase.DestroyMyRoomInfo();
        }

        /// <summary>
        /// ゲストを復帰する為に情報をクリアする
        /// </summary>
        public void ClearRoomRecoveryInfo()
        {
            // OppoCtrl must exist, since its target's history-clear flag is reset here.
            this.RecoveryTask = null;
            OppoCtrl.Target.NeedRoomRecoverHistoryClear = false;
        }

        /// <summary>
        /// 通信でエラーコードを受け取った際の処理
        /// </summary>
        /// <param name="code"></param>
        public void CommonResultCodeError(int code)
        {
            // Codes are ignored while the matching object has stopped the network for an error
            // code. Otherwise the handler for the current position runs, and only a true result
            // forwards the code to the matching object.
            if( MatchingClass.IsStopNetWorkWithErrorCode )
            {
                return;
            }
            bool result = false;
            if(PositionModeValue == PositionMode.WATCHER)
            {
                result = ResultCodeErrorForWatcher(code);
            }
            else
            {
                result = ResultCodeError(code);
            }
            
            if( result )
            {
                MatchingClass.ReceiveResultCodeError( code );
            }
        }

        /// <summary>
        /// 操作者側がエラーを受け取った場合
        /// </summary>
        /// <param name="code"></param>
        private bool ResultCodeError( int code )
        {
            ( OwnCtrl as PlayerControllerForOwn ).StopEscapeRoomReceiveCorutineAndCloseDialog();

            var	systemText = Data.SystemText;
            var result	= (NetworkBattleDefine.ReceiveNodeResultCode)code;
            // The int code is reinterpreted as a node result code. The escape-room coroutine and
            // its dialog on the own controller were already stopped above for any code.
            switch( result )
            {
            // 自分が退室させられた
            case NetworkBattleDefine.ReceiveNodeResultCode.FoundRemovedUserErrorSelf:
                OwnCtrl.OnGatheringErrorCloseOrExitWithDialog( systemText.Get( "ErrorHeader_5304" ), systemText.Get( "Error_5304" ), UIManager.ViewScene.MyPage );
                return true;
            // 相手が退室させられた
            case NetworkBattleDefine.ReceiveNodeResultCode.FoundRemovedUserErrorOppo:
                // An owner force-kicks the opponent and shows the disconnect notice when a room
                // checker exists, then returns false, so the matching object is not told. A
                // non-owner is sent to the Gathering gate or to the Lobby with a dialog.
                if( OwnCtrl.Target.IsOwner )
                {
                    // 自分が部屋主がなら相手を強制退席させる
                    var checker = RoomUIClass.RoomConnectChecker;
                    if( checker != null )
                    {
                        OwnCtrl.ForceKickRoom();
                        checker.SetDispOpponentDisconnect( true );
                        checker.StopAlive();
                    }
                }
                else
                {
                    UIManager.ViewScene scene = IsGathering ? UIManager.ViewScene.GatheringMygate : UIManager.ViewScene.Lobby;
                    OwnCtrl.OnGatheringErrorForceCloseWithDialog( systemText.Get( "Common_0021" ), systemText.Get( "RoomBattle_0026" ), scene );
                    return true;
                }
                return false;
            // ルーム内で時間切れと判定された
            case NetworkBattleDefine.ReceiveNodeResultCode.RoomTimeEndError:
                OwnCtrl.OnGatheringErrorCloseOrExitWithDialog( systemText.Get( "ErrorHeader_5311" ), systemText.Get( "Error_5311" ), UIManager.ViewScene.Gathering );
                return true;
            // 試合が予定時間内に終わらなかった(自分が試合時間オーバー)
            case NetworkBattleDefine.ReceiveNodeResultCode.RoomTornamentOwnTimeEndError:
                OwnCtrl.OnGatheringErrorCloseOrExitWithDialog( systemText.Get( "ErrorHeader_5311" ), systemText.Get( "Gathering_Room_0006" ), UIManager.ViewScene.Gathering );
                return true;
            // 試合が予定時間内に終わらなかった(相手が試合時間オーバー)
            case NetworkBattleDefine.ReceiveNodeResultCode.RoomTornamentOppoTimeEndError:
                OwnCtrl.OnGatheringErrorCloseOrExitWithDialog( systemText.Get( "ErrorHeader_5311" ), systemText.Get( "Gathering_Room_0005" ), UIManager.ViewScene.Gathering );
                return true;
            // 試合終了後の結果遷移が行われない
            case NetworkBattleDefine.ReceiveNodeResultCode.BattleFinishTimeEnd:
                OwnCtrl.OnGatheringErrorCloseOrExitWithDialog( systemText.Get( "ErrorHeader_5311" ), systemText.Get( "Gathering_Room_0007" ), UIManager.ViewScene.Gathering );
                return true;
            default:
                // Any unlisted code sets ERROR, which ends whichever connect loop is waiting.
                // _ResultCheck then fails without a dialog.
                ConnectRoomResultType = ConnectRoomResult.ERROR;
                return true;
            }
        }

        /// <summary>
		/// 観戦者側がエラーを受け取った場合
		/// </summary>
        private bool ResultCodeErrorForWatcher( int code )
        {
            // A watcher removed from the room gets the not-joined gathering error and goes to My
            // Page. A watcher whose room was deleted gets a dialog and goes to Gathering. Both
            // release the network, and any other code returns true with no action.
            var watcher	= OwnCtrl as PlayerControllerForWatching;
            var result	= (NetworkBattleDefine.ReceiveNodeResultCode)code;
            switch( result )
            {
            // 自分が退室させられた
            case NetworkBattleDefine.ReceiveNodeResultCode.FoundRemovedUserErrorWatcher:
                watcher.OnGatheringError( Matching_Room.RESULT_CODE_GATHERING_NOT_JOIN, UIManager.ViewScene.MyPage );
                DestroyRealTimeNetwork();
                return true;
            // ルームが削除されている
            case NetworkBattleDefine.ReceiveNodeResultCode.WatcherInRemovedOwnerRoomError:
                var systemText = Data.SystemText;
                watcher.OnGatheringError(systemText.Get("Common_0021"),systemText.Get( "RoomBattle_0026"), UIManager.ViewScene.Gathering);
                DestroyRealTimeNetwork(); 
                return true;
            default:
                return true;
            }
        }
    }
}

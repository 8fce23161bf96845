/*
 * Turns one chat entry from the server into a typed message object and works out which image
 * assets it needs. The JSON constructor runs Initialize for defaults, then ParseMessageData. That
 * method sets the common fields, calls the parser for the message type, and finally finds the
 * sender in the shared user list by viewer id. Nested classes parse the room, deck-log, winner and
 * tournament-room payloads; the last two look up viewer ids in that same user list. When a payload
 * key is present but null, CloseContent flags the message and drops its payload objects, and
 * GetResourcePathList later reads the type and payloads to collect asset paths.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using static Wizard.Data;
using static Cute.Toolbox;
using Wizard.RoomMatch;

namespace Wizard
{
  // チャットのデータ
  public class ChatMessageInfo
  {
    // チャットタイプ
    public enum eMessageType
    {
      /// <summary>
      /// Values count up from 0 in declaration order and are matched against the server's
      /// message_type integer; INVALID_VALUE is set to -1, so Enum.IsDefined also accepts -1.
      /// </summary>
      NORMAL = 0,                   // 通常のメッセージ
      STAMP,                        // スタンプメッセージ
      DECK,                         // デッキログメッセージ
      JOIN,                         // 加入メッセージ
      LEAVE,                        // 脱退メッセージ
      REPLAY,                       // リプレイメッセージ
      CHANGE_LEADER,                // リーダー交代
      CHANGE_SUB_LEADER,            // サブリーダー交代
      CREATE_GUILD,                 // ギルド作成
      REMOVE,                       // メンバー解雇
      ROOM_MATCH,                   // ルームマッチ
      DESCRIPTION,                  // ギルドの説明文変更
      GATHERING_CREATE,             // 交流会作成
      GATHERING_JOIN,               // 交流会参加
      GATHERING_LEAVE,              // 交流会脱退
      GATHERING_REMOVE,             // 交流会解雇
      GATHERING_BATTLE_START,       // 交流会 戦闘開始
      GATHERING_BATTLE_END,         // 交流会戦闘終了
      GATHERING_TOURNAMENT_ROOM,    // 交流会 参戦登録者のルーム通知
      // ---
      INVALID_VALUE = -1,           // 無効なタイプ
    }

    // 送信者側タイプ
    public enum eTalkerType
    {
      INVALID = 0,                    // 無効な値
      NO_MEMBER,                      // 対象者
      OWN,                            // 自分
      OTHER                           // その他
    }

    //チャットメッセージの表記を閉じているかどうかのフラグ.
    public bool IsCloseContent { get; private set; } = false;
    // メッセージを表示するかどうかのフラグ.
    public bool IsVisibleMessage { get; private set; } = true;
    //送信者側タイプ.
    public eTalkerType TalkerType
    {
      get
      {
        // Starts at INVALID so that any type not listed below, such as INVALID_VALUE, passes
        // through the default case unchanged.
        eTalkerType talker = eTalkerType.INVALID;
        switch (MessageType)
        {
          // 対象者発言
          case eMessageType.JOIN:
          case eMessageType.LEAVE:
          case eMessageType.CHANGE_LEADER:
          case eMessageType.CHANGE_SUB_LEADER:
          case eMessageType.CREATE_GUILD:
          case eMessageType.REMOVE:
          case eMessageType.DESCRIPTION:
          case eMessageType.GATHERING_CREATE:
          case eMessageType.GATHERING_JOIN:
          case eMessageType.GATHERING_LEAVE:
          case eMessageType.GATHERING_REMOVE:
          case eMessageType.GATHERING_BATTLE_START:
          case eMessageType.GATHERING_BATTLE_END:
          case eMessageType.GATHERING_TOURNAMENT_ROOM:
            // System notices are not treated as spoken by a member, whatever ViewerId holds.
            talker = eTalkerType.NO_MEMBER;
            break;

          // 本人 あるいは 他人発言
          case eMessageType.NORMAL:
          case eMessageType.STAMP:
          case eMessageType.DECK:
          case eMessageType.REPLAY:
          case eMessageType.ROOM_MATCH:
            // Compares the sender with the logged-in player; with the type-only constructor
            // ViewerId is 0, so the result is OTHER unless the player's id is also 0.
            if (ViewerId == PlayerStaticData.UserViewerID)
            {
              talker = eTalkerType.OWN;
            }
            else
            {
              talker = eTalkerType.OTHER;
            }
            break;
          default:
            break;
        }

        return talker;
      }
    }
    // 発現者のViewerID.
    public int ViewerId { get; private set; }
    // プレイヤーの情報.
    public ChatUserInfo UserInfo { get; private set; }
    // メッセージID.
    public int MessageId { get; private set; }
    // メッセージタイプ.
    public eMessageType MessageType { get; private set; }
    // メッセージ.
    public string Message { get; private set; }
    // 生成日時(UnixTime).
    public int CreateTime { get; private set; }
    // スタンプ番号.
    public int StampId { get; private set; }
    // リプレイ情報
    public ReplayInfoItem ReplayInfo { get; private set; }
    // デッキ情報
    public DeckLogData DeckInfo { get; private set; }
    // ルームマッチ情報.
    public RoomMatchData RoomData { get; private set; }
    // 交流会勝利者情報リスト.
    public GatheringWinnerUsers GatheringWinnerUsersInfo { get; private set; }
    // 交流会 参戦登録ルーム通知のルーム情報.
    public GatheringTournamentRoomData GatheringTournamentRoom { get; private set; }
    
    // ルームマッチのデータ.
    public class RoomMatchData
    {
      // ルームID.
      public string RoomId { get; private set; }
      // 対戦側パラメータ.
      public BattleParameter BattleParameterInstance { get; private set; }
      // 観戦情報.
      public bool IsWatchEnabled { get; private set; }

      public RoomMatchData( JsonData json )
      {
        // room_id is read as text and the battle parameters are parsed from the same object, so
        // the room JSON must carry both.
        RoomId                = json[ "room_id" ].ToString();
        BattleParameterInstance   = BattleParameter.JsonToBattleParameter( json );
        // Only the integer 1 allows watching; 0 or any other number gives false.
        IsWatchEnabled        = (json[ "is_watch_enabled" ].ToInt() == 1) ? true : false;
      }
    }

    // デッキログメッセージ用情報
    public class DeckLogData
    {
      public int      MessageId { get; private set; }
      public bool     IsAbleDeleteDeck { get; private set; }
      public DeckData DeckData { get; private set; }

      public DeckLogData( JsonData jsonData )
      {
        // The deck is built as a custom deck in the format from deck_format, then filled from the
        // same JSON that also carries message_id and delete_permission_exists.
        Format format       = Data.ParseApiFormat( jsonData[ "deck_format" ].ToInt() );
        this.DeckData       = new DeckData( format, DeckAttributeType.CustomDeck );
        this.DeckData.Initialize( jsonData );
        // The sleeve id is fixed here instead of read from the JSON, and the skin is then reset
        // from the deck's own GetSkinId(true) result.
        this.DeckData.SetDeckSleeveID( 3000011 );
        this.DeckData.SetSkinId( this.DeckData.GetSkinId( true ) );
        MessageId           = jsonData[ "message_id" ].ToInt();
        IsAbleDeleteDeck    = jsonData[ "delete_permission_exists" ].ToBoolean();
      }

      /// <summary>
      /// Builds one DeckLogData per array element in array order; an empty array gives an empty
      /// list.
      /// </summary>
      public static List<DeckLogData> ParseDeckDataList( JsonData jsonDeckList ) 
      {
        List<DeckLogData> deckLogList = new List<DeckLogData>();
        for( int i = 0; i < jsonDeckList.Count; i++ )
        {
          deckLogList.Add( new DeckLogData( jsonDeckList[ i ] ) );
        }
        return deckLogList;
      }

      public static List<DeckData> ConvertDeckDataList( List<DeckLogData> deckLogDataList ) 
      {
        // Projects each log onto its DeckData, keeping order and count.
        return deckLogDataList.ConvertAll( log => log.DeckData );
      }

      public static DeckLogData GetDeckLogDataByDeckId( List<DeckLogData> deckLogDataList, int deckId )
      {
        // Returns the first log whose deck id matches, or null when none does.
        return deckLogDataList.Find( data => data.DeckData.GetDeckID() == deckId );
      }
    }

    /// <summary>
    /// 交流会勝利者リスト.
    /// </summary>
    public class GatheringWinnerUsers
    {
      /// <summary>
      /// 勝利者リスト.
      /// </summary>
      public List<ChatUserInfo> WinnerList { get; private set; } = new List<ChatUserInfo>();

      /// <summary>
      /// message holds comma-separated viewer ids, each looked up in chatUserList; for example
      /// "12,34" yields two entries in that order.
      /// </summary>
      public GatheringWinnerUsers( string message, List<ChatUserInfo> chatUserList )
      {
        // 勝者がいない場合は処理終わり.
        if ( message == "" )
        {
          return;
        }

        var stringIdList = message.Split( ',' );
        foreach ( string stringId in stringIdList )
        {
          // 数値に変換できなかった場合は不正な値.
          int viewerId;
          ChatUserInfo user = null;
          // A part that is not an integer leaves user null; a valid id that is not in chatUserList
          // makes First throw.
          if ( int.TryParse( stringId, out viewerId ) )
          {

            user = chatUserList.First( data => data.ViewerId == viewerId );
          }


          // null も無効な値のため追加.
          WinnerList.Add( user );
        }
      }
    }

    /// <summary>
    /// 交流会 参戦登録ルーム通知のルーム情報
    /// </summary>
    public class GatheringTournamentRoomData
    {
      /// <summary>
      /// ルーム情報
      /// </summary>
      public RoomMatchData RoomData { get; private set; }

      /// <summary>
      /// 参戦者1
      /// </summary>
      public ChatUserInfo User1 { get; private set; }

      /// <summary>
      /// 参戦者2
      /// </summary>
      public ChatUserInfo User2 { get; private set; }

      /// <summary>
      /// 自分のマッチングしたルーム情報か
      /// </summary>
      public bool IsMyselfMathcedRoom
      {
        // True when either participant is the logged-in player; both users are non-null because
        // the constructor's First calls throw rather than return nothing.
        get { return User1.IsMyself() || User2.IsMyself(); }
      }

      public GatheringTournamentRoomData( JsonData jsonData, List<ChatUserInfo> chatUserList )
      {
        // The nested room object gives the room data, while the two viewer ids come from the outer
        // message JSON.
        RoomData = new RoomMatchData( jsonData[ "room" ] );

        int viewerId1 = jsonData[ "viewer_id1" ].ToInt();
        int viewerId2 = jsonData[ "viewer_id2" ].ToInt();

        // First throws if a participant is absent from chatUserList, so both users must be in the
        // list passed to the message constructor.
        User1 = chatUserList.First( data => data.ViewerId == viewerId1 );
        User2 = chatUserList.First( data => data.ViewerId == viewerId2 );

      }
    }

    // コンストラクタ.
    public ChatMessageInfo( eMessageType messageType )
    {
      // Only the type is set; every other field keeps its Initialize default, so UserInfo and all
      // payloads stay null.
      Initialize();

      // 受け取ったタイプを設定.
      MessageType = messageType;
    }

    // コンストラクタ.
    public ChatMessageInfo( JsonData messageData, List<ChatUserInfo> userList )
    {
      // Initialize must run first because ParseMessageData relies on MessageType already being
      // NORMAL when message_type is not a defined value.
      Initialize();

      // データを設定.
      ParseMessageData( messageData, userList );
    }

    // 作成時間のテキスト情報を取得.
    public string GetCreateTimeText()
    {
      // Converts the stored Unix seconds to a DateTime, shifts it to local time, then formats it
      // as elapsed-time text.
      return ConvertTime.DateTimeToAgoText( ConvertTime.ToLocalByDateTime( ConvertTime.UnixTimeToDateTime( CreateTime ) ) );
    }

    // 各パスのリストを取得します.
    public List<string> GetResourcePathList()
    {
      // Type-specific assets are collected first, then the sender's assets, then duplicates are
      // removed.
      List<string> pathList = new List<string>();

      switch ( MessageType )
      {
        case eMessageType.STAMP:
          pathList.Add( ResourcesManager.GetAssetTypePath( StampId.ToString(),
                              global::Cute.ResourcesManager.AssetLoadPathType.Stamp ) );
          break;
        case eMessageType.DECK:
          if ( DeckInfo != null )
          {
            // The stored sleeve id is mapped through GetExistingSleeveId first, and that mapped id
            // drives both the master lookup and the texture path.
            var sleeveId = global::Cute.Toolbox.ResourcesManager.GetExistingSleeveId( this.DeckInfo.DeckData.GetDeckSleeveID() );
            var sleeve = Data.Master.SleeveMgr.Get( sleeveId );
            pathList.Add( ResourcesManager.GetAssetTypePath( sleeveId.ToString(),
                                global::Cute.ResourcesManager.AssetLoadPathType.SleeveTexture ) );
            // プレミア化
            if( sleeve.IsPremiumSleeve )
            {
              // Premium sleeves need extra paths, which the card manager appends to this same list
              // through the ref parameter.
              UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath( ref pathList, sleeve );
            }
            pathList.Add( ResourcesManager.GetAssetTypePath( DeckInfo.DeckData.GetSkinId().ToString(),
                                global::Cute.ResourcesManager.AssetLoadPathType.DeckListTexture ) );
          }
          break;
        case eMessageType.REPLAY:
          if ( ReplayInfo != null )
          {
            if ( UserInfo != null )
            {
              // The sender's small emblem is added only when the sender was found in the user
              // list; the opponent's emblem comes from the replay data itself.
              pathList.Add( ResourcesManager.GetAssetTypePath( UserInfo.EmblemId.ToString(),
                                          global::Cute.ResourcesManager.AssetLoadPathType.Emblem_S ) );
            }
            pathList.Add( ResourcesManager.GetAssetTypePath( ReplayInfo.OpponentEmblemId,
                                        global::Cute.ResourcesManager.AssetLoadPathType.Emblem_S ) );
          }
          break;
        case eMessageType.GATHERING_BATTLE_END:
          // Adds the small emblem of each winner in WinnerList order.
          foreach( var user in GatheringWinnerUsersInfo.WinnerList )
          {
            pathList.Add( ResourcesManager.GetAssetTypePath( user.EmblemId.ToString(),
                          global::Cute.ResourcesManager.AssetLoadPathType.Emblem_S ) );
          }
          break;
        case eMessageType.GATHERING_TOURNAMENT_ROOM:
          if ( GatheringTournamentRoom != null )
          {
            // Both participants contribute their medium emblem and degree resources.
            pathList.AddRange( GatheringTournamentRoom.User1.GetResourcePathList() );
            pathList.AddRange( GatheringTournamentRoom.User2.GetResourcePathList() );
          }
          break;
      }

      // 送信者側　対象者かあるいは、本人 または 他人.
      if ( TalkerType == eTalkerType.OWN || TalkerType == eTalkerType.OTHER )
      {
        if ( UserInfo != null )
        {
          pathList.AddRange( UserInfo.GetResourcePathList() );
        }
      }

      // 重複を削除.
      pathList = pathList.Distinct().ToList();

      return pathList;
    }

    // チャットメッセージを閉じます.
    public void CloseContent()
    {
      // A closed message keeps its type, text and sender but loses its replay, deck, room and
      // tournament-room objects.
      IsCloseContent = true;

      // Memo : それぞれのデータを削除.
      ReplayInfo = null;
      DeckInfo = null;
      RoomData = null;
      GatheringTournamentRoom = null;
    }

    // 初期化.
    private void Initialize()
    {
      // 各値を初期化.
      ViewerId      = 0;
      MessageId     = 0;
      // NORMAL is the fallback type that ParseMessageData keeps when the server sends an undefined
      // message_type.
      MessageType   = eMessageType.NORMAL;
      Message       = null;
      CreateTime    = 0;
      StampId       = 0;
      ReplayInfo    = null;
      DeckInfo      = null;
    }

    // メッセージデータをパースする.
    private void ParseMessageData( JsonData json, List<ChatUserInfo> userList )
    {
      ViewerId    = json[ "viewer_id" ].ToInt();
      MessageId   = json[ "message_id" ].ToInt();

      // 存在するEnumの場合は値を置き換える. 間違えた値が格納されていた場合は NORMAL を格納する.
      int msgType = json[ "message_type" ].ToInt();
      // Only defined enum values replace the default; for example message_type 2 becomes DECK,
      // while 99 leaves NORMAL and its message is then read as plain text.
      if ( System.Enum.IsDefined( typeof( eMessageType ), msgType ) )
      {
        MessageType = (eMessageType)msgType;
      }
      CreateTime  = json[ "create_time" ].ToInt();

      // 各タイプに応じて処理を分岐する.
      switch ( MessageType )
      {
        case eMessageType.NORMAL:
          // The same message field is read three ways: as text for NORMAL, as the stamp number for
          // STAMP, and as the winner id list for GATHERING_BATTLE_END.
          Message = json[ "message" ].ToString();
          break;
        case eMessageType.STAMP:
          StampId = json[ "message" ].ToInt();
          break;
        case eMessageType.REPLAY:
          ParseReplayData( json );
          break;
        case eMessageType.DECK:
          ParseDeckData( json );
          break;
        case eMessageType.ROOM_MATCH:
          ParseRoomMatchData( json );
          break;
        case eMessageType.GATHERING_BATTLE_END:
          GatheringWinnerUsersInfo = new GatheringWinnerUsers( json[ "message" ].ToString(), userList );
          break;
        case eMessageType.GATHERING_TOURNAMENT_ROOM:
          ParseGatheringTournamentRoomData( json, userList );
          break;
        default:
          break;
      }

      // プレイヤー情報を作成.
      SetUserInfo( userList );
    }

    // リプレイ記録データをパースする.
    private void ParseReplayData( JsonData json )
    {
      // A missing replay key just leaves ReplayInfo null and the message open; only a key present
      // with a null value closes it.
      if ( !json.Keys.Contains( "replay" ) )
      {
        return;
      }

      // リプレイ情報を作成する.
      JsonData replayJson = json[ "replay" ];
      if ( replayJson == null )
      {
        ReplayInfo = null;

        // Memo : データ自体が削除されている場合は「このコンテンツは削除されています」と表示するため閉じる.
        CloseContent();
        return;
      }

      ReplayInfo = new ReplayInfoItem( replayJson );
    }

    // デッキログデータをパースする.
    private void ParseDeckData( JsonData json )
    {
      // Same rule as replays: no deck key leaves DeckInfo null, while a null deck value closes the
      // message.
      if ( !json.Keys.Contains( "deck" ) )
      {
        return;
      }

      JsonData deckJson = json[ "deck" ];
      if ( deckJson == null )
      {
        DeckInfo = null;

        CloseContent();
        return;
      }

      DeckInfo = new DeckLogData( deckJson );
    }

    // ルームマッチ情報のパースをする.
    private void ParseRoomMatchData( JsonData json )
    {
      // No room key leaves RoomData null and the message open; a null room closes it.
      if ( !json.Keys.Contains( "room" ) )
      {
        return;
      }

      JsonData roomJson = json[ "room" ];
      if ( roomJson == null )
      {
        RoomData = null;

        CloseContent();
        return;
      }
      RoomData = new RoomMatchData( roomJson );
    }

    //交流会参加登録ルーム情報のパース
    private void ParseGatheringTournamentRoomData( JsonData json, List<ChatUserInfo> userList )
    {
      if ( !json.Keys.Contains( "room" ) ) { return; }

      // Visibility is set before the null check, so even a removed room is visible only to its two
      // participants; with player id 100 and viewer ids 100 and 200 it stays visible.
      IsVisibleMessage = json[ "viewer_id1" ].ToInt() == PlayerStaticData.UserViewerID || json[ "viewer_id2" ].ToInt() == PlayerStaticData.UserViewerID;

      if ( json[ "room" ] == null )
      {
        GatheringTournamentRoom = null;
        CloseContent();
        return;
      }
      // The whole message JSON is passed so the nested class can read both the room and the two
      // viewer ids.
      GatheringTournamentRoom = new GatheringTournamentRoomData( json, userList );
    }

    // チャットユーザー情報を検索してセットする.
    private void SetUserInfo( List<ChatUserInfo> userList )
    {
      // List.Find returns null when no user has this ViewerId, so UserInfo may be null for any
      // message type.
      UserInfo = userList.Find( x => x.ViewerId == ViewerId );
    }
  }
}

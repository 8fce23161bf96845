using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard
{
  /// <summary>
  /// One page of a chat log as the messages API answers it: the members who spoke, the messages
  /// (oldest first), which of them are shown, how long to wait before polling again, and for a
  /// tournament gathering the room the player was matched into.
  /// </summary>
  public class ChatInfo
  {
    public const string KEY_USER_LIST = "user_list";
    public const string KEY_MESSAGE_LIST = "message_list";
    public const string KEY_WAIT_INTERVAL = "wait_interval";
    public const string KEY_MATCHED_ROOM = "matched_room";

    public List<ChatUserInfo> UserList { get; private set; } = new List<ChatUserInfo>();

    public List<ChatMessageInfo> MessageList { get; private set; } = new List<ChatMessageInfo>();

    // Messages with nothing to show (e.g. a battle notice between two other members) stay in
    // MessageList for the paging but not here.
    public List<ChatMessageInfo> VisibleMessageList { get; private set; } = new List<ChatMessageInfo>();

    public bool IsIncludeInvisibleMessage
    {
      get { return MessageList.Count != VisibleMessageList.Count; }
    }

    // Seconds until the next poll; 0 stops polling.
    public int WaitInterval { get; private set; }

    public GatheringMatchedRoom GatheringMatchedRoom { get; private set; } = new GatheringMatchedRoom();

    public ChatInfo( JsonData data )
    {
      if ( data == null || !data.IsObject )
      {
        return;
      }

      if ( data.ContainsKey( KEY_USER_LIST ) && data[ KEY_USER_LIST ] != null && data[ KEY_USER_LIST ].IsArray )
      {
        for ( int i = 0; i < data[ KEY_USER_LIST ].Count; i++ )
        {
          UserList.Add( new ChatUserInfo( data[ KEY_USER_LIST ][ i ] ) );
        }
      }

      if ( data.ContainsKey( KEY_MESSAGE_LIST ) && data[ KEY_MESSAGE_LIST ] != null && data[ KEY_MESSAGE_LIST ].IsArray )
      {
        for ( int i = 0; i < data[ KEY_MESSAGE_LIST ].Count; i++ )
        {
          MessageList.Add( new ChatMessageInfo( data[ KEY_MESSAGE_LIST ][ i ], UserList ) );
        }
      }
      // Oldest first, whatever order the server sent.
      MessageList = MessageList.OrderBy( m => m.MessageId ).ToList();
      VisibleMessageList = MessageList.Where( m => m.IsVisibleMessage ).ToList();

      if ( data.ContainsKey( KEY_WAIT_INTERVAL ) && data[ KEY_WAIT_INTERVAL ] != null )
      {
        WaitInterval = int.Parse( data[ KEY_WAIT_INTERVAL ].ToString() );
      }

      if ( data.ContainsKey( KEY_MATCHED_ROOM ) && data[ KEY_MATCHED_ROOM ] != null )
      {
        GatheringMatchedRoom = new GatheringMatchedRoom( data[ KEY_MATCHED_ROOM ] );
      }
    }
  }
}

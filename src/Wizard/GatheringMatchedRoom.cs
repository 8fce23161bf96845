using LitJson;

namespace Wizard
{
  /// <summary>
  /// The room a tournament gathering matched the player into, as the chat answer carries it;
  /// without one the player is not matched yet.
  /// </summary>
  public class GatheringMatchedRoom
  {
    public string RoomId { get; private set; } = "";

    public bool IsMatched
    {
      get { return !string.IsNullOrEmpty( RoomId ); }
    }

    public GatheringMatchedRoom()
    {
    }

    public GatheringMatchedRoom( JsonData data )
    {
      if ( data != null && data.IsObject && data.ContainsKey( "room_id" ) && data[ "room_id" ] != null )
      {
        RoomId = data[ "room_id" ].ToString();
      }
    }
  }
}

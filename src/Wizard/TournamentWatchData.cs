namespace Wizard
{
	/// <summary>A tournament match that has a room: the room to watch and its two players.</summary>
	public class TournamentWatchData
	{
		public int RoomId;
		public int ViewerId0;
		public int ViewerId1;
	}
}

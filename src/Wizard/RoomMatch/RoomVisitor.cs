namespace Wizard.RoomMatch
{
	/// <summary>
	/// The visitor's seat: never the owner; its deck is the one selected on the seat.
	/// </summary>
	public class RoomVisitor : Player
	{
		public override bool IsOwner
		{
			get { return false; }
		}
	}
}

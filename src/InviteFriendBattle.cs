/// <summary>
/// Holds a room id and the battle parameters for a friend battle invite.
/// </summary>
public class InviteFriendBattle : HeaderData
{
	public string RoomId { get; set; }

	public Wizard.BattleParameter BattleParameterInstance { get; set; }
}

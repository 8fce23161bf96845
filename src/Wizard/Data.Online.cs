using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The holders of Data whose types the online screens define; each is replaced or refilled by the
	/// task that reads its answer.
	/// </summary>
	public partial class Data
	{
		public static DoMatchingData DoMatchingDetail = new DoMatchingData();
		public static FriendInfo FriendInfo = new FriendInfo();
		public static InitializeRoomBattle InitializeRoomBattle = new InitializeRoomBattle();
		public static InviteFriendBattle InviteFriendBattle = new InviteFriendBattle();
		public static RoomTwoPickBeforeBattleInfo RoomTwoPickBeforeBattleInfo = new RoomTwoPickBeforeBattleInfo();
		public static RoomTwoPickInfo RoomTwoPickInfo = new RoomTwoPickInfo();
		public static RoomTwoPickMultiDeckInfo RoomTwoPickMultiDeckInfo = new RoomTwoPickMultiDeckInfo();
	}
}

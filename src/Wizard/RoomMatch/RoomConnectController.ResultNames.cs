namespace Wizard.RoomMatch
{
	public partial class RoomConnectController
	{
		/// <summary>
		/// The connect result under the names that the gathering and guild chat screens use: NONE
		/// (no error) is a successful connection.
		/// </summary>
		public static class ResultRoomType
		{
			public const ConnectRoomResult NONE = ConnectRoomResult.SUCCESS;
		}

		public static class ConnectRoomResultTypes
		{
			public const ConnectRoomResult Success = ConnectRoomResult.SUCCESS;
		}
	}
}

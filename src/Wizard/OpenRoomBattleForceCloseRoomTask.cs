using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// Releases the room whatever state it is in (force_release_room of the room kind), used when
	/// the owner leaves while a guest is still inside or the guest has vanished.
	/// </summary>
	public class OpenRoomBattleForceCloseRoomTask : BaseTask
	{
		public class OpenRoomBattleForceCloseRoomTaskParam : BaseParam
		{
			public string room_id;
		}

		public bool IsSuccess { get; private set; }

		public OpenRoomBattleForceCloseRoomTask(RoomConnectController roomConnectController)
		{
			if (roomConnectController.IsConvention)
			{
				type = ApiType.Type.EventRoomForceClose;
			}
			else if (roomConnectController.IsGathering)
			{
				type = ApiType.Type.GatheringRoomForceCloseRoom;
			}
			else
			{
				type = ApiType.Type.OpenRoomForceClose;
			}
			var param = new OpenRoomBattleForceCloseRoomTaskParam();
			param.room_id = roomConnectController.RoomID;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			IsSuccess = result == ReturnCodeDef.Success;
			return result;
		}
	}
}

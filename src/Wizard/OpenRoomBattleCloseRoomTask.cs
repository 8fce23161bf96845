using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// The owner closes the room: the close API of the room kind (convention, gathering or open
	/// room) with the room's id.
	/// </summary>
	public class OpenRoomBattleCloseRoomTask : BaseTask
	{
		public class OpenRoomBattleCloseRoomTaskParam : BaseParam
		{
			public string room_id;
		}

		public bool IsSuccess { get; private set; }

		public OpenRoomBattleCloseRoomTask(RoomConnectController roomConnectController)
		{
			if (roomConnectController.IsConvention)
			{
				type = ApiType.Type.EventRoomBattleCloseRoom;
			}
			else if (roomConnectController.IsGathering)
			{
				type = ApiType.Type.GatheringRoomCloseRoom;
			}
			else
			{
				type = ApiType.Type.OpenRoomBattleCloseRoom;
			}
			var param = new OpenRoomBattleCloseRoomTaskParam();
			param.room_id = roomConnectController.RoomID;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			// room_result 1 is a closed room; an answer without it counts as closed too.
			LitJson.JsonData data = ResponseData["data"];
			IsSuccess = !data.IsObject || !data.Keys.Contains("room_result") || data["room_result"].ToInt() == 1;
			return result;
		}
	}
}

using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// The owner puts the guest out of the room without the guest's answer (the guest no longer
	/// answers): force_kick_room of the room kind.
	/// </summary>
	public class OpenRoomBattleForceKickRoomTask : BaseTask
	{
		public class OpenRoomBattleForceKickRoomTaskParam : BaseParam
		{
			public string room_id;
		}

		public bool IsSuccess { get; private set; }

		public OpenRoomBattleForceKickRoomTask(RoomConnectController roomConnectController)
		{
			if (roomConnectController.IsConvention)
			{
				type = ApiType.Type.EventRoomBattleForceKickRoom;
			}
			else if (roomConnectController.IsGathering)
			{
				bool isTournament = roomConnectController.IsTournament;
				type = isTournament ? ApiType.Type.GatheringRoomForceKickRoomForTournament : ApiType.Type.GatheringRoomForceKickRoom;
			}
			else
			{
				type = ApiType.Type.OpenRoomBattleForceKickRoom;
			}
			var param = new OpenRoomBattleForceKickRoomTaskParam();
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
			LitJson.JsonData data = ResponseData["data"];
			IsSuccess = !data.IsObject || !data.Keys.Contains("room_result") || data["room_result"].ToInt() == 1;
			return result;
		}
	}
}

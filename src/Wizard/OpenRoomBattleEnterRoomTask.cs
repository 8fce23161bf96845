namespace Wizard
{
	/// <summary>
	/// A guest enters an open room by its id (open_room/enter_room); the opponent and the battle
	/// are read by BaseRoomBattleEnterRoomTask.
	/// </summary>
	public class OpenRoomBattleEnterRoomTask : BaseRoomBattleEnterRoomTask
	{
		public class OpenRoomBattleEnterRoomTaskParam : BaseParam
		{
			public string room_id;
		}

		public OpenRoomBattleEnterRoomTask()
		{
			type = ApiType.Type.OpenRoomBattleEnterRoom;
		}

		public void SetParameter(string roomId)
		{
			var param = new OpenRoomBattleEnterRoomTaskParam();
			param.room_id = roomId;
			Params = param;
		}
	}
}

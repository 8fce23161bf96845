namespace Wizard
{
	/// <summary>
	/// The score of a gathering room's multi-deck match so far (gathering_room/get_score), read as
	/// the other rooms' histories are.
	/// </summary>
	public class GatheringRoomGetHistoryTask : RoomBattleGetHistoryTaskBase
	{
		public class GatheringRoomGetHistoryTaskParam : BaseParam
		{
			public string room_id;
		}

		public GatheringRoomGetHistoryTask()
		{
			type = ApiType.Type.GatheringRoomGetHistory;
		}

		public void SetParameter(string roomId)
		{
			var param = new GatheringRoomGetHistoryTaskParam();
			param.room_id = roomId;
			Params = param;
		}
	}
}

namespace Wizard
{
	/// <summary>
	/// Asks to watch a gathering room (gathering_room/watch_room), sending the stage-off
	/// preferences as the open room's watch does; the room's battle is read by the base.
	/// </summary>
	public class GatheringRoomWatchRoomTask : RoomBattleWatchTaskBase
	{
		public GatheringRoomWatchRoomTask()
		{
			type = ApiType.Type.GatheringRoomWatchRoom;
		}

		public void SetParameter(string roomId)
		{
			var param = new OpenRoomBattleWatchTask.OpenRoomBattleWatchTaskParam();
			param.room_id = roomId;
			param.excluded_field_id_list = PlayerPrefsWrapper.CreateServerSendStageOffList();
			param.use_stage_select = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.USE_OFF_STAGE);
			Params = param;
		}
	}
}

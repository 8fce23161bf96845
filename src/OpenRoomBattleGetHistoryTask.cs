/*
 * Open-room variant of the room history request, sending only the room id; response parsing,
 * including both result maps, comes from the base task.
 */
using Wizard;

/// <summary>
/// オープンルーム用のルームバトルの終了状態を取得する
/// </summary>
public class OpenRoomBattleGetHistoryTask : RoomBattleGetHistoryTaskBase
{
	public OpenRoomBattleGetHistoryTask()
	{
		type = ApiType.Type.OpenRoomMultiGetHistory;
	}

	public void SetParameter(string roomID)
	{
		OpenRoomBattleGetHistoryTaskParam param = new OpenRoomBattleGetHistoryTaskParam();
		param.room_id = roomID;
		Params = param;
	}

	public class OpenRoomBattleGetHistoryTaskParam : BaseParam
	{
		public string room_id;
	}
}

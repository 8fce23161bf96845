/*
 * Tournament variant of the room history request: the constructor selects the tournament API type
 * and SetParameter sends the room and tournament ids; response parsing is inherited from the base
 * task.
 */
using Wizard;

/// <summary>
/// 大会専用のルームバトルの終了状態を取得する
/// </summary>
public class ConventionRoomBattleGetHistoryTask : RoomBattleGetHistoryTaskBase
{
	public ConventionRoomBattleGetHistoryTask()
	{
		type = ApiType.Type.ConventionRoomGetHistory;
	}

	public void SetParameter(string roomID, string conventionId)
	{
		ConventionRoomBattleGetHistoryTaskParam param = new ConventionRoomBattleGetHistoryTaskParam();
		param.room_id = roomID;
		param.tournament_id = conventionId;
		Params = param;
	}

	public class ConventionRoomBattleGetHistoryTaskParam : BaseParam
	{
		public string room_id;

		//ConventionSelectProgress.Convention.IdをString型に変換して利用
		public string tournament_id;
	}
}

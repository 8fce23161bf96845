/*
 * Leaves a room. The constructor picks the endpoint from the controller's room kind, and gathering
 * rooms split further into tournament and non-tournament. SetParameter supplies the room id. Parse
 * records the server's reason and whether the leave succeeded.
 */
using LitJson;
using Wizard.RoomMatch;

namespace Wizard
{
	public class OpenRoomBattleLeaveRoomTask : BaseTask
	{
		/// <summary>
		/// Only two values are named. Any other server code is cast in as an unnamed enum value.
		/// </summary>
		public enum ResultReasonType
		{
			INVALID_VALUE = -1,
			CLOSED_ROOM = 9
		}

		public class OpenRoomBattleLeaveRoomTaskParam : BaseParam
		{
			public string room_id;
		}

		public ResultReasonType ResultReason { get; set; }

		public bool IsSuccess { get; private set; }

		public OpenRoomBattleLeaveRoomTask(RoomConnectController roomConnectController)
		{
			if (roomConnectController.IsConvention)
			{
				type = ApiType.Type.EventRoomBattleLeaveRoom;
			}
			else if (roomConnectController.IsGathering)
			{
				if (IsTournamentGathering(roomConnectController))
				{
					type = ApiType.Type.GatheringRoomLeaveRoomForTournament;
				}
				else
				{
					type = ApiType.Type.GatheringRoomLeaveRoom;
				}
			}
			else
			{
				type = ApiType.Type.OpenRoomBattleLeaveRoom;
			}
			// Stays INVALID_VALUE unless the response carries result_reason.
			ResultReason = ResultReasonType.INVALID_VALUE;
		}

		/// <summary>
		/// The room UI's tournament flag decides first. Otherwise, the auto-join info's rule type
		/// decides. With neither available, the result is false.
		/// </summary>
		private bool IsTournamentGathering(RoomConnectController roomConnectController)
		{
			GatheringAutoJoinTaskInfo gatheringAutoJoinTaskInfo = roomConnectController.GatheringAutoJoinTaskInfo;
			if (roomConnectController.RoomUIClass != null && roomConnectController.RoomUIClass.IsTournament)
			{
				return roomConnectController.RoomUIClass.IsTournament;
			}
			if (gatheringAutoJoinTaskInfo != null && gatheringAutoJoinTaskInfo.GatheringInfo.Rule.Type == GatheringRule.eType.TOURNAMENT)
			{
				return true;
			}
			return false;
		}

		public void SetParameter(string room_id)
		{
			OpenRoomBattleLeaveRoomTaskParam openRoomBattleLeaveRoomTaskParam = new OpenRoomBattleLeaveRoomTaskParam();
			openRoomBattleLeaveRoomTaskParam.room_id = room_id;
			Params = openRoomBattleLeaveRoomTaskParam;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			// room_result is read only when data holds result_reason, so IsSuccess stays false
			// otherwise.
			if (ResponseData.Keys.Contains("data"))
			{
				JsonData data = ResponseData["data"];
				if (data.Keys.Contains("result_reason"))
				{
					ResultReason = (ResultReasonType)data["result_reason"].ToInt();
					if (ResponseData["data"]["room_result"].ToInt() == 1)
					{
						IsSuccess = true;
					}
				}
			}
			return result;
		}
	}
}

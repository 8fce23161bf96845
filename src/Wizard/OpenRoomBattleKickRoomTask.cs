/*
 * Sends a kick-room request on the convention, gathering or plain open-room endpoint, checked in
 * that order from the controller's flags. IsSuccess becomes true only when room_result is 1.
 */
using Wizard.RoomMatch;

namespace Wizard
{
	public class OpenRoomBattleKickRoomTask : BaseTask
	{
		public bool IsSuccess { get; private set; }

		public OpenRoomBattleKickRoomTask(RoomConnectController roomConnectController)
		{
			if (roomConnectController.IsConvention)
			{
				type = ApiType.Type.EventRoomBattleKickRoom;
			}
			else if (roomConnectController.IsGathering)
			{
				type = ApiType.Type.GatheringRoomKickRoom;
			}
			else
			{
				type = ApiType.Type.OpenRoomBattleKickRoom;
			}
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			// Any other room_result, or a failed base parse, leaves IsSuccess false.
			if (ResponseData["data"]["room_result"].ToInt() == 1)
			{
				IsSuccess = true;
			}
			return result;
		}
	}
}

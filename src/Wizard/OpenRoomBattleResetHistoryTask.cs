/*
 * Asks the server to reset the room's battle history, using the convention, gathering or open-room
 * endpoint. There is no Parse override, so the response gets only the base task handling.
 */
using Wizard.RoomMatch;

namespace Wizard
{
	public class OpenRoomBattleResetHistoryTask : BaseTask
	{
		public class OpenRoomBattleResetHistoryTaskParam : BaseParam
		{
			public int is_deck_reset;
		}

		public OpenRoomBattleResetHistoryTask(RoomConnectController roomConnectController)
		{
			if (roomConnectController.IsConvention)
			{
				type = ApiType.Type.EventRoomMultiResetHistory;
			}
			else if (roomConnectController.IsGathering)
			{
				type = ApiType.Type.GatheringRoomInitializeRoomBattleHistory;
			}
			else
			{
				type = ApiType.Type.OpenRoomMultiResetHistory;
			}
		}

		public void SetParameter(bool is_rematch)
		{
			OpenRoomBattleResetHistoryTaskParam openRoomBattleResetHistoryTaskParam = new OpenRoomBattleResetHistoryTaskParam();
			// Sends 1 when is_rematch is true and 0 otherwise.
			openRoomBattleResetHistoryTaskParam.is_deck_reset = (is_rematch ? 1 : 0);
			Params = openRoomBattleResetHistoryTaskParam;
		}
	}
}

/*
 * Registers the chosen deck number for a room battle on the convention, gathering or open-room
 * endpoint. SetParameter must supply deck_no before sending. Parse adds nothing beyond the base
 * task.
 */
using Wizard.RoomMatch;

namespace Wizard
{
	public class OpenRoomBattleSetDeckTask : BaseTask
	{
		public class OpenRoomBattleSetDeckTaskParam : BaseParam
		{
			public int deck_no;
		}

		public OpenRoomBattleSetDeckTask(RoomConnectController roomConnectController)
		{
			if (roomConnectController.IsConvention)
			{
				type = ApiType.Type.EventRoomBattleSetDeck;
			}
			else if (roomConnectController.IsGathering)
			{
				type = ApiType.Type.GatheringRoomBattleSetDeck;
			}
			else
			{
				type = ApiType.Type.OpenRoomBattleSetDeck;
			}
		}

		public void SetParameter(int deck_no)
		{
			OpenRoomBattleSetDeckTaskParam openRoomBattleSetDeckTaskParam = new OpenRoomBattleSetDeckTaskParam();
			openRoomBattleSetDeckTaskParam.deck_no = deck_no;
			Params = openRoomBattleSetDeckTaskParam;
		}

		protected override int Parse()
		{
			return base.Parse();
		}
	}
}

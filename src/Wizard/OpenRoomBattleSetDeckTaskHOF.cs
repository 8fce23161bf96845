/*
 * Sends a deck number to the OpenRoomSetDeckHof endpoint. Unlike the controller-based set-deck
 * tasks, its endpoint is fixed and needs no room kind.
 */
namespace Wizard
{
	public class OpenRoomBattleSetDeckTaskHOF : BaseTask
	{
		public class OpenRoomBattleSetDeckTaskHOFParam : BaseParam
		{
			public int deck_no;
		}

		public OpenRoomBattleSetDeckTaskHOF()
		{
			type = ApiType.Type.OpenRoomSetDeckHof;
		}

		public void SetParameter(int deck_no)
		{
			OpenRoomBattleSetDeckTaskHOFParam openRoomBattleSetDeckTaskHOFParam = new OpenRoomBattleSetDeckTaskHOFParam();
			openRoomBattleSetDeckTaskHOFParam.deck_no = deck_no;
			Params = openRoomBattleSetDeckTaskHOFParam;
		}

		protected override int Parse()
		{
			return base.Parse();
		}
	}
}

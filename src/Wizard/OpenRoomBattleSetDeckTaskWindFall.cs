/*
 * Sends a deck number to the fixed OpenRoomSetDeckWindFall endpoint. Parse only returns the base
 * task's result, adding no handling of its own.
 */
namespace Wizard
{
	public class OpenRoomBattleSetDeckTaskWindFall : BaseTask
	{
		public class OpenRoomBattleSetDeckTaskWindFallParam : BaseParam
		{
			public int deck_no;
		}

		public OpenRoomBattleSetDeckTaskWindFall()
		{
			type = ApiType.Type.OpenRoomSetDeckWindFall;
		}

		public void SetParameter(int deck_no)
		{
			OpenRoomBattleSetDeckTaskWindFallParam openRoomBattleSetDeckTaskWindFallParam = new OpenRoomBattleSetDeckTaskWindFallParam();
			openRoomBattleSetDeckTaskWindFallParam.deck_no = deck_no;
			Params = openRoomBattleSetDeckTaskWindFallParam;
		}

		protected override int Parse()
		{
			return base.Parse();
		}
	}
}

/*
 * Avatar-format variant of the set-deck request. It has no convention branch: gathering rooms use
 * the gathering set-deck endpoint, and all others use OpenRoomSetDeckAvatar.
 */
using Wizard.RoomMatch;

namespace Wizard
{
	public class OpenRoomBattleSetDeckTaskAvatar : BaseTask
	{
		public class OpenRoomBattleSetDeckTaskAvatarParam : BaseParam
		{
			public int deck_no;
		}

		public OpenRoomBattleSetDeckTaskAvatar(RoomConnectController roomConnectController)
		{
			if (roomConnectController.IsGathering)
			{
				type = ApiType.Type.GatheringRoomBattleSetDeck;
			}
			else
			{
				type = ApiType.Type.OpenRoomSetDeckAvatar;
			}
		}

		public void SetParameter(int deck_no)
		{
			OpenRoomBattleSetDeckTaskAvatarParam openRoomBattleSetDeckTaskAvatarParam = new OpenRoomBattleSetDeckTaskAvatarParam();
			openRoomBattleSetDeckTaskAvatarParam.deck_no = deck_no;
			Params = openRoomBattleSetDeckTaskAvatarParam;
		}

		protected override int Parse()
		{
			return base.Parse();
		}
	}
}

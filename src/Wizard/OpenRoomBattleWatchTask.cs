/*
 * Requests to watch a room battle. SetParameter sends the room id together with the stage
 * preferences stored in PlayerPrefsWrapper. After a successful base parse, Parse reads the room
 * owner's sleeve id from owner_info.
 */
using System.Collections.Generic;

namespace Wizard
{
	public class OpenRoomBattleWatchTask : RoomBattleWatchTaskBase
	{
		public class OpenRoomBattleWatchTaskParam : BaseParam
		{
			public string room_id;

			public List<int> excluded_field_id_list;

			public int use_stage_select;
		}

		public long OwnerSleeveIdForTwoPick { get; private set; }

		public OpenRoomBattleWatchTask()
		{
			type = ApiType.Type.OpenRoomBattleWatch;
		}

		public void SetParameter(string room_id)
		{
			OpenRoomBattleWatchTaskParam openRoomBattleWatchTaskParam = new OpenRoomBattleWatchTaskParam();
			openRoomBattleWatchTaskParam.room_id = room_id;
			openRoomBattleWatchTaskParam.excluded_field_id_list = PlayerPrefsWrapper.CreateServerSendStageOffList();
			// The stored USE_OFF_STAGE value is sent as is, alongside the list of excluded stage
			// ids.
			openRoomBattleWatchTaskParam.use_stage_select = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.USE_OFF_STAGE);
			Params = openRoomBattleWatchTaskParam;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			// Read on every successful response, whatever the battle type.
			OwnerSleeveIdForTwoPick = ResponseData["data"]["owner_info"]["sleeveId"].ToLong();
			return result;
		}
	}
}

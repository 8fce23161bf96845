/*
 * Asks the server for one room's data by room id and, once the answer parses, hands its data field
 * as a dictionary to Data.RoomTwoPickMultiDeckInfo.SetDeckList; SetParameter must run before the
 * task is sent.
 */
using System.Collections.Generic;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// The decks a two-pick multi-deck room has played so far (battle_result_list), into
	/// Data.RoomTwoPickMultiDeckInfo.
	/// </summary>
	public class OpenRoom2PickMultiBattleDeckListTask : BaseTask
	{
		public class RoomIdParam : BaseParam
		{
			public string room_id;
		}

		public OpenRoom2PickMultiBattleDeckListTask()
		{
			type = ApiType.Type.OpenRoom2PickMultiBattleDeckList;
		}

		public void SetParameter(string roomId)
		{
			Params = new RoomIdParam { room_id = roomId };
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			// On a failed parse the stored deck list is left untouched.
			if (ret != eERRCODE_SUCCESS)
			{
				return ret;
			}
			// The data is written back to JSON and read again by MiniJSON; if it is not a JSON
			// object, the cast gives null.
			Data.RoomTwoPickMultiDeckInfo.SetDeckList(MiniJSON.Json.Deserialize(ResponseData[data_str].ToJson()) as Dictionary<string, object>);
			return ret;
		}
	}
}

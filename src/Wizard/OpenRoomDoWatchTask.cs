/*
 * Sends a room id to the OpenRoomDoWatch endpoint. Parse returns early when the base parse fails
 * and otherwise returns the base parse result.
 */
namespace Wizard
{
	public class OpenRoomDoWatchTask : RoomDoWatchTaskBase
	{
		public class OpenRoomDoWatchTaskParam : BaseParam
		{
			public string room_id;
		}

		public OpenRoomDoWatchTask()
		{
			type = ApiType.Type.OpenRoomDoWatch;
		}

		public void SetParameter(string roomId)
		{
			OpenRoomDoWatchTaskParam openRoomDoWatchTaskParam = new OpenRoomDoWatchTaskParam();
			openRoomDoWatchTaskParam.room_id = roomId;
			Params = openRoomDoWatchTaskParam;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			return base.Parse();
		}
	}
}

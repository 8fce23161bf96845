/*
 * Enters a gathering room by room id; after the shared enter-room parse it reads room_id and
 * display_room_id into its own properties.
 */
namespace Wizard
{
    public class GatheringRoomEnterRoomTask : BaseRoomBattleEnterRoomTask
    {
        public string RoomId { get; private set; }
        public string DisplayRoomId { get; private set; }

        public GatheringRoomEnterRoomTask()
        {
            type = ApiType.Type.GatheringRoomEnterRoom;
        }

        public void SetParameter(string roomId)
        {
            var param = new GatheringEnterRoomTaskParam();
            param.room_id = roomId;
            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            // Both keys are required whatever result_reason says, since the base Parse returns
            // success even when entry was refused.
            var responseData = ResponseData["data"];
            RoomId = responseData["room_id"].ToString();
            DisplayRoomId = responseData["display_room_id"].ToString();

            return ret;
        }

        public class GatheringEnterRoomTaskParam : BaseParam
        {
            public string room_id;
        }
    }
}

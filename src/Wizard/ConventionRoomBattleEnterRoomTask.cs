/*
 * Enters a convention room by room and tournament id; after the shared enter-room parse it also
 * reads room_id and display_room_id.
 */
namespace Wizard
{
    public class ConventionRoomBattleEnterRoomTask : BaseRoomBattleEnterRoomTask
    {
        public string RoomID { get; private set; }
        public string DisplayRoomID { get; private set; }
        public ConventionRoomBattleEnterRoomTask()
        {
            type = ApiType.Type.EventRoomBattleEnterRoom;
        }

        /// <summary>
        /// Both ids are sent as given; nothing is validated here.
        /// </summary>
        public void SetParameter(string room_id, string conventionId)
        {
            var param = new ConventionRoomBattleEnterRoomTaskParam();
            param.room_id = room_id;
            param.tournament_id = conventionId;
            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            // Reached only on success but independent of result_reason, so both keys must be
            // present even when the base class skipped the opponent fields.
            var responseData = ResponseData["data"];
            RoomID = responseData["room_id"].ToString();
            DisplayRoomID = responseData["display_room_id"].ToString();

            return ret;
        }
        public class ConventionRoomBattleEnterRoomTaskParam : BaseParam
        {
            public string room_id;
            public string tournament_id;
        }
    }
}

/*
 * Creates a gathering room and writes its room ids and guild-invite flag into the
 * RoomConnectController given to the constructor, then saves the node server URL.
 */
using Wizard.RoomMatch;

namespace Wizard
{
    public class GatheringRoomCreateRoomTask : BaseRoomBattleCreateRoomTask
    {
        protected RoomConnectController _room;
        public GatheringRoomCreateRoomTask(RoomConnectController room)
        {
            type = ApiType.Type.GatheringRoomCreateRoom;
            _room = room;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            var responseData = ResponseData["data"];
            // All four keys are read unconditionally, so each must be present in a successful
            // response.
            _room.RoomID = responseData["room_id"].ToString();
            _room.DisplayRoomID = responseData["display_room_id"].ToString();
            _room.IsEnableGuildInviteButton = responseData["is_invitation_user"].ToBoolean();
            Cute.CustomPreference.SetNodeServerURL(responseData["node_server_url"].ToString());

            return ret;
        }
    }
}

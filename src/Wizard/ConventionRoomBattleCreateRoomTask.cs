/*
 * Creates a convention room. SetParameter packs the tournament id, room type, friend-watch flag
 * and rematch flag. Parse, after the base class has recorded battle_id, writes the room ids into
 * the RoomConnectController passed to the constructor and saves the node server URL.
 */
using Wizard.RoomMatch;

namespace Wizard
{
    public class ConventionRoomBattleCreateRoomTask : BaseRoomBattleCreateRoomTask
    {
        /// <summary>
        /// Receives the room ids on parse; the object handed to the constructor is written to
        /// directly.
        /// </summary>
        protected RoomConnectController _room;
        public ConventionRoomBattleCreateRoomTask(RoomConnectController room)
        {
            type = ApiType.Type.EventRoomBattleCreateRoom;
            _room = room;
        }

        /// <summary>
        /// パラメータ設定
        /// </summary>
        public void SetParameter(string conventionId, int roomType, int can_friend_watch, bool enableRematch)
        {
            var param = new ConvantionRoomBattleCreateRoomTaskParam();
            param.tournament_id = conventionId;
            param.room_type = roomType;
            param.can_friend_watch = can_friend_watch;
            // The rematch flag is sent as 1 or 0.
            param.is_retry_battle = enableRematch ? 1 : 0;
            Params = param;
        }

        /// <summary>
        /// レスポンスデータのパース
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }
            var responseData = ResponseData["data"];
            _room.RoomID = responseData["room_id"].ToString();
            // display_room_id is optional; when missing the controller keeps its earlier
            // DisplayRoomID, whereas room_id and node_server_url are required.
            if (responseData.Keys.Contains("display_room_id"))
            {
                _room.DisplayRoomID = responseData["display_room_id"].ToString();
            }
            Cute.CustomPreference.SetNodeServerURL(responseData["node_server_url"].ToString());

            return ret;
        }

        public class ConvantionRoomBattleCreateRoomTaskParam : BaseParam
        {
            public int room_type;
            public int can_friend_watch;
            public int is_retry_battle;
            public string tournament_id;

            public ConvantionRoomBattleCreateRoomTaskParam()
            {
            }
        }
    }
}

/*
 * Sends the gathering-room spectate request for one room id; parsing is inherited from
 * RoomDoWatchTaskBase.
 */
using Wizard.UI;
using Wizard;

namespace Wizard
{
    public class GatheringRoomDoWatchTask : RoomDoWatchTaskBase
    {
        public GatheringRoomDoWatchTask()
        {
            type = ApiType.Type.GatheringRoomDoWatch;
        }

        /// <summary>
        /// パラメータ設定
        /// </summary>
        public void SetParameter(string roomId)
        {
            // Only room_id is sent; unlike the convention variant there is no tournament id.
            var param = new GatheringRoomDoWatchTaskParam();
            param.room_id = roomId;
            Params = param;
        }

        public class GatheringRoomDoWatchTaskParam : BaseParam
        {
            public string room_id;
        }
    }
}

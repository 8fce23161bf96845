/*
 * Sends the convention spectate request with room and tournament ids; response handling is
 * inherited from RoomDoWatchTaskBase.
 */
using Wizard;
using Wizard.UI;

namespace Wizard
{
    public class ConventionRoomDoWatchTask : RoomDoWatchTaskBase
    {
        public ConventionRoomDoWatchTask()
        {
            type = ApiType.Type.ConventionDoWatch;
        }

        /// <summary>
        /// パラメータ設定
        /// </summary>
        public void SetParameter(string roomId, string conventionId)
        {
            // A new parameter object replaces any set earlier, so only the latest call's ids are
            // sent.
            var param = new ConventionRoomDoWatchTaskParam();
            param.room_id = roomId;
            param.tournament_id = conventionId;
            Params = param;
        }

        public class ConventionRoomDoWatchTaskParam : BaseParam
        {
            public string room_id;
            public string tournament_id;

            public ConventionRoomDoWatchTaskParam()
            {
            }
        }
    }
}

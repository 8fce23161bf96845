/*
 * Requests to spectate a convention room battle, sending the viewer's local stage exclusion
 * settings with the room and tournament ids, and on success builds ConventionInfo from the
 * tournament node of the response.
 */
using System.Collections.Generic;
using Wizard;

namespace Wizard
{
    public class ConventionRoomBattleWatchTask : RoomBattleWatchTaskBase
    {
        public ConventionInfo ConventionInfo { get; private set; }
        public ConventionRoomBattleWatchTask()
        {
            type = ApiType.Type.EventRoomBattleWatch;
        }

        public void SetParameter(string room_id, string conventionId)
        {
            var param = new ConventionRoomBattleWatchTaskParam();
            param.room_id = room_id;
            param.tournament_id = conventionId;
            // Both stage settings come from local preferences at the time SetParameter runs, so
            // later changes need a new call.
            param.excluded_field_id_list = PlayerPrefsWrapper.CreateServerSendStageOffList();
            param.use_stage_select = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.USE_OFF_STAGE);
            Params = param;
        }
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            var responseData = ResponseData["data"];
            // The tournament node must be present; all other response handling is left to the base
            // Parse above.
            this.ConventionInfo = new ConventionInfo(responseData["tournament"]);


            return ret;
        }
        public class ConventionRoomBattleWatchTaskParam : BaseParam
        {
            public string room_id;
            public string tournament_id;
            public List<int> excluded_field_id_list;
            public int use_stage_select;
        }
    }
}

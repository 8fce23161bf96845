/*
 * Changes the mission reward receive setting. SetParameter sends the chosen receive type as its
 * integer value. After a successful base check, Parse replaces the cached mission info with the
 * response data.
 */
using LitJson;

namespace Wizard
{
    public class MissionChangeReceiveSettingTask : BaseTask
    {
        public class MissionChangeReceiveSettingTaskParam : BaseParam
        {
            public int mission_receive_type = 0;

            public MissionChangeReceiveSettingTaskParam() { }
        }

        public MissionChangeReceiveSettingTask()
        {
            type = ApiType.Type.MissionChangeReceiveSetting;
        }

        public void SetParameter(MissionInfoDetail.eMissionReceiveType missionReceiveType)
        {
            MissionChangeReceiveSettingTaskParam param = new MissionChangeReceiveSettingTaskParam();
            // The enum goes out as its underlying int, so the request carries the number rather
            // than the name.
            param.mission_receive_type = (int)missionReceiveType;
            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
                return ret;

            Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);

            return ret;
        }
    }
}

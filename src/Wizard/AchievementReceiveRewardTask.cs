/*
 * Claims an achievement reward for a given type and level. SetParameter stores both values as the
 * request parameters. After a successful base check, Parse refreshes the cached mission info and
 * the owned-goods counts from the response.
 */
using LitJson;

namespace Wizard
{
    public class AchievementReceiveRewardTask : BaseTask
    {
        public class AchievementReceiveRewardTaskParam : BaseParam
        {
            public int achievement_type = 0;
            public int level = 0;

            public AchievementReceiveRewardTaskParam() { }
        }

        public AchievementReceiveRewardTask()
        {
            type = ApiType.Type.AchievementReceiveReward;
        }
        
        public void SetParameter(int achievement_type,int level)
        {
            AchievementReceiveRewardTaskParam param = new AchievementReceiveRewardTaskParam();
            param.achievement_type = achievement_type;
            param.level = level;
            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
                return ret;

            // The mission state is replaced by a new object rather than updated, so code holding
            // the previous MissionInfoDetail keeps the old values.
            Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

            return ret;
        }
    }
}

/*
 * Sends a double chance claim for a campaign and mission. When the base parse returns 1, Parse
 * builds Result from data.lottery_reward in the response.
 */
using System;
using LitJson;

namespace Wizard.Lottery
{
    public class LotteryReceiveDoubleChanceTask : BaseTask
    {
        public class LotteryReceiveDoubleChanceTaskParam : BaseParam
        {
            public int campaign_id;
            public int mission_id;
        }

        //取得したデータ
        public LotteryRewardData Result { get; private set; }

        //コンストラクタ
        public LotteryReceiveDoubleChanceTask()
        {
            type = ApiType.Type.LotteryReceiveDoubleChance;
        }

        //パラメータ設定
        public void SetParameter(int campaignId, int missionId)
        {
            var param = new LotteryReceiveDoubleChanceTaskParam();
            param.campaign_id = campaignId;
            param.mission_id = missionId;
            // Both ids must be set here before the task is sent.
            Params = param;
        }

        protected override int Parse()
        {
            int retcode = base.Parse();
            // Any code other than 1 returns at once, so Result stays as it was.
            if (retcode != 1) return retcode;
            Result = new LotteryRewardData(ResponseData["data"]["lottery_reward"]);
            return retcode;
        }
    }
}

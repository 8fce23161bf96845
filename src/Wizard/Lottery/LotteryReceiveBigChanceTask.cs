/*
 * Sends a big chance claim for a campaign and mission. When the base parse returns 1, Parse builds
 * Result from data.lottery_reward in the response.
 */
using System;
using LitJson;

namespace Wizard.Lottery
{
    public class LotteryReceiveBigChanceTask : BaseTask
    {
        public class LotteryReceiveBigChanceTaskParam : BaseParam
        {
            public int campaign_id;
            public int mission_id;
        }

        //取得したデータ
        public LotteryRewardData Result { get; private set; }

        //コンストラクタ
        public LotteryReceiveBigChanceTask()
        {
            type = ApiType.Type.LotteryReceiveBigChance;
        }

        //パラメータ設定
        public void SetParameter(int campaignId, int missionId)
        {
            var param = new LotteryReceiveBigChanceTaskParam();
            param.campaign_id = campaignId;
            param.mission_id = missionId;
            // Both ids must be set here before the task is sent.
            Params = param;
        }

        protected override int Parse()
        {
            int retcode = base.Parse();
            // Any code other than 1 returns at once and leaves Result unchanged.
            if (retcode != 1) return retcode;
            Result = new LotteryRewardData(ResponseData["data"]["lottery_reward"]);
            return retcode;
        }
    }
}

/*
 * Sends a lottery reward claim for one mission id. When the base parse returns 1, Parse builds
 * Result from data.lottery_reward in the response.
 */
using System;
using LitJson;

namespace Wizard.Lottery
{
    public class LotteryReceiveTask : BaseTask
    {
        public class LotteryReceiveTaskParam : BaseParam
        {
            //mission_id
            public int mission_id;
        }

        //取得したデータ
        public LotteryRewardData Result { get; private set; }

        //コンストラクタ
        public LotteryReceiveTask()
        {
            type = ApiType.Type.LotteryReceive;
        }

        //パラメータ設定
        public void SetParameter(int mission_id)
        {
            var param = new LotteryReceiveTaskParam();
            param.mission_id = mission_id;
            // The mission id must be set here before the task is sent.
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

/*
 * Sends the ConfigUpdatePrizePreferred request. SetParameter turns the bool preference into 0 or 1
 * and stores it as Params, which is the only field the request carries.
 */
using System;
using Cute;

namespace Wizard
{
    public class ConfigUpdatePrizePreferredTask : BaseTask
    {
        public ConfigUpdatePrizePreferredTask()
        {
            type = ApiType.Type.ConfigUpdatePrizePreferred;
        }

        public void SetParameter(bool isPrizePreferred)
        {
            ConfigUpdatePrizePreferredTaskParam param = new ConfigUpdatePrizePreferredTaskParam();
            // true is sent as 1 and false as 0.
            param.is_prize_preferred = isPrizePreferred ? 1 : 0;
            Params = param;
        }

        public class ConfigUpdatePrizePreferredTaskParam : BaseParam
        {
            public int is_prize_preferred;

            public ConfigUpdatePrizePreferredTaskParam()
            {
            }
        }
    }
}

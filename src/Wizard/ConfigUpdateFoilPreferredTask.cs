/*
 * Sends the ConfigUpdateFoilPreferred request. SetParameter turns the bool preference into 0 or 1
 * and stores it as Params, which is the only field the request carries.
 */
using System;
using Cute;

namespace Wizard
{
    public class ConfigUpdateFoilPreferredTask : BaseTask
    {
        public ConfigUpdateFoilPreferredTask()
        {
            type = ApiType.Type.ConfigUpdateFoilPreferred;
        }

        public void SetParameter(bool isFoilPreferred)
        {
            ConfigUpdateFoilPreferredTaskParam param = new ConfigUpdateFoilPreferredTaskParam();
            // true is sent as 1 and false as 0.
            param.is_foil_preferred = isFoilPreferred ? 1 : 0;
            Params = param;
        }

        public class ConfigUpdateFoilPreferredTaskParam : BaseParam
        {
            public int is_foil_preferred;

            public ConfigUpdateFoilPreferredTaskParam()
            {
            }
        }
    }
}

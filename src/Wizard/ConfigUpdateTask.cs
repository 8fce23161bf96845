using System;
using Cute;

namespace Wizard
{
    public class ConfigUpdateTask : BaseTask
    {

        public ConfigUpdateTask()
        {
            type = ApiType.Type.ConfigUpdate;
        }

        /// <summary>
        /// The int is passed through unchanged, unlike the other config tasks, which convert a bool
        /// here.
        /// </summary>
        public void SetParameter(int is_skip_gacha_effect)
        {
            ConfigUpdateTaskParam param = new ConfigUpdateTaskParam();
            param.is_skip_gacha_effect = is_skip_gacha_effect;
            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            // On success the cached config is replaced by a new UserConfig, and no field from the
            // response is copied into it.
            Data.Load.data._userConfig = new UserConfig();
           
            return ret;
        }

        public class ConfigUpdateTaskParam : BaseParam
        {
            public int is_skip_gacha_effect;
        }
    }
}

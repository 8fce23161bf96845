/*
 * Sends the gacha effect skip setting. On a successful answer it merges the returned settings into
 * the cached user config; on a failed one it returns the code and leaves the cache unchanged.
 */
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

        public void SetParameter(int is_skip_gacha_effect)
        {
            ConfigUpdateTaskParam param = new ConfigUpdateTaskParam();
            // The integer is passed through as given, with no conversion from bool.
            param.is_skip_gacha_effect = is_skip_gacha_effect;
            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            // Any code other than success skips the config update.
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            // On success the cached config takes the settings that the answer carries; the others keep
            // their values.
            Data.Load.data._userConfig.Parse(ResponseData[data_str]);
           
            return ret;
        }

        public class ConfigUpdateTaskParam : BaseParam
        {
            public int is_skip_gacha_effect;
        }
    }
}

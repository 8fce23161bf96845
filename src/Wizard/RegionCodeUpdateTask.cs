/*
 * Sends the RegionCodeUpdate request with an integer initialize_flag, which is passed through as
 * given. Parse only runs the base parsing, so the answer changes no local data here.
 */
using System;

using Cute;
using UnityEngine;

namespace Wizard
{
    public class RegionCodeUpdateTask : BaseTask
    {
        public RegionCodeUpdateTask()
        {
            type = ApiType.Type.RegionCodeUpdate;
        }

        public void SetParameter(int initialize_flag)
        {
            RegionCodeUpdateTaskParam param = new RegionCodeUpdateTaskParam();
            param.initialize_flag = initialize_flag;
            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class RegionCodeUpdateTaskParam : BaseParam
        {
            public int initialize_flag;
        }
    }
}

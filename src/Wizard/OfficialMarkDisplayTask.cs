/*
 * Sends whether the official mark is displayed. SetParameter turns the bool into 0 or 1 for the
 * request, and Parse only runs the base parsing, so no local state changes.
 */
using System;

using Cute;
using UnityEngine;

namespace Wizard
{
    public class OfficialMarkDisplayTask : BaseTask
    {
        public OfficialMarkDisplayTask()
        {
            type = ApiType.Type.OfficialMarkDisplay;
        }

        public void SetParameter(bool is_official_mark_displayed)
        {
            OfficialMarkDisplayTaskParam param = new OfficialMarkDisplayTaskParam();
            // true is sent as 1 and false as 0.
            param.is_official_mark_displayed = is_official_mark_displayed ? 1 : 0;

            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class OfficialMarkDisplayTaskParam : BaseParam
        {
            public int is_official_mark_displayed;
        }

    }
}

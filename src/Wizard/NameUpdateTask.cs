/*
 * Sends the NameUpdate request with the new name string, which SetParameter stores unchanged.
 * Parse only runs the base parsing, so no local name is updated here.
 */
using System;

using Cute;
using UnityEngine;

namespace Wizard
{
    public class NameUpdateTask : BaseTask
    {
        public NameUpdateTask()
        {
            type = ApiType.Type.NameUpdate;
        }

        public void SetParameter(string name)
        {
            NameUpdateTaskParam param = new NameUpdateTaskParam();
            param.name = name;
            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class NameUpdateTaskParam : BaseParam
        {
            public string name;
        }
    }
}

/*
 * Sends the EmblemUpdate request with one long emblem id set through SetParameter. Parse only runs
 * the base parsing, so the answer changes no local data here.
 */
using System;

using Cute;
using UnityEngine;

namespace Wizard
{
    public class EmblemUpdateTask : BaseTask
    {
        public EmblemUpdateTask()
        {
            type = ApiType.Type.EmblemUpdate;
        }

        public void SetParameter(long emblem_id)
        {
            EmblemUpdateTaskParam param = new EmblemUpdateTaskParam();
            param.emblem_id = emblem_id;
            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class EmblemUpdateTaskParam : BaseParam
        {
            public long emblem_id;
        }
    }
}

/*
 * Sends the DegreeUpdate request with a single degree id set through SetParameter. Parse only runs
 * the base parsing, so the answer changes no local data here.
 */
using System;

using Cute;
using UnityEngine;

namespace Wizard
{
    public class DegreeUpdateTask : BaseTask
    {
        public DegreeUpdateTask()
        {
            type = ApiType.Type.DegreeUpdate;
        }

        public void SetParameter(int degree_id)
        {
            DegreeUpdateTaskParam param = new DegreeUpdateTaskParam();
            param.degree_id = degree_id;

            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class DegreeUpdateTaskParam : BaseParam
        {
            public int degree_id;
        }
    }
}

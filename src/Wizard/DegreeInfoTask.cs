/*
 * Requests the player's degrees and, after a successful answer, marks each degree it returns as
 * acquired in the master data manager.
 */
using System;

using Cute;
using UnityEngine;
using LitJson;

namespace Wizard
{
    public class DegreeInfoTask : BaseTask
    {
        public DegreeInfoTask()
        {
            type = ApiType.Type.DegreeInfo;
        }

        public void SetParameter(int degree_id = 0)
        {
            DegreeInfoTaskParam param = new DegreeInfoTaskParam();
            // degree_id is 0 when the caller omits it.
            param.degree_id = degree_id;

            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            MasterDataMgr dataMasterMgr = Data.Master;
            JsonData degreeList = ResponseData["data"]["user_degree_list"];
            // Entries of user_degree_list are marked one by one in order. An empty list changes
            // nothing, and this loop unmarks no degree.
            for(int i = 0; i < degreeList.Count; i++)
            {
                dataMasterMgr.DegreeMgr.Acquired((int)degreeList[i]["degree_id"]);
            }

            return ret;
        }

        public class DegreeInfoTaskParam : BaseParam
        {
            public int degree_id = 0;
        }

    }
}

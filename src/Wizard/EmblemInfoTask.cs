/*
 * Requests the player's emblems and, after a successful answer, marks each emblem id in
 * user_emblem_list as acquired in the master data manager.
 */
using System;

using Cute;
using UnityEngine;
using LitJson;

namespace Wizard
{
    public class EmblemInfoTask : BaseTask
    {
        public EmblemInfoTask()
        {
            type = ApiType.Type.EmblemInfo;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            MasterDataMgr dataMasterMgr = Data.Master;

            JsonData emblemList = ResponseData["data"]["user_emblem_list"];
            for(int i = 0; i < emblemList.Count; i++)
            {
                // Emblem ids are read as long, the same type EmblemUpdateTask sends.
                dataMasterMgr.EmblemMgr.Acquired(emblemList[i]["emblem_id"].ToLong());
            }

            return ret;
        }
    }


}

/*
 * Requests the player's owned leader skin ids and marks the class character matching each id as
 * acquired. SetParameter sends an empty base parameter.
 */
using System;

using Cute;
using UnityEngine;
using LitJson;

namespace Wizard
{
    public class LeaderSkinInfoTask : BaseTask
    {
        public LeaderSkinInfoTask()
        {
            type = ApiType.Type.LeaderSkinInfo;
        }

        public void SetParameter()
        {
            Params = new BaseParam();
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            JsonData skinList = ResponseData["data"]["user_leader_skin_ids"];
            for (int i = 0; i < skinList.Count; i++)
            {
                int skinId = skinList[i].ToInt();
                ClassCharacterMasterData prm = GameMgr.GetIns().GetDataMgr().GetCharaPrmBySkinId(skinId);
                // A skin id with no matching character is skipped, and the loop continues instead
                // of failing the parse.
                if (prm != null)
                {
                    prm.Acquired();
                }
            }

            return ret;
        }
    }
}

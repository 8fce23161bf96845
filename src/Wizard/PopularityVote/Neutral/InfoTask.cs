/*
 * Calls the neutral popularity vote info API. When the base parse succeeds, it builds SceneInfo
 * from the response's "data" node; otherwise SceneInfo stays null.
 */
using LitJson;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class InfoTask : BaseTask
    {
        public SceneInfo SceneInfo { get; private set; }

        public InfoTask()
        {
            type = ApiType.Type.NeutralPopularityVoteInfo;
        }

        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret == ReturnCodeDef.Success)
            {
                SceneInfo = new SceneInfo(ResponseData["data"]);
            }

            return ret;
        }
    }
}

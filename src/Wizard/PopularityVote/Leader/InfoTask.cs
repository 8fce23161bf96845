/*
 * Request for the leader vote screen data; after a successful response, SceneInfo is built from
 * the "data" node, and otherwise it stays null.
 */
using UnityEngine;
using LitJson;
using Cute;

namespace Wizard.PopularityVote.Leader
{
    public class InfoTask : BaseTask 
    {
        public SceneInfo SceneInfo { get; private set; }

        public InfoTask()
        {
            type = ApiType.Type.LeaderPopularityVoteInfo;
        }

        protected override int Parse()
        {
            var status = base.Parse();
            if (status == ReturnCodeDef.Success)
            {
                SceneInfo = new SceneInfo(ResponseData["data"]);
            }
            return status;
        }
    }
}

/*
 * Loads the campaign lobby data and exposes it as Result. Result stays null until a call succeeds
 * and keeps its old value after a failed one.
 */
using System;
using LitJson;

namespace Wizard
{
    public class RedEtherCampaignLobbyTask : BaseTask
    {
        public RedEtherCampaignLobbyTask()
        {
            type = ApiType.Type.RedEtherCampaignLobby;
        }

        public RedEtherCampaignLobbyData Result { get; private set; }

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != ReturnCode.OK)
            {
                return result;
            }

            var readData = this.ResponseData["data"];
            
            this.Result = new RedEtherCampaignLobbyData(readData);
            
            return result;
        }
    }
}

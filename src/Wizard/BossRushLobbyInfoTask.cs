/*
 * Fetches the boss-rush lobby state and wraps the response data in a BossRushLobbyData.
 */
using System;

using LitJson;

namespace Wizard
{
    public class BossRushLobbyInfoTask : BaseTask
    {
        /// <summary>
        /// Null until a successful Parse; a failed Parse leaves it unchanged.
        /// </summary>
        public BossRushLobbyData Data { get; private set; }

        public BossRushLobbyInfoTask()
        {
            type = ApiType.Type.BossRushLobbyInfo;
        }

        protected override int Parse()
        {
            int ret = base.Parse();

            if (ret != ReturnCodeDef.Success)
                return ret;

            var dataObj = ResponseData["data"];

            this.Data = new BossRushLobbyData(dataObj);

            return ret;
        }
    }
}

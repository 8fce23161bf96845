/*
 * Reads the reply to a room battle watch request. On success it stores result_reason, and only
 * when that value is 0 does it also store the owner and visitor player info and the node server
 * url. It then sets the admin flags on GameMgr from is_admin. Finally it builds a BattleParameter
 * from the data, which decides whether DataMgr records a Two Pick room battle with its format or a
 * plain room battle.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    public class RoomBattleWatchTaskBase : BaseTask
    {
        /// <summary>
        /// A value of 0 means the players and the node server url were read; any other value leaves
        /// those fields as they were.
        /// </summary>
        public int result_reason;
        public string node_server_url;
        public UserInfo owner_info;
        public UserInfo visitor_info;
        public BattleParameter BattleParameterInstance { get; private set; }

        public class UserInfo
        {
            public bool IsOfficialUser { get; set; }

            public int battlePoint;
            public int degreeId;
            public long emblemId;
            public string countryCode;
            public int rank;
            public string userName;
            public int viewerId;

            public UserInfo()
            {
            }

            /// <summary>
            /// Builds the same info from a plain dictionary, whose viewer id key is viewerId rather
            /// than the viewer_id used by ParseUserInfo. Each number goes through Convert.ToInt32,
            /// so emblemId must fit in an int here.
            /// </summary>
            public UserInfo(Dictionary<string, object> data)
            {
                viewerId = System.Convert.ToInt32(data["viewerId"]);
                countryCode = data["country_code"].ToString();
                userName = data["userName"].ToString();
                rank = System.Convert.ToInt32(data["rank"]);
                battlePoint = System.Convert.ToInt32(data["battlePoint"]);
                emblemId = System.Convert.ToInt32(data["emblemId"]);
                degreeId = System.Convert.ToInt32(data["degreeId"]);
                IsOfficialUser = System.Convert.ToInt32(data["isOfficial"]) == 1;
            }
        }

        public RoomBattleWatchTaskBase()
        {
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            var data = ResponseData["data"];
            result_reason = data["result_reason"].ToInt();
            if (result_reason == 0)
            {
                if (data.Keys.Contains("owner_info"))
                {
                    ParseUserInfo(data["owner_info"], ref owner_info);
                }

                if (data.Keys.Contains("visitor_info"))
                {
                    ParseUserInfo(data["visitor_info"], ref visitor_info);
                }

                node_server_url = data["node_server_url"].ToString();
            }

            if (data.Keys.Contains("is_admin"))
            {
                // Any nonzero is_admin sets both IsAdmin and HasAuthAdmin to true.
                bool result = System.Convert.ToBoolean(data["is_admin"].ToInt());
                GameMgr.GetIns().IsAdmin = result;
                GameMgr.GetIns().HasAuthAdmin = result;
            }
            else
            {
                // Both flags are reset when is_admin is absent, so an earlier watch cannot leave
                // them set.
                GameMgr.GetIns().IsAdmin = false;
                GameMgr.GetIns().HasAuthAdmin = false;
            }

            // Built from the whole data block, whatever result_reason is.
            BattleParameterInstance = BattleParameter.JsonToBattleParameter(ResponseData["data"]);
            if (BattleParameterInstance.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick)
            {
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomTwoPick;
                GameMgr.GetIns().GetDataMgr().TwoPickFormat = BattleParameterInstance.TwoPickFormat;
            }
            else
            {
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomBattle;
            }

            return ret;
        }

        /// <summary>
        /// Replaces the caller's field with a new UserInfo through ref; a null receive leaves the
        /// field unchanged.
        /// </summary>
        private void ParseUserInfo(JsonData receive, ref UserInfo info)
        {
            if (receive == null)
            {
                return;
            }

            info = new UserInfo();
            info.viewerId = receive["viewer_id"].ToInt();
            info.battlePoint = receive["battlePoint"].ToInt();
            info.degreeId = receive["degreeId"].ToInt();
            info.emblemId = receive["emblemId"].ToLong();
            info.countryCode = receive["country_code"].ToString();
            info.rank = receive["rank"].ToInt();
            info.userName = receive["userName"].ToString();
            info.IsOfficialUser = receive["isOfficial"].ToInt() == 1;
        }
    }
}

/*
 * Asks for the friend list with an empty parameter set. Once the base parse succeeds, it turns
 * each entry of data.friend_list into an InviteFriendData, in the server's order. The list is
 * replaced only on success, so a failed call keeps the previous one.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The player's friends as candidates for a guild invitation: who they are and whether they
    /// are in a guild already (those cannot be invited).
    /// </summary>
    public class GuildFriendListTask : BaseTask
    {
        public class InviteFriendData
        {
            public GuildUserInfo UserInfo { get; private set; }
            public bool IsJoinedGuild { get; private set; }

            public InviteFriendData(JsonData data)
            {
                UserInfo = new GuildUserInfo(data);
                // A missing key counts as not joined, as does a value whose text is "0" or "false"
                // in any case. For example, 1 or true mean joined, and 0 means not joined.
                IsJoinedGuild = data.Keys.Contains("is_joined_guild") && data["is_joined_guild"].ToString() != "0" && data["is_joined_guild"].ToString().ToLowerInvariant() != "false";
            }
        }

        public List<InviteFriendData> _inviteFriendList = new List<InviteFriendData>();

        public GuildFriendListTask()
        {
            type = ApiType.Type.GuildFriendList;
            Params = new BaseParam();
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            JsonData list = ResponseData["data"]["friend_list"];
            _inviteFriendList = new List<InviteFriendData>();
            for (int i = 0; i < list.Count; i++)
            {
                _inviteFriendList.Add(new InviteFriendData(list[i]));
            }
            return ret;
        }
    }
}

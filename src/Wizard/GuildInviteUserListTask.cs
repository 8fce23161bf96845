/*
 * Lists the guild's pending invitations. SetParameter supplies the empty parameter set that the
 * constructor leaves out. On success, each data.invite_user_list entry becomes an InviteUserInfo
 * and the whole list is replaced; on failure the previous list stays.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// The players the guild has invited and who have not answered yet, newest first as the server
    /// lists them.
    /// </summary>
    public class GuildInviteUserListTask : BaseTask
    {
        public class InviteUserInfo
        {
            public int InviteId { get; private set; }
            public GuildUserInfo UserData { get; private set; }
            //! When the invitation was sent, as local time text.
            public string InviteTimeText { get; private set; }

            public InviteUserInfo(JsonData data)
            {
                // int.Parse throws on text that is not a whole number, so one such entry stops the
                // whole parse.
                InviteId = int.Parse(data["invite_id"].ToString());
                UserData = new GuildUserInfo(data["user"]);
                InviteTimeText = ConvertTime.ToLocal(data["create_time"].ToString(), ConvertTime.FORMAT.TIME_DATE_SHORT);
            }
        }

        public List<InviteUserInfo> InviteUserInfoList { get; private set; } = new List<InviteUserInfo>();

        public GuildInviteUserListTask()
        {
            type = ApiType.Type.GuildInviteUserList;
        }

        public void SetParameter()
        {
            Params = new BaseParam();
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eERRCODE_SUCCESS) { return ret; }

            JsonData list = ResponseData["data"]["invite_user_list"];
            // A fresh list, so entries from an earlier call are never mixed in.
            InviteUserInfoList = new List<InviteUserInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                InviteUserInfoList.Add(new InviteUserInfo(list[i]));
            }
            return ret;
        }
    }
}

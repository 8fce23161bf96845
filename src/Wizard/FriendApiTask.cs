/*
 * Wraps the friend-related server requests as BaseTask subclasses, one class per request. Each
 * constructor fixes the ApiType. SetParameter builds a BaseParam subclass whose public fields
 * carry the request arguments and stores it in Params. Every Parse runs base.Parse first and
 * returns its code unchanged. Only when that code is ReturnCodeDef.Success do the info tasks reset
 * a store on Data and refill it from ResponseData, so callers read those results from Data; the
 * exception is the MissionSchedule property on the two apply-info tasks.
 */
using LitJson;
using System;
using UnityEngine;
using static Wizard.UIFriend.Friend;

namespace Wizard
{
    /// <summary>
    /// Sends the reject-all request with a param object that has no fields, and reads nothing from
    /// the response beyond the base result code.
    /// </summary>
    public class FriendApplyRejectAllTask : BaseTask
    {
        public FriendApplyRejectAllTask()
        {
            type = ApiType.Type.FriendApplyRejectAll;
        }

        public void SetParameter()
        {
            var param = new FriendApplyRejectAllTaskParam();
            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class FriendApplyRejectAllTaskParam : BaseParam
        {
        }
    }

    public class FriendApplyRejectTask : BaseTask
    {
        public FriendApplyRejectTask()
        {
            type = ApiType.Type.FriendApplyReject;
        }

        /// <summary>
        /// Each call replaces Params, so only the apply_id from the last call stays on the task.
        /// </summary>
        public void SetParameter(int apply_id)
        {
            var param = new FriendApplyRejectTaskParam();
            param.apply_id = apply_id;

            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class FriendApplyRejectTaskParam : BaseParam
        {
            public int apply_id;
        }
    }

    /// <summary>
    /// friend_id is the user the new application is addressed to; the response is not read beyond
    /// the base result code.
    /// </summary>
    public class FriendApplySendTask : BaseTask
    {
        public FriendApplySendTask()
        {
            type = ApiType.Type.FriendApplySend;
        }

        public void SetParameter(int friend_id)
        {
            var param = new FriendApplySendTaskParam();
            param.friend_id = friend_id;

            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class FriendApplySendTaskParam : BaseParam
        {
            public int friend_id;
        }
    }

    public class FriendInfoTask : BaseTask
    {
        public FriendInfoTask()
        {
            type = ApiType.Type.FriendInfo;
        }

        public void SetParameter()
        {
            var param = new FriendInfoTaskParam();
            Params = param;
        }

        /// <summary>
        /// On failure the earlier contents of Data.FriendInfo are left as they were; on success
        /// they are rebuilt entirely from this response.
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            // レスポンスデータ
            Data.FriendInfo.Initialize();

            var friends = ResponseData["data"]["friends"];
            for (int i = 0; i < friends.Count; i++)
            {
                // Friends are added in the order the server lists them, one UserFriend per array
                // element.
                var addData = new UserFriend(friends[i]);

                Data.FriendInfo.data.friendList.Add(addData);

            }

            // friend_count and friend_max_count are copied from the server as given, not derived
            // from friendList.Count.
            Data.FriendInfo.data.friendCount = ResponseData["data"]["friend_count"].ToInt();
            Data.FriendInfo.data.friendMaxCount = ResponseData["data"]["friend_max_count"].ToInt();
            // servertime comes from data_headers, not from data, and is stored beside the list for
            // later time comparisons.
            Data.FriendInfo.servertime = ResponseData["data_headers"]["servertime"].ToInt();

            return ret;
        }

        public class FriendInfoTaskParam : BaseParam
        {
        }
    }

    public class FriendRejectTask : BaseTask
    {
        public FriendRejectTask()
        {
            type = ApiType.Type.FriendReject;
        }

        public void SetParameter(int friend_id)
        {
            var param = new FriendRejectTaskParam();
            param.friend_id = friend_id;

            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class FriendRejectTaskParam : BaseParam
        {
            public int friend_id;
        }
    }

    /// <summary>
    /// Uses the same ApiType as FriendApplySendTask and fills the same friend_id field, so both
    /// classes produce the same request shape.
    /// </summary>
    public class FriendRequestTask : BaseTask
    {
        public FriendRequestTask()
        {
            type = ApiType.Type.FriendApplySend;
        }

        public void SetParameter(int friend_id)
        {
            var param = new FriendRequestTaskParam();
            param.friend_id = friend_id;

            Params = param;
        }

        protected override int Parse()
        {
            return base.Parse();
        }

        public class FriendRequestTaskParam : BaseParam
        {
            public int friend_id;
        }
    }

    public class FriendUserSearchTask : BaseTask
    {
        public FriendUserSearchTask()
        {
            type = ApiType.Type.FriendUserSearch;
        }

        /// <summary>
        /// search_viewer_id is the viewer id to look up; a later call replaces the earlier
        /// parameter object.
        /// </summary>
        public void SetParameter(int search_viewer_id)
        {
            var param = new FriendUserSearchTaskParam();
            param.search_viewer_id = search_viewer_id;

            Params = param;
        }

        /// <summary>
        /// Resets Data.SearchUserInfo on success, then fills data.user from the user_info object.
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            // レスポンスデータ
            Data.SearchUserInfo.Initizalize();

            var responseInfo = ResponseData["data"]["user_info"];
            // user is set only when user_info has at least one key; an empty object (Count 0)
            // leaves user as the reset left it.
            if (responseInfo.Count > 0)
            {
                Data.SearchUserInfo.data.user = new UserFriend(responseInfo);
            }

            return ret;
        }

        public class FriendUserSearchTaskParam : BaseParam
        {
            public int search_viewer_id;
        }
    }

    public class PlayedTogetherInfoTask : BaseTask
    {
        public PlayedTogetherInfoTask()
        {
            type = ApiType.Type.PlayedTogetherInfo;
        }

        public void SetParameter()
        {
            var param = new PlayedTogetherInfoTaskParam();
            Params = param;
        }

        /// <summary>
        /// On success the history list is rebuilt in response order, one PlayedTogetherHistory per
        /// element of histories.
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            // レスポンスデータ
            Data.PlayedTogetherInfo = new PlayedTogetherInfo();

            var histories = ResponseData["data"]["histories"];
            for (int i = 0; i < histories.Count; i++)
            {
                var addData = new PlayedTogetherHistory(histories[i]);

                Data.PlayedTogetherInfo.HistoryList.Add(addData);
            }

            return ret;
        }

        public class PlayedTogetherInfoTaskParam : BaseParam
        {
        }
    }

    public class ReceiveFriendApplyInfoTask : BaseTask
    {
        /// <summary>
        /// Set only by Parse, and only when the response includes mission_schedule; null until then
        /// on a new task.
        /// </summary>
        public MissionSchedule MissionSchedule { get; private set; }

        public ReceiveFriendApplyInfoTask()
        {
            type = ApiType.Type.ReceiveFriendApplyInfo;
        }

        public void SetParameter()
        {
            var param = new ReceiveFriendApplyInfoTaskParam();
            Params = param;
        }

        /// <summary>
        /// On success, rebuilds Data.ReceiveFriendApplyInfo: one FriendApply per element of
        /// receive_applies in response order, then the approve count and server time.
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            // レスポンスデータ
            Data.ReceiveFriendApplyInfo.Initizalize();

            var applyInfos = ResponseData["data"]["receive_applies"];
            for (int i = 0; i < applyInfos.Count; i++)
            {
                var data = new FriendApply(applyInfos[i]);
                Data.ReceiveFriendApplyInfo.data.applyList.Add(data);
            }

            // Read with an explicit LitJson int cast rather than ToInt, as the send-side counts
            // below are.
            Data.ReceiveFriendApplyInfo.data.approveApplyCount = (int)ResponseData["data"]["approve_apply_count"];
            Data.ReceiveFriendApplyInfo.servertime = ResponseData["data_headers"]["servertime"].ToInt();

            // mission_schedule is optional: when the key is absent, MissionSchedule keeps whatever
            // value it had before, null on a new task.
            if (ResponseData["data"].Keys.Contains("mission_schedule")) {
                var missionScheduleJson = ResponseData["data"]["mission_schedule"];
                // DateTime.Parse reads the text with the current culture and throws
                // FormatException if it cannot parse it, which would stop Parse before
                // MissionSchedule is set.
                var beginTime = DateTime.Parse(missionScheduleJson["begin_time"].ToString());
                var endTime = DateTime.Parse(missionScheduleJson["end_time"].ToString());
                MissionSchedule = new MissionSchedule(beginTime, endTime);
            }

            return ret;
        }

        public class ReceiveFriendApplyInfoTaskParam : BaseParam
        {
        }
    }

    public class SendFriendApplyInfoTask : BaseTask
    {
        public MissionSchedule MissionSchedule { get; private set; }

        public SendFriendApplyInfoTask()
        {
            type = ApiType.Type.SendFriendApplyInfo;
        }

        public void SetParameter()
        {
            var param = new SendFriendApplyInfoTaskParam();
            Params = param;
        }

        /// <summary>
        /// Mirrors ReceiveFriendApplyInfoTask.Parse for sent applications, storing
        /// remaining_apply_count and send_apply_max_count instead of an approve count.
        /// </summary>
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            // レスポンスデータ
            Data.SendFriendApplyInfo.Initizalize();

            var applyInfos = ResponseData["data"]["send_applies"];
            for (int i = 0; i < applyInfos.Count; i++)
            {
                var data = new FriendApply(applyInfos[i]);
                Data.SendFriendApplyInfo.data.applyList.Add(data);
            }

            Data.SendFriendApplyInfo.data.remainingApplyCount = (int)ResponseData["data"]["remaining_apply_count"];
            Data.SendFriendApplyInfo.data.sendApplyMaxCount = (int)ResponseData["data"]["send_apply_max_count"];
            Data.SendFriendApplyInfo.servertime = ResponseData["data_headers"]["servertime"].ToInt();

            // Same optional handling as on the receive side: no key leaves MissionSchedule
            // unchanged.
            if (ResponseData["data"].Keys.Contains("mission_schedule"))
            {
                var missionScheduleJson = ResponseData["data"]["mission_schedule"];
                var beginTime = DateTime.Parse(missionScheduleJson["begin_time"].ToString());
                var endTime = DateTime.Parse(missionScheduleJson["end_time"].ToString());
                MissionSchedule = new MissionSchedule(beginTime, endTime);
            }
            
            return ret;
        }

        public class SendFriendApplyInfoTaskParam : BaseParam
        {
        }
    }
}

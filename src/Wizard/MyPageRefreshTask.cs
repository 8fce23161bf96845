/*
 * Performs a light my-page refresh with an empty parameter object. On success it updates the
 * friend battle invite count, the shop notification state, and whether a gathering matching
 * notification is pending.
 */
using LitJson;
using System;
using Cute.Network.Parse.Option.JsonData;

namespace Wizard
{
    /// <summary>
    /// マイページ更新
    /// </summary>
    public class MyPageRefreshTask : BaseTask
    {
        public class MyPageRefreshTaskParam : BaseParam
        {
            public MyPageRefreshTaskParam() { }
        }	

        public MyPageRefreshTask()
        {
            type = ApiType.Type.MypageRefresh;
        }
        
        public void SetParameter()
        {
            MyPageRefreshTaskParam param = new MyPageRefreshTaskParam();
			Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
                return ret;

            Data.Load.data._receiveInviteCount = ResponseData["data"]["friend_battle_invite_count"].ToInt();
            Data.MyPageNotifications.data.ShopNotification.SetShopNotification(ResponseData);
            // The flag is true only when matching_established_message converts to a non-empty
            // string; the full key path must exist in the response.
            Data.MyPageNotifications.data.GatheringMyPageInfo.IsMatchingNotification = !string.IsNullOrEmpty(ResponseData["data"]["gathering_notification"]["matching_established_message"].ToString());
            return ret;
        }
    }
}

/*
 * Looks up the game data tied to a social account and stores the linked player's summary in static
 * fields. The request carries either an account id with optional tokens or an Apple ID token. A
 * caller picks one SetParameter method to fill Params, the base task sends it to Url, and Parse
 * reads the reply. ChainedPlayData and the Now* properties are static and shared by every
 * instance, so each successful parse overwrites what an earlier task stored.
 */
using LitJson;
using static Cute.Toolbox;
using Wizard;
namespace Cute
{
    public class GetGameDataBySocialAccountTask : NetworkTask
    {
        /// <summary>
        /// Holds the linked player's id, name and rank labels as display text; Parse sets every
        /// field to a default before filling it.
        /// </summary>
        public class ChainPlayData
        {
            public string ChainedViewerId { get; set; }
            public string UserName { get; set; }
            public string UserRankRotation { get; set; }
            public string UserRankUnlimited { get; set; }
        }

        /// <summary>
        /// One shared instance that is never replaced; each successful Parse only rewrites its
        /// properties.
        /// </summary>
        public static readonly ChainPlayData ChainedPlayData = new ChainPlayData();

        /// <summary>
        /// Every field starts empty, so any field a given SetParameter method leaves alone stays an
        /// empty string.
        /// </summary>
        private class SocialAccountParams : PostParams
        {
            public string social_account_id = "";
            public string social_account_type = "";
            public string device_id = "";
            public string sns_token = "";
            public string authentication_token = "";
            public string firebase_id_token = "";
        }

        private CuteNetworkDefine.ApiType apiType    = CuteNetworkDefine.ApiType.GetGameDataBySocialAccount;
        public static string NowUserName { get; private set; }
        public static string NowUserRankRotation { get; private set; }
        public static string NowUserRankUnlimited { get; private set; }
        /// <summary>
        /// Joins the server base URL and this API's path from ApiUrlList with no separator added
        /// between them.
        /// </summary>
        public override string Url 
        { 
            get 
            { 
                return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]); 
            } 
        }

        /// <summary>
        /// Builds a new parameter object on each call and replaces Params, so only the last
        /// SetParameter call before sending takes effect; sns_token stays empty here.
        /// </summary>
        public void SetParameter(string socialAccountId, string socialAccountType, string AuthenticationToken = "", string firebaseIdToken = "")
        {
            SocialAccountParams param = new SocialAccountParams();
            param.social_account_id   = socialAccountId;
            param.social_account_type = socialAccountType;
            param.device_id           = Toolbox.DeviceManager.GetDeviceUniqueIdentifier();
            param.authentication_token = AuthenticationToken;
            param.firebase_id_token   = firebaseIdToken;
            Params = param;
        }

        /// <summary>
        /// Apple ID path: only the token, the APPLEID type as its integer text and the device id
        /// are filled; the account id and the other tokens stay empty.
        /// </summary>
        public void SetParameterAppleId(string tokenId)
        {
            SocialAccountParams param = new SocialAccountParams();
            param.sns_token           = tokenId;
            param.social_account_type = ((int)CuteNetworkDefine.SocialAccountType.APPLEID).ToString();
            param.device_id           = Toolbox.DeviceManager.GetDeviceUniqueIdentifier();
            Params = param;
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if(ret != (int)CuteNetworkDefine.ResultCode.SUCCESS)
            {
                return ret;
            }
            //ユーザー情報-レート表示、連続中でなければ-表示となる
            ChainedPlayData.ChainedViewerId    = "";
            ChainedPlayData.UserName           = " - ";
            ChainedPlayData.UserRankRotation   = " - ";
            ChainedPlayData.UserRankUnlimited  = " - ";
            NowUserName                        = " - ";
            NowUserRankRotation                = " - ";
            NowUserRankUnlimited               = " - ";
            if(ResponseData["data"].Count > 0)
            {
                if(ResponseData["data"].Keys.Contains("chained_viewer_id") && ResponseData["data"]["chained_viewer_id"] != null && ResponseData["data"]["chained_viewer_id"].ToString() != "")
                {
                    ChainedPlayData.ChainedViewerId = ResponseData["data"]["chained_viewer_id"].ToString();
                }
                if(ResponseData["data"].Keys.Contains("name") && ResponseData["data"]["name"] != null && ResponseData["data"]["name"].ToString() != "")
                {
                    ChainedPlayData.UserName = ResponseData["data"]["name"].ToString();
                }
            
                // Rank entries are keyed by the RankType enum value written as decimal text, and
                // each raw value is passed through SystemText.Get to get display text.
                string rankLevelRotation  = ((int)CuteNetworkDefine.RankType.ROTATION).ToString();
                string rankLevelUnlimited = ((int)CuteNetworkDefine.RankType.UNLIMITED).ToString();
                SystemText systemText     = Data.SystemText;
                if(ResponseData["data"].Keys.Contains("rank") && ResponseData["data"]["rank"] != null)
                {
                    JsonData rank = ResponseData["data"]["rank"];
                    if(rank.Keys.Contains(rankLevelRotation))
                    {
                        ChainedPlayData.UserRankRotation  = systemText.Get(rank[rankLevelRotation].ToString());
                    }
                    if(rank.Keys.Contains(rankLevelUnlimited))
                    {
                        ChainedPlayData.UserRankUnlimited = systemText.Get(rank[rankLevelUnlimited].ToString());
                    }
                }
                //動作検証用仕様、現在のユーザー情報、管理権限者のみ
                if(ResponseData["data"].Keys.Contains("now_name"))
                {
                    NowUserName = ResponseData["data"]["now_name"].ToString();
                }
                if(ResponseData["data"].Keys.Contains("now_rank"))
                {
                    JsonData now = ResponseData["data"]["now_rank"];
                    NowUserRankRotation  = systemText.Get(now[rankLevelRotation].ToString());
                    NowUserRankUnlimited = systemText.Get(now[rankLevelUnlimited].ToString());
                }
            }

            return ret;
        }
    }
}

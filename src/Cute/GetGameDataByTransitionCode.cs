/*
 * Looks up an account by a viewer id and password transition code and stores the linked player's
 * summary and any now_ values in static properties shared by all instances. Creating a task
 * replaces ChainedPlayDatas with an empty object. SetParameter then fills Params, the base task
 * posts them to Url, and Parse overwrites the static results only on success. Read the static
 * values right after the matching parse, because a later task's constructor or parse replaces
 * them.
 */
using LitJson;
using Wizard;

namespace Cute
{
    public class GetGameDataByTransitionCode : NetworkTask
    {
      
        /// <summary>
        /// Display-ready copy of the linked account: the id and password are left empty, and the
        /// name and ranks show " - ", when the reply lacks them.
        /// </summary>
        public class ChainedPlayData
        {
            public string ChainedViewerId { get; set; }
            public string Password { get; set; }
            public string UserName { get; set; }
            public string UserRankRotation { get; set; }
            public string UserRankUnlimited { get; set; }
        }

        /// <summary>
        /// Assigned anew by each constructor call, so building a second task discards results that
        /// the first one parsed.
        /// </summary>
        public static ChainedPlayData ChainedPlayDatas { get; private set; }

        private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GetGameDataByTransitionCode;
        
        public static string NowUserName { get; private set; }
        public static string NowUserRankRotation { get; private set; }
        public static string NowUserRankUnlimited { get; private set; }
        public override string Url 
        { 
            get 
            { 
                return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]); 
            } 
        }

        public GetGameDataByTransitionCode()
        {
            ChainedPlayDatas = new ChainedPlayData();
        }

        /// <summary>
        /// Each call makes a fresh TransitionCodeParams, stores both values in its input_viewer_id
        /// and password fields, and replaces Params.
        /// </summary>
        public void SetParameter(string input_viewer_id,string password)
        {
            TransitionCodeParams param = new TransitionCodeParams();
            param.input_viewer_id = input_viewer_id;
            param.password = password;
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
            ChainedPlayDatas.ChainedViewerId    = "";
            ChainedPlayDatas.Password           = "";
            ChainedPlayDatas.UserName           = " - ";
            ChainedPlayDatas.UserRankRotation   = " - ";
            ChainedPlayDatas.UserRankUnlimited  = " - ";
            NowUserName                         = " - ";
            NowUserRankRotation                 = " - ";
            NowUserRankUnlimited                = " - ";

            if(ResponseData["data"].Count > 0)
            {
                if(ResponseData["data"].Keys.Contains("chained_viewer_id") && ResponseData["data"]["chained_viewer_id"] != null && ResponseData["data"]["chained_viewer_id"].ToString() != "")
                {
                    ChainedPlayDatas.ChainedViewerId = ResponseData["data"]["chained_viewer_id"].ToString();
                }

                if (ResponseData["data"].Keys.Contains("password") && ResponseData["data"]["password"] != null && ResponseData["data"]["password"].ToString() != "")
                {
                    ChainedPlayDatas.Password = ResponseData["data"]["password"].ToString();
                }

                if (ResponseData["data"].Keys.Contains("name") && ResponseData["data"]["name"] != null && ResponseData["data"]["name"].ToString() != "")
                {
                    ChainedPlayDatas.UserName = ResponseData["data"]["name"].ToString();
                }

                // Rank keys are the RankType values as decimal strings; a missing rank object or
                // key keeps " - ", otherwise SystemText.Get maps the raw value to display text.
                string rankLevelRotation  = ((int)CuteNetworkDefine.RankType.ROTATION).ToString();
                string rankLevelUnlimited = ((int)CuteNetworkDefine.RankType.UNLIMITED).ToString();
                SystemText systemText = Data.SystemText;
                if (ResponseData["data"].Keys.Contains("rank") && ResponseData["data"]["rank"] != null)
                {
                    JsonData rank = ResponseData["data"]["rank"];
                    if (rank.Keys.Contains(rankLevelRotation))
                    {
                        ChainedPlayDatas.UserRankRotation = systemText.Get(rank[rankLevelRotation].ToString());
                    }
                    if (rank.Keys.Contains(rankLevelUnlimited))
                    {
                        ChainedPlayDatas.UserRankUnlimited = systemText.Get(rank[rankLevelUnlimited].ToString());
                    }
                }

                //動作検証用仕様、現在のユーザー情報、管理権限者のみ
                if (ResponseData["data"].Keys.Contains("now_name") && ResponseData["data"]["now_name"] != null)
                {
                    NowUserName = ResponseData["data"]["now_name"].ToString();
                }
                if (ResponseData["data"].Keys.Contains("now_rank") && ResponseData["data"]["now_rank"] != null)
                {
                    JsonData now = ResponseData["data"]["now_rank"];
                    NowUserRankRotation  = systemText.Get(now[rankLevelRotation].ToString());
                    NowUserRankUnlimited = systemText.Get(now[rankLevelUnlimited].ToString());
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// Request body for the transition code lookup; both fields default to empty strings.
    /// </summary>
    internal class TransitionCodeParams : PostParams
    {
        public string input_viewer_id = "";

        public string password = "";
    }
}

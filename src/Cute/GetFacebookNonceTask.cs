/*
 * Asks the application server for a Facebook nonce and, on a successful response, keeps it in the
 * static Nonce for later callers.
 */
namespace Cute
{
    public class GetFacebookNonceTask : NetworkTask
    {
        private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.GetFacebookNonce;

        // nonceパラメータ.
        public static string Nonce { get; private set; } = "";

        public override string Url
        {
            get
            {
                return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]);
            }
        }

        protected override int Parse()
        {
            int ret = base.Parse();
            if(ret != (int)CuteNetworkDefine.ResultCode.SUCCESS)
            {
                return ret;
            }

            // Nonce is only overwritten when data has entries; a failed call or empty data leaves
            // the previous value, which starts as an empty string.
            if(ResponseData["data"].Count > 0)
            {
                Nonce = ResponseData["data"]["nonce"].ToString();
            }

            return ret;
        }
    }
}

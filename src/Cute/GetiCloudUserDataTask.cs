/*
 * Sends iCloud backup data to the server for checking. When the server reports it verified, copies
 * the backup account's viewer id, name and rank labels into one shared static object. SetParameter
 * fills Params before sending, and Parse then reads the reply.
 */
using LitJson;
using Wizard;

namespace Cute
{
    public class GetiCloudUserDataTask : NetworkTask
    {
        /// <summary>
        /// HasUserData treats a viewer id of 0 as no data, which is also the value before any
        /// verified reply.
        /// </summary>
        public class VerifiediCloudBackupUserData
        {
            public int iCloudViewerId { get; set; }
            public string iCloudUserName { get; set; } = " - ";

            public string UserRankRotation { get; set; }
            public string UserRankUnlimited { get; set; }

            public bool HasUserData() { return iCloudViewerId != 0; }

            /// <summary>
            /// Clears only the id and name; the rank labels keep their last values.
            /// </summary>
            public void Reset()
            {
                iCloudViewerId = 0;
                iCloudUserName = " - ";
            }
        }

        public static readonly VerifiediCloudBackupUserData VerifiediCloudUserData = new VerifiediCloudBackupUserData();

        private class iCloudUserParams : PostParams
        {
            public string icloud_data = "";
        }

        private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.CheckiCloudUser;

        public override string Url 
        { 
            get 
            { 
                return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]); 
            } 
        }

        public void SetParameter(string iCloudData)
        {
            iCloudUserParams param = new iCloudUserParams();
            param.icloud_data = iCloudData;
            Params = param;
        }

        protected override int Parse()
        {
            // Checks the stored resultCode directly and returns it unchanged on failure, leaving
            // the shared object as it was.
            if(resultCode != (int)CuteNetworkDefine.ResultCode.SUCCESS)
            {
                return resultCode;
            }

            JsonData data = ResponseData["data"];

            // When icloud_data_verified is false nothing is written, so earlier values remain
            // until Reset is called.
            if(data["icloud_data_verified"].ToBoolean())
            {
                VerifiediCloudUserData.iCloudViewerId   = data["icloud_viewer_id"].ToInt();
                VerifiediCloudUserData.iCloudUserName   = data["icloud_name"].ToString();

                // Ranks are looked up by RankType value as decimal text and mapped to display text
                // through SystemText.Get; a missing key keeps the old label.
                string rankLevelRotation  = ( ( int )CuteNetworkDefine.RankType.ROTATION ).ToString();
                string rankLevelUnlimited = ( ( int )CuteNetworkDefine.RankType.UNLIMITED ).ToString();
                SystemText systemText     = Data.SystemText;

                if( ResponseData[ "data" ].Keys.Contains( "rank" ) && ResponseData[ "data" ][ "rank" ] != null )
                {
                    JsonData rank = ResponseData[ "data" ][ "rank" ];
                    if (rank.Keys.Contains(rankLevelRotation))
                    {
                        VerifiediCloudUserData.UserRankRotation = systemText.Get( rank[ rankLevelRotation ].ToString() );
                    }
                    if (rank.Keys.Contains(rankLevelUnlimited))
                    {
                        VerifiediCloudUserData.UserRankUnlimited = systemText.Get( rank[ rankLevelUnlimited ].ToString() );
                    }
                }
            }

            return resultCode;
        }
    }
}

/*
 * Registers this device with the server. SetParameter sends the device model, client type, OS and
 * app versions, and carrier. Parse reads the viewer id, short udid and udid from the response
 * header and compares the udid with Certification.Udid. Only when they match does it store the
 * ids, clear the session id, send the Adjust viewer-id event and report a conversion through
 * OmotePlugin if that object is found.
 */
using static Cute.Toolbox;
using UnityEngine;
using LitJson;

namespace Cute
{
    public class SignUpTask : NetworkTask
    {
        /// <summary>
        /// This private field has no initializer and is not assigned in this class, so Url uses the
        /// enum's zero value.
        /// </summary>
        private CuteNetworkDefine.ApiType apiType;

        public override string Url {
            get {
                return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]);
            }
        }

        /// <summary>
        /// 送信パラメータのセット
        /// </summary>
        public void SetParameter()
        {
            LoginPostParams p = new LoginPostParams ();
            p.device_name = Toolbox.DeviceManager.GetModelName ();
			p.client_type = Toolbox.DeviceManager.GetDeviceType().ToString();
            p.os_version = Toolbox.DeviceManager.GetOsVersion ();
            p.app_version = Toolbox.DeviceManager.GetAppVersionName ();
            // The resource version is sent as a fixed eight-digit zero string.
            p.resource_version = "00000000";
            p.carrier = Toolbox.DeviceManager.GetCarrier ();
            this.Params = p;
        }

        /// <summary>
        /// 返却されたデータの処理
        /// </summary>
        protected override int Parse()
        {
            LitJson.JsonData headers = ResponseData["data_headers"];
            // The result code is read straight from data_headers instead of through base.Parse.
            resultCode = headers["result_code"].ToInt();
            if (resultCode != 1) {
                return resultCode;
            }

            int viewerId = headers["viewer_id"].ToInt();
            int shortUdid = headers["short_udid"].ToInt();
            string udid = headers["udid"].ToString();
            // A udid mismatch only logs an error; no ids are stored, but the success code is still
            // returned.
            if(Certification.Udid != udid){
                Debug.LogError("udid一致しません。不正のアクセスです。");
            }else{
                Certification.ViewerId = viewerId;
                Certification.ShortUdid = shortUdid;
                // The session id is emptied whenever a new viewer id is stored.
                Certification.SessionId = "";

			    AdjustManager.ViewerIDEvent();

                // The conversion is sent only when a GameObject named OmotePlugin exists and has
                // that component.
                GameObject omote = GameObject.Find("OmotePlugin");
                if(omote != null) {
                    OmotePlugin op = omote.GetComponent<OmotePlugin>();
                    if (op != null) {
                        op.SendConversion(udid);
                    }
                }
            }

            // Returns 1 on both the matching and the mismatching udid path.
            return resultCode;
        }

        class LoginPostParams : PostParams
        {
            public string device_name = "";
            public string client_type = "";
            public string os_version = "";
            public string app_version = "";
            public string resource_version = "";
            public string carrier = "";
        }
    }
}

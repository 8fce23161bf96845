/*
 * Sends the DownloadStart request and reads an optional image_type from the answer. That value
 * chooses which picture type the loading screen uses, and the choice is exposed in
 * LoadingDownLoadImageType.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard
{
    public class DownloadStartTask : BaseTask
    {
        public LoadingDownLoad.eType LoadingDownLoadImageType;

        public DownloadStartTask()
        {
            type = ApiType.Type.DownloadStart;
        }

        /// <summary>
        /// レスポンス解析
        /// </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            LitJson.JsonData imageTypeData;
            // A missing key leaves the field as it was. "card" maps to CardDetail and "still" to
            // StoryDetail; any other value is ignored.
            if (ResponseData["data"].TryGetValue("image_type", out imageTypeData))
            {
                string imageType = imageTypeData.ToString();
                switch (imageType)
                {
                    case "card":
                        LoadingDownLoadImageType = LoadingDownLoad.eType.CardDetail;
                        break;
                    case "still":
                        LoadingDownLoadImageType = LoadingDownLoad.eType.StoryDetail;
                        break;
                }
            }
            return resultCode;
        }
    }
}

/*
 * Builds the request for updating the self-introduction text: the constructor fixes the API type,
 * and SetParameter wraps the text in a param object assigned to Params, with no response parsing
 * added.
 */
using System;

namespace Wizard
{
    /// <summary>
    /// 【新】闘いの祭典:自己紹介文変更処理
    /// </summary>
    public class GatheringUpdateDescriptionTask : BaseTask
    {
        public GatheringUpdateDescriptionTask()
        {
            type = ApiType.Type.GatheringUpdateDescription;
        }

        /// <summary>
        /// パラメータ指定
        /// </summary>
        /// <param name="description">自己紹介文</param>
        public void SetParameter(string description)
        {
            GatheringUpdateDescriptionTaskParam param = new GatheringUpdateDescriptionTaskParam();
            param.description = description;
            this.Params = param;
        }

        public class GatheringUpdateDescriptionTaskParam : BaseParam
        {
            public string description;
        }
    }
}

/*
 * Fetches the text, tag, link and image to share for bingo. On success a null data node leaves
 * BingoTweetData null; otherwise the node is read into a TweetData.
 */
using System;
using LitJson;
using UnityEngine;

namespace Wizard.Bingo
{
    public class BingoReceiveTweetDataTask : BaseTask
    {
        public TweetData BingoTweetData { get; private set; }
        public BingoReceiveTweetDataTask()
        {
            type = ApiType.Type.BingoReceiveTweetData;
        }

        protected override int Parse()
        {
            var status = base.Parse();
            if (status != (int)GlobalDefine.ApiStatusType.ApiStatusSuccess)
            {
                return status;
            }

            if(ResponseData["data"] == null)
            {
                BingoTweetData = null;
                return status;
            }
            BingoTweetData = new TweetData(ResponseData["data"]);
            return status;
        }

        public class TweetData
        {
            public string Text { get; private set; }
            public string Tag { get; private set; }
            public string Url { get; private set; }
            public string Image { get; private set; }
            public TweetData(JsonData data)
            {
                // Turns each literal backslash-n pair from the server into a real line break.
                Text = data["tweet_text"].ToString().Replace("\\n", "\n");
                Tag = data["tweet_tag"].ToString();
                Url = data["tweet_url"].ToString();
                Image = data["tweet_image"].ToString();
            }
        }
    }
}

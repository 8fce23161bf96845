/*
 * Fetches tweet content for a lottery. Parse stops on any code other than success. A null data
 * field gives a null LotteryTweetData with a success code. Otherwise TweetData reads the text,
 * tag, url and image fields from data.
 */
using System;
using Cute;
using static Cute.Toolbox;
using LitJson;

namespace Wizard.Lottery
{
    public class LotteryReceiveTweetDataTask : BaseTask
    {
        public TweetData LotteryTweetData { get; private set; }

        public LotteryReceiveTweetDataTask()
        {
            type = ApiType.Type.LotteryReceiveTweetData;
        }

        protected override int Parse()
        {
            var ret = base.Parse();
            // Compares against ReturnCodeDef.Success rather than a literal.
            if( ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            if(ResponseData["data"] == null)
            {
                // Callers must check LotteryTweetData for null, because this path still returns
                // the success code.
                LotteryTweetData = null;
                return ret;
            }

            LotteryTweetData = new TweetData(ResponseData["data"]);

            return ret;
        }

        /// <summary>
        /// ツイートデータ
        /// </summary>
        public class TweetData
        {
            public string Text { get; private set; }
            public string Tag { get; private set; }
            public string Url { get; private set; }
            public string Image { get; private set; }

            public TweetData(JsonData data)
            {
                // Turns the two-character sequence backslash-n in the text into a real line break;
                // the tag, url and image are kept as they are.
                Text = data["tweet_text"].ToString().Replace("\\n", "\n");
                Tag = data["tweet_tag"].ToString();
                Url = data["tweet_url"].ToString();
                Image = data["tweet_image"].ToString();
            }
        }
    }
}

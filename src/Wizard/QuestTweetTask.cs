/*
 * Fetches the text and image for sharing a quest result.
 */
using System;
namespace Wizard
{

	/// <summary>
	/// ツイートタスク
	/// </summary>
	public class QuestTweetTask : BaseTask
	{

		/// <summary>
		/// ツイート内容のメッセージ
		/// </summary>
		public String Message { get; private set; }

		/// <summary>
		/// ツイートする画像のURL
		/// </summary>
		public String ImagePath { get; private set; }


		public QuestTweetTask()
		{
			this.type = ApiType.Type.QuestTweet;
		}

		protected override int Parse()
		{
			var result = base.Parse();

			if (result != ReturnCode.OK)
			{
				return result;
			}

			var tweetData = this.ResponseData["data"];

			var rawMessage = tweetData["tweet_message"].ToString().Replace("\\n", "\n");
			ImagePath = tweetData["tweet_image"].ToString();
			var shareURL = tweetData["tweet_url"].ToString();
			// The URL fills the {0} slot: "Clear!\\nSee {0}" becomes "Clear!", a real newline,
			// then "See " and the URL. Other braces in the message make String.Format throw.
			Message = System.String.Format(rawMessage, shareURL);

			return result;
		}
	}
}

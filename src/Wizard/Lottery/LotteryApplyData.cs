/*
 * Turns an optional JSON object into dialog text and a banner name, with every string defaulting
 * to empty so callers never meet null.
 */
using LitJson;

namespace Wizard.Lottery
{
	/// <summary>
	/// バトルやストーリーの結果で応募された抽選の知らせ (結果画面の後にダイアログで出す)
	/// 応答の lottery_data ({"title", "message", "image_name"}) から作る。空なら出さない。
	/// </summary>
	public class LotteryApplyData
	{
		/// <summary>出す知らせがあるか</summary>
		public bool IsEnable { get; private set; }

		public string DialogTitle { get; private set; }

		public string DialogMessage { get; private set; }

		/// <summary>ダイアログのバナーの画像名</summary>
		public string BannerFileName { get; private set; }

		/// <summary>
		/// Every instance passes through here, so all strings start empty and IsEnable starts
		/// false.
		/// </summary>
		private LotteryApplyData()
		{
			DialogTitle = "";
			DialogMessage = "";
			BannerFileName = "";
		}

		public LotteryApplyData(JsonData data) : this()
		{
			// A null or non-object value keeps the empty defaults.
			if (data == null || !data.IsObject)
			{
				return;
			}
			DialogTitle = GetString(data, "title");
			DialogMessage = GetString(data, "message");
			BannerFileName = GetString(data, "image_name");
			// A title alone does not make the notice showable; it needs a message or a banner.
			IsEnable = !string.IsNullOrEmpty(DialogMessage) || !string.IsNullOrEmpty(BannerFileName);
		}

		/// <summary>知らせのない結果に使う空の情報</summary>
		public static LotteryApplyData EmptyData()
		{
			return new LotteryApplyData();
		}

		private static string GetString(JsonData json, string key)
		{
			// A missing key or a null value both give an empty string.
			if (!json.Keys.Contains(key) || json[key] == null)
			{
				return "";
			}
			return json[key].ToString();
		}
	}
}

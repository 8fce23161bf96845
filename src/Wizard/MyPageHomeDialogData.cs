/*
 * Reads one dialog description from a server JSON object under a key the caller gives. A missing
 * key, a null value, an empty array or a non-object each leave the empty defaults, and an array
 * gives only its first element. Every text field goes through GetString, which returns an empty
 * string rather than null. IsEnable becomes true only when an image path is present, and Clear
 * returns the object to the empty state.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// ホームやバトル結果の後に一度だけ出すお知らせダイアログの内容
	/// サーバーの応答の key の項目 ({"title", "image_name", "transition_list": [{"button_text", "click", "status"}]}) から作る。
	/// 項目がないか空なら出さない (IsEnable が false)。
	/// </summary>
	public class MyPageHomeDialogData
	{
		/// <summary>ボタン1つ分: 押したときの遷移先 (バナーと同じ click と status)</summary>
		public class TransitionData
		{
			public string ButtonText { get; private set; }
			public string TransitionTarget { get; private set; }
			public string Status { get; private set; }

			public TransitionData(JsonData json)
			{
				ButtonText = GetString(json, "button_text");
				TransitionTarget = GetString(json, "click");
				Status = GetString(json, "status");
			}
		}

		/// <summary>出すダイアログがあるか</summary>
		public bool IsEnable { get; private set; }

		public string DialogTitle { get; private set; }

		/// <summary>ダイアログに出す画像のパス</summary>
		public string FilePath { get; private set; }

		public List<TransitionData> TransitionList { get; private set; }

		/// <summary>
		/// These empty defaults mean callers never see null fields, even when the JSON constructor
		/// returns early.
		/// </summary>
		public MyPageHomeDialogData()
		{
			TransitionList = new List<TransitionData>();
			DialogTitle = "";
			FilePath = "";
		}

		public MyPageHomeDialogData(JsonData data, string key) : this()
		{
			if (data == null || !data.IsObject || !data.Keys.Contains(key) || data[key] == null)
			{
				return;
			}
			var dialog = data[key];
			if (dialog.IsArray)
			{
				if (dialog.Count == 0)
				{
					return;
				}
				// Only the first entry of an array is read; any further entries are ignored.
				dialog = dialog[0];
			}
			if (!dialog.IsObject)
			{
				return;
			}
			DialogTitle = GetString(dialog, "title");
			FilePath = GetString(dialog, "image_name");
			if (dialog.Keys.Contains("transition_list") && dialog["transition_list"] != null && dialog["transition_list"].IsArray)
			{
				var list = dialog["transition_list"];
				for (int i = 0; i < list.Count; i++)
				{
					// Each entry becomes a button even when its fields are missing, because
					// GetString turns those into empty strings.
					TransitionList.Add(new TransitionData(list[i]));
				}
			}
			// A title or buttons alone do not enable the dialog; it needs an image path.
			IsEnable = !string.IsNullOrEmpty(FilePath);
		}

		/// <summary>出し終えたら空にする (二度出さない)</summary>
		public void Clear()
		{
			IsEnable = false;
			DialogTitle = "";
			FilePath = "";
			// The list is emptied in place, so anyone holding TransitionList still holds the same
			// instance.
			TransitionList.Clear();
		}

		private static string GetString(JsonData json, string key)
		{
			if (json == null || !json.IsObject || !json.Keys.Contains(key) || json[key] == null)
			{
				return "";
			}
			// Values that are not strings come back in their ToString form.
			return json[key].ToString();
		}
	}
}

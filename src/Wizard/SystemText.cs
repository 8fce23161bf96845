/*
 * Loads key-to-text tables for the current text language and for English. A lookup tries the
 * current table, then English, then returns the key itself. Initialize must run before Get or
 * Count give anything but keys. The static Get turns any objects into strings before formatting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 汎用テキスト (画面の文言)
	/// テキスト言語ごとのファイル Resources/Text/system_text_{言語}.txt を読む。1行が「キー[タブ]文言」で、文言の \n は改行になる。
	/// 今の言語にないキーは英語のファイルから探し、どちらにもなければキーそのものを返す。
	/// </summary>
	public class SystemText
	{
		private const string TEXT_PATH_FORMAT = "Text/system_text_{0}";

		private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
		private readonly Dictionary<string, string> _fallbackTexts = new Dictionary<string, string>();

		/// <summary>読み込んだテキストの言語 (Global.LANG_TYPE の名前)</summary>
		public string RegionCode { get; private set; }

		/// <summary>
		/// 今のテキスト言語の文言を読み込み直す
		/// </summary>
		public void Initialize()
		{
			RegionCode = Cute.CustomPreference.GetTextLanguage();
			if (string.IsNullOrEmpty(RegionCode))
			{
				// With no language set, both tables are loaded from the English file.
				RegionCode = Global.LANG_TYPE.Eng.ToString();
			}
			Load(RegionCode, _texts);
			Load(Global.LANG_TYPE.Eng.ToString(), _fallbackTexts);
		}

		private static void Load(string language, Dictionary<string, string> texts)
		{
			texts.Clear();
			var asset = Resources.Load<TextAsset>(string.Format(TEXT_PATH_FORMAT, language));
			if (asset == null || string.IsNullOrEmpty(asset.text))
			{
				return;
			}
			foreach (var rawLine in asset.text.Split('\n'))
			{
				var line = rawLine.TrimEnd('\r');
				int tab = line.IndexOf('\t');
				// Skips lines with no tab, a tab at the start (an empty key) or a leading #. A
				// later line with the same key overwrites an earlier one.
				if (tab <= 0 || line.StartsWith("#"))
				{
					continue;
				}
				// Only the first tab splits the line, so further tabs stay in the text. A literal
				// backslash-n becomes a newline.
				texts[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
			}
		}

		/// <summary>
		/// キーの文言。args があれば {0}, {1}... に埋め込む
		/// </summary>
		public string Get(string key, params string[] args)
		{
			string text;
			if (key == null)
			{
				return "";
			}
			if (!_texts.TryGetValue(key, out text) && !_fallbackTexts.TryGetValue(key, out text))
			{
				text = key;
			}
			if (args == null || args.Length == 0)
			{
				return text;
			}
			return string.Format(text, args);
		}

		/// <summary>
		/// prefix の後ろが番号だけのキー (例: Load_Title0001, Load_Title0002...) の数
		/// </summary>
		public int Count(string prefix)
		{
			var keys = new HashSet<string>();
			foreach (var table in new[] { _texts, _fallbackTexts })
			{
				foreach (var key in table.Keys)
				{
					// The set counts a key found in both tables once. For example, Load_Title0001
					// in both tables plus Load_Title0002 only in English gives 2, and Load_TitleA
					// is not counted.
					if (key.Length > prefix.Length && key.StartsWith(prefix) && IsDigits(key.Substring(prefix.Length)))
					{
						keys.Add(key);
					}
				}
			}
			return keys.Count;
		}

		private static bool IsDigits(string text)
		{
			foreach (var c in text)
			{
				if (c < '0' || c > '9')
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Data.SystemText の文言 (型名から呼ぶ形: SystemText.Get(key))
		/// </summary>
		public static string Get(string key, params object[] args)
		{
			return Data.SystemText.Get(key, System.Array.ConvertAll(args ?? new object[0], arg => arg?.ToString()));
		}
	}

	public partial class Data
	{
		/// <summary>汎用テキスト (起動時に作って Initialize する)</summary>
		public static SystemText SystemText = new SystemText();
	}
}

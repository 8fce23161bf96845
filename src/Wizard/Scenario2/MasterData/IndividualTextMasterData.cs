/*
 * Builds a read-only map from text Id to body out of CSV rows and serves each body in two forms,
 * message-window text and log text. Both forms pass through the RubyText helpers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Wizard.Scenario2.MasterData
{
	public class IndividualTextMasterData
	{
		private readonly ReadOnlyDictionary<string, string> _textDict;
		
		/// <summary>
		/// インスタンスを初期化する
		/// </summary>
		/// <param name="originalData">もととなるデータ</param>
		public IndividualTextMasterData(string originalData)
		{
			_textDict = ToReadOnlyDict(CreateTextDict(originalData));
		}

		/// <summary>
		/// テキストディクショナリを作成する
		/// </summary>
		/// <param name="originalData">もととなるデータ</param>
		/// <returns>テキストディクショナリ(キー：テキストId、値：テキスト本文)</returns>
		private static Dictionary<string, string> CreateTextDict(string originalData)
		{
			var dict = new Dictionary<string, string>();			

			var lines = Cute.Utility.ConvertCSV(originalData, true);
			
			foreach (var line in lines)
			{
				var values = ((System.Collections.ArrayList)line).ToArray(typeof(string)) as string[];
				
				// Only the first two cells are read. A repeated key makes Dictionary.Add throw
				// ArgumentException, so Ids must be unique across the data.
				var key = values[0];
				var value = values[1];
				
				dict.Add(key, value);
			}
			
			return dict;
		}

		/// <summary>
		/// テキストを取得される
		/// </summary>
		/// <param name="id">テキストId</param>
		/// <returns>テキスト本文</returns>
		private string GetText(string id)
		{
			string text;
			// The result of TryGetValue is ignored: a missing Id leaves text null, and that null
			// is returned.
			_textDict.TryGetValue(id, out text);
			
			return text;
		}

		/// <summary>
		/// テキストIdが含まれているかを返す
		/// </summary>
		/// <param name="id">テキストId</param>
		/// <returns>指定したIdが含まれているか</returns>
		public bool Contains(string id)
		{
			return _textDict.ContainsKey(id);
		}
		
		/// <summary>
		/// メッセージウィンドウ用テキストを取得する
		/// </summary>
		/// <param name="id">テキストId</param>
		/// <returns>テキスト本文</returns>
		public string GetMessageWindowText(string id)
		{
			return RubyText.ReplaceDotTagToRubyTag(GetText(id));
		}

		/// <summary>
		/// ログ用テキストを取得する
		/// </summary>
		/// <param name="id">テキストId</param>
		/// <returns>テキスト本文</returns>
		public string GetLogText(string id)
		{
			// RemoveRubyTag runs first, and ReplaceDotTagToRubyTag then works on its output.
			// GetMessageWindowText skips the removal step.
			return RubyText.ReplaceDotTagToRubyTag(RubyText.RemoveRubyTag(GetText(id)));
		}
		
		private static ReadOnlyDictionary<T, U> ToReadOnlyDict<T, U>(Dictionary<T, U> dict)
		{
			return new ReadOnlyDictionary<T, U>(dict);
		}
	}
}

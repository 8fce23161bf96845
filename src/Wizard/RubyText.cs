using System.Text.RegularExpressions;

namespace Wizard
{
	/// <summary>
	/// The scenario text's markup for readings (ruby) and emphasis dots. A ruby tag puts a reading
	/// over its base text: [ruby=reading]base[/ruby]. A dot tag marks text for emphasis dots:
	/// [dot]text[/dot]; it is shown as a ruby of one dot over each character.
	/// </summary>
	public static class RubyText
	{
		private const string EMPHASIS_DOT = "・";

		private static readonly Regex RUBY_TAG = new Regex(@"\[ruby=([^\]]*)\](.*?)\[/ruby\]", RegexOptions.Singleline);

		private static readonly Regex DOT_TAG = new Regex(@"\[dot\](.*?)\[/dot\]", RegexOptions.Singleline);

		/// <summary>
		/// Leaves the base text of every ruby tag, e.g. "[ruby=かんじ]漢字[/ruby]" gives "漢字".
		/// A null text stays null.
		/// </summary>
		public static string RemoveRubyTag(string text)
		{
			if (text == null)
			{
				return null;
			}

			return RUBY_TAG.Replace(text, match => match.Groups[2].Value);
		}

		/// <summary>
		/// Turns each dot tag into one ruby tag a character, e.g. "[dot]本当[/dot]" gives
		/// "[ruby=・]本[/ruby][ruby=・]当[/ruby]". A null text stays null.
		/// </summary>
		public static string ReplaceDotTagToRubyTag(string text)
		{
			if (text == null)
			{
				return null;
			}

			return DOT_TAG.Replace(text, match =>
			{
				var builder = new System.Text.StringBuilder();
				foreach (var c in match.Groups[1].Value)
				{
					builder.Append("[ruby=").Append(EMPHASIS_DOT).Append("]").Append(c).Append("[/ruby]");
				}
				return builder.ToString();
			});
		}
	}
}

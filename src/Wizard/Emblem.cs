/*
 * Holds one emblem master row, parsed by fixed column position, together with the player's
 * acquired, new and favourite flags, and asks MasterLanguage whether the row applies to the
 * current text language.
 */
namespace Wizard
{
	/// <summary>
	/// エンブレム (プロフィールのアイコン) のマスター1行と、その獲得/New/お気に入りの状態。
	/// 行は「emblem_id, カテゴリID, 名前, 画像名, 対応言語 (カンマ区切り、空ならすべて)」。
	/// </summary>
	public class Emblem
	{
		public long _id { get; private set; }
		public int _categoryId { get; private set; }
		public string _name { get; private set; }
		public string _path { get; private set; }

		private readonly string[] _languages;

		public bool IsAcquired { get; private set; }
		public bool IsNew { get; private set; }
		public bool IsFavorite { get; private set; }

		public Emblem(string[] columns)
		{
			int i = 0;
			_id = long.Parse(columns[i++]);
			// A missing or empty category gives 0; i is advanced on its own line so the later
			// columns keep their positions either way.
			_categoryId = columns.Length > i && columns[i] != "" ? int.Parse(columns[i]) : 0;
			i++;
			_name = columns.Length > i ? columns[i++] : _id.ToString();
			// A missing or empty image column falls back to the id as text, so id 105 gives the
			// path "105".
			_path = columns.Length > i && columns[i] != "" ? columns[i] : _id.ToString();
			i++;
			_languages = columns.Length > i && columns[i] != "" ? columns[i].Split(',') : new string[0];
		}

		/// <summary>今のテキスト言語で使えるか (対応言語の指定がなければどの言語でも)</summary>
		public bool IsEnableInCurrentLanguage
		{
			get { return MasterLanguage.IsEnable(_languages); }
		}

		public void Acquired()
		{
			// Only the first acquisition raises the new mark; acquiring it again leaves IsNew as
			// it is, so a mark already cleared stays cleared.
			if (!IsAcquired)
			{
				IsNew = true;
			}
			IsAcquired = true;
		}

		public void SetNew()
		{
			IsNew = true;
		}

		public void UnsetNew()
		{
			IsNew = false;
		}

		public void SetFavorite(bool favorite)
		{
			IsFavorite = favorite;
		}
	}

	/// <summary>The language columns of the masters: an item names the text languages it is shown in.</summary>
	public static class MasterLanguage
	{
		public static bool IsEnable(string[] languages)
		{
			if (languages == null || languages.Length == 0)
			{
				return true;
			}
			string current = Cute.CustomPreference.GetTextLanguage();
			if (string.IsNullOrEmpty(current))
			{
				// With no text language saved, entries are compared with the English type name.
				current = Global.LANG_TYPE.Eng.ToString();
			}
			foreach (string language in languages)
			{
				// Entries are trimmed, so a list written with spaces after its commas still
				// matches.
				if (language.Trim() == current)
				{
					return true;
				}
			}
			return false;
		}
	}
}

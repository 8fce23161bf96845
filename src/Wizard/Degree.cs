/*
 * Holds one row of the title master and the player's state for it. The constructor reads the
 * columns in a fixed order and gives defaults to any missing trailing columns. Acquired, SetNew,
 * UnsetNew and SetFavorite change the acquired, new and favorite flags, which DegreeMgr sets by
 * ID.
 */
namespace Wizard
{
	/// <summary>
	/// 称号のマスター1行と、その獲得/New/お気に入りの状態。
	/// 行は「degree_id, カテゴリID, 名前, 達成条件のテキストID, 特別 (未獲得なら出さない: 0/1), プレミアム (0/1), 対応言語」。
	/// </summary>
	public class Degree
	{
		public int _id { get; private set; }
		public int _categoryId { get; private set; }
		public string _name { get; private set; }
		public string _achievementText { get; private set; }
		public bool _isSpecial { get; private set; }

		/// <summary>プレミアム称号 (専用の枠と演出で表示する)</summary>
		public bool IsPremium { get; private set; }

		private readonly string[] _languages;

		public bool IsAcquired { get; private set; }
		public bool IsNew { get; private set; }
		public bool IsFavorite { get; private set; }

		public Degree(string[] columns)
		{
			int i = 0;
			_id = int.Parse(columns[i++]);
			// An empty or missing category gives 0, and the separate i++ below moves the index on
			// either way, so the name is always read from the third column.
			_categoryId = columns.Length > i && columns[i] != "" ? int.Parse(columns[i]) : 0;
			i++;
			// A row with only an ID uses the ID as the name; the columns {"1001"} give the name
			// "1001".
			_name = columns.Length > i ? columns[i++] : _id.ToString();
			_achievementText = columns.Length > i ? columns[i++] : string.Empty;
			// Only the exact text "1" counts as true; "0", any other text or a missing column give
			// false.
			_isSpecial = columns.Length > i && columns[i++] == "1";
			IsPremium = columns.Length > i && columns[i++] == "1";
			_languages = columns.Length > i && columns[i] != "" ? columns[i].Split(',') : new string[0];
		}

		public bool IsEnableInCurrentLanguage
		{
			get { return MasterLanguage.IsEnable(_languages); }
		}

		public void Acquired()
		{
			// New is set only the first time a title is acquired, so acquiring an owned title
			// again leaves a cleared New flag off.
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
}

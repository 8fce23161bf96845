/*
 * Holds one sleeve master row and the player's state for it. A row is either parsed from split
 * columns or built directly, and acquiring a sleeve marks it new only the first time.
 */
namespace Wizard
{
	/// <summary>
	/// スリーブ (カード裏面の着せ替え) のマスター1行と、その獲得/New/お気に入りの状態。
	/// 行は「sleeve_id, カテゴリID, 名前のテキストID, プレミアムなら1」。
	/// </summary>
	public class Sleeve
	{
		public long sleeve_id { get; private set; }

		public int _categoryId { get; private set; }

		public string sleeve_name { get; private set; }

		/// <summary>プレミアムスリーブ (動くスリーブ) か</summary>
		public bool IsPremiumSleeve { get; private set; }

		public bool IsAcquired { get; private set; }

		public bool IsNew { get; private set; }

		public bool IsFavorite { get; private set; }

		public Sleeve(long id, int categoryId, string name, bool isPremium)
		{
			sleeve_id = id;
			_categoryId = categoryId;
			sleeve_name = name;
			IsPremiumSleeve = isPremium;
		}

		public Sleeve(string[] columns)
		{
			int i = 0;
			sleeve_id = long.Parse(columns[i++]);
			// Trailing columns are optional, and i advances only when a column exists. A row with
			// just the id gets category 0, the id as its name and no premium flag.
			_categoryId = columns.Length > i ? int.Parse(columns[i++]) : 0;
			sleeve_name = columns.Length > i ? Data.Master.GetSleeveProductText(columns[i++]) : sleeve_id.ToString();
			IsPremiumSleeve = columns.Length > i && columns[i++] == "1";
		}

		/// <summary>獲得した。初めての獲得なら New になる</summary>
		public void Acquired()
		{
			// A repeat acquisition leaves IsNew as UnsetNew last set it.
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
	}
}

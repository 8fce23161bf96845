namespace Wizard
{
	/// <summary>
	/// ビルド環境内容
	/// </summary>
	public class BuildDeckCard
	{
		/// <summary>
		/// 対象のBuildDeckデータのID
		/// </summary>
		public int _id;

		/// <summary>
		/// カード情報ID
		/// </summary>
		public int _cardId;

		/// <summary>
		/// 枚数
		/// </summary>
		public int _number;

		/// <summary>
		/// スポットカードかどうか
		/// </summary>
		public bool IsSpotCard { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="columns"></param>
		public BuildDeckCard(string[] columns)
		{
			// Column order is id, card id, number, spot flag. Every column must parse as an int.
			int j = 0;

			_id = int.Parse(columns[j++]);
			_cardId = int.Parse(columns[j++]);
			_number = int.Parse(columns[j++]);
			// Any non-zero flag counts as a spot card, so 1 and 2 both give true.
			IsSpotCard = int.Parse(columns[j++]) != 0;
		}
	}
}

using Wizard;

namespace Wizard
{
	/// <summary>
	/// スリーブカテゴリ
	/// </summary>
	public class SleeveCategory
	{
		/// <summary>
		/// Gets ID.
		/// </summary>
		/// <value>The id.</value>
		public int Id { get; }


		/// <summary>
		/// Gets 名前.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; }


		/// <summary>
		/// Initializes a new instance of the <see cref="Wizard.SleeveCategory"/> class.
		/// </summary>
		/// <param name="columns">Columns.</param>
		public SleeveCategory(string[] columns)
		{
			// Columns are read in fixed order: id first, then the text id. A missing column or a
			// non-numeric id throws here.
			var i = 0;
			Id = int.Parse(columns[i++]);
			Name = ConvertToCategoryText(columns[i++]);
		}


		/// <summary>
		/// マスターデータをカテゴリテキストへと変換する
		/// </summary>
		/// <returns>The to category text.</returns>
		/// <param name="textId">Text identifier.</param>
		string ConvertToCategoryText(string textId)
		{
			return Data.Master.GetSleeveCategoryText(textId);
		}
	}
}

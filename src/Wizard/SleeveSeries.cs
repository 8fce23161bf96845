namespace Wizard
{
	/// <summary>
	/// スリーブシリーズ情報
	/// </summary>
	public class SleeveSeries : BaseSeriesData
	{
		/// <summary>
		/// インデックス
		/// </summary>
		int index = 0;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="columns">Columns.</param>
		public SleeveSeries(string[] columns)
		{
			// Expects at least five columns in this order: id, name text id, introduction text id,
			// title path, drumroll path.
			Id = int.Parse(columns[index++]);
			Name = ConvName(columns[index++]);
			Introduction = ConvName(columns[index++]);
			TitlePath = columns[index++];
			DrumrollPath = columns[index++];
		}


		/// <summary>
		/// マスターデータをテキストへと変換する
		/// </summary>
		/// <returns>The name.</returns>
		/// <param name="id">Identifier.</param>
		string ConvName(string id)
		{
			return Data.Master.GetSleeveSeriesText(id);
		}
	}
}

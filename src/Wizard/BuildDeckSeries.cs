/*
 * Fills a series record from one CSV row in fixed order: ID, name key, introduction key, title
 * path, drumroll path.
 */
namespace Wizard
{
	/// <summary>
	/// ビルド内容情報
	/// </summary>
	public class BuildDeckSeries : BaseSeriesData
	{
		/// <summary>
		/// インデックス
		/// </summary>
		private int _index = 0;

		public BuildDeckSeries(string[] columns)
		{
			Id = int.Parse(columns[_index++]);
            // Name and introduction columns are text keys resolved through master data; the two
            // path columns are stored raw.
            Name = ConvSeriesText(columns[_index++]);
			Introduction = ConvSeriesText(columns[_index++]);
			TitlePath = columns[_index++];
			DrumrollPath = columns[_index++];
		}

		private string ConvSeriesText(string id)
		{
			return Data.Master.GetBuildDeckSeriesText(id);
		}
	}
}

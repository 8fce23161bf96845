/*
 * Reads an ID from column 0 and resolves column 1, a text key, into a degree category name.
 */
namespace Wizard
{
	public class DegreeCategory
	{
		public int Id { get; }
		public string Name { get; }

		public DegreeCategory(string[] columns)
		{
			var i = 0;

			Id = int.Parse(columns[i++]);
			Name = ConvertToCategoryText(columns[i++]);
		}

		private string ConvertToCategoryText(string textId)
		{
			return Data.Master.GetDegreeCategoryText(textId);
		}
    }
}

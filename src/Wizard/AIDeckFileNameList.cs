/*
 * Builds a lookup from integer deck IDs to file names out of parsed CSV rows, where column 0 holds
 * the ID and column 1 the name, then serves single names by ID or all names at once.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	public class AIDeckFileNameList
	{
		private const int DECK_ID_INDEX = 0;
		private const int FILE_NAME_INDEX = 1;
        
		private readonly Dictionary<int, string> _dataTable = new Dictionary<int, string>();
  

		public AIDeckFileNameList(List<string[]> csvData)
		{
			foreach (var row in csvData)
			{
				// int.Parse throws on a non-numeric first column, and Add below throws on a
				// repeated ID, so one bad row stops construction.
				var iroNo = int.Parse(row[DECK_ID_INDEX]);
				var fileName = row[FILE_NAME_INDEX];
                
				_dataTable.Add(iroNo, fileName);
			}
		}

		public string GetFileName(int id)
		{
			// The indexer throws KeyNotFoundException for an unknown ID; there is no empty-string
			// fallback here.
			return this._dataTable[id];
		}
        
        /// <summary>
        /// 存在するすべてのファイル名のリストを返す
        /// </summary>
        /// <returns></returns>
        public List<string> GetFileNameList()
        {
            return _dataTable.Values.ToList();
        }        
	}
}

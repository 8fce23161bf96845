/*
 * Maps style IDs to file names from CSV rows (ID in column 0, name in column 1), giving one name
 * per ID or the full list of names.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	public class AIStyleFileNameList
	{
		private const int STYLE_ID_INDEX = 0;
		private const int FILE_NAME_INDEX = 1;
        
		private readonly Dictionary<int, string> _dataTable = new Dictionary<int, string>();

		public AIStyleFileNameList(List<string[]> csvData)
		{
			foreach (var row in csvData)
			{
				var styleId = int.Parse(row[STYLE_ID_INDEX]);
				var fileName = row[FILE_NAME_INDEX];
                
				// A duplicate style ID makes Add throw, which aborts the whole construction.
				_dataTable.Add(styleId, fileName);
			}
		}

		public string GetFileName(int id)
		{
			// Missing IDs return an empty string, matching the emote list rather than the deck
			// list, which throws.
			if(this._dataTable.ContainsKey(id)){
				return this._dataTable[id];
			}else {
				return "";
			}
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

/*
 * Maps emote IDs to file names from CSV rows, with the ID in column 0 and the name in column 1,
 * and answers lookups by ID or returns every name.
 */
using System.Collections.Generic;
using System.Linq;


namespace Wizard
{
	public class AIEmoteFileNameList
	{
		private const int EMOTE_ID_INDEX = 0;
		private const int FILE_NAME_INDEX = 1;
        
		private readonly Dictionary<int, string> _dataTable = new Dictionary<int, string>();
  

		public AIEmoteFileNameList(List<string[]> csvData)
		{
			foreach (var row in csvData)
			{
				var emoteId = int.Parse(row[EMOTE_ID_INDEX]);
				var fileName = row[FILE_NAME_INDEX];
                
				// Add throws ArgumentException if two rows share an emote ID.
				_dataTable.Add(emoteId, fileName);
			}
		}

		public string GetFileName(int emoteId)
		{
			// An unknown ID yields an empty string instead of an exception, so callers must treat
			// "" as not found.
			if(this._dataTable.ContainsKey(emoteId)){
				return this._dataTable[emoteId];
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
            // ToList copies the values into a new list, so changing it leaves the table untouched.
            return _dataTable.Values.ToList();
        }
	}
}

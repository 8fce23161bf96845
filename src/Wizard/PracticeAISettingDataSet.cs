/*
 * Stores practice AI settings keyed by the pair of ClassId and Difficulty, keeping the first row
 * added for each pair.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	public class PracticeAISettingDataSet
	{
		private List<PracticeAISettingData> _dataTable;

		public PracticeAISettingDataSet()
		{
			_dataTable = new List<PracticeAISettingData> ();
		}

		public void AddData(PracticeAISettingData data)
		{
			//すでに同じIDが登録されていたら追加しない
			if (!_dataTable.Any (d => d.ClassId == data.ClassId && d.Difficulty == data.Difficulty)) {
				_dataTable.Add (data);
			}
		}

		public PracticeAISettingData GetSettingData(int classId, int difficulty)
		{
			// First throws InvalidOperationException when no row has this class and difficulty.
			return _dataTable.First (d => d.ClassId == classId && d.Difficulty == difficulty);
		}

		public List<PracticeAISettingData> GetSettingDataTable()
		{
			// Returns the internal list itself, so changes by the caller alter the table and skip
			// the duplicate check.
			return _dataTable;
		}
	}
}

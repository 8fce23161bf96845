/*
 * Stores story AI settings keyed by EnemyAiId, keeping only the first row added for each id.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	public class StoryAISettingDataSet
	{
		private List<StoryAISettingData> _dataTable;

		public StoryAISettingDataSet()
		{
			_dataTable = new List<StoryAISettingData> ();
		}

		public void AddData(StoryAISettingData data)
		{
			//すでに同じIDが登録されていたら追加しない
			if (!_dataTable.Any (d => d.EnemyAiId == data.EnemyAiId)) {
				_dataTable.Add (data);
			}
		}

		public StoryAISettingData GetSettingData(int enemyAiId)
		{
			// First throws InvalidOperationException when no row has this id.
			return _dataTable.First (d => d.EnemyAiId == enemyAiId);
		}

		public List<StoryAISettingData> GetSettingDataTable()
		{
			// Returns the internal list itself, not a copy.
			return _dataTable;
		}
	}
}

/*
 * Stores rank-match AI settings keyed by EnemyAiId, keeping only the first row added for each id.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    public class RankMatchAISettingDataSet
    {
        private List<RankMatchAISettingData> _dataTable;

        public RankMatchAISettingDataSet()
        {
            _dataTable = new List<RankMatchAISettingData>();
        }

        /// <summary>
        /// A later row with an EnemyAiId already present is dropped without notice.
        /// </summary>
        public void AddData(RankMatchAISettingData data)
        {
            //すでに同じIDが登録されていたら追加しない
            if (!_dataTable.Any(d => d.EnemyAiId == data.EnemyAiId))
            {
                _dataTable.Add(data);
            }
        }

        public RankMatchAISettingData GetSettingData(int enemyAiId)
        {
            // First throws InvalidOperationException when no row has this id.
            return _dataTable.First(d => d.EnemyAiId == enemyAiId);
        }
    }
}

/*
 * Collects scenario log entries, skipping any whose TextId is already recorded. CreateLogsUI then
 * builds a ScenarioLogsUI from them. Dispose destroys the most recently created UI and empties the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// シナリオログの管理を行うクラス
    /// </summary>
    public class ScenarioLogsManager : MonoBehaviour
    {
        /// <summary> シナリオログのUIのプレハブ </summary>
        [SerializeField] ScenarioLogsUI _logsUIPrefab;

        /// <summary> データを持つリスト </summary>
        readonly List<ScenarioLogData> _logDataList = new List<ScenarioLogData>();

        /// <summary> 画面に表示されているUI </summary>
        ScenarioLogsUI _logsUI;


        public void Dispose()
        {
            if (_logsUI != null)
            {
                Destroy(_logsUI.gameObject);
            }
            _logDataList.Clear();
        }


        /// <summary>
        /// シナリオログのデータを追加する
        /// </summary>
        /// <param name="data">データ</param>
        public void AddLogData(ScenarioLogData data)
        {
            //すでに同じ内容が記録済みなら記録しない
            bool duplicate = _logDataList.Any(d =>
                d.TextId == data.TextId
            );
            // Duplicates are matched by TextId alone, so a later entry with the same id but
            // different text or type is dropped and the first one kept.
            if (duplicate) { return; }

            _logDataList.Add(data);
        }


        /// <summary>
        /// シナリオログのUIを生成する
        /// </summary>
        /// <returns>生成したUI</returns>
        public ScenarioLogsUI CreateLogsUI()
        {
            // Each call instantiates a new UI and overwrites _logsUI. Dispose can only destroy the
            // one stored last.
            _logsUI = NGUITools.AddChild(gameObject, _logsUIPrefab.gameObject).GetComponent<ScenarioLogsUI>();
            _logsUI.Init(_logDataList);
            return _logsUI;
        }
    }
}

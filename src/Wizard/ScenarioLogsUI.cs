/*
 * Turns a list of log entries into plates stacked in a scrolling grid. The plate prefab is picked
 * by log type, and the line on the last plate is hidden. ScrollStartValue tells the caller whether
 * the content overflows the panel: 0 means it fits and 1 means it does not.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// シナリオログのUIクラス
    /// </summary>
    public class ScenarioLogsUI : MonoBehaviour
    {
        /// <summary> ログのプレートを表示するスクロールビュー </summary>
        [SerializeField] UIScrollView _platesScrollView;
        /// <summary> ログのプレートを配置するグリッド </summary>
        [SerializeField] UIGrid _platesGrid;
        /// <summary> ログのプレートのプレハブ </summary>
        [SerializeField] ScenarioLogPlateMessage _logPlateMessagePrefab;
        /// <summary> 選択肢の件数分だけ展開する選択肢のプレートのプレハブ </summary>
        [SerializeField] ScenarioLogPlateChoices _logPlateChoicesPrefab;
        /// <summary> ボイスが無いナレーションのプレート </summary>
        [SerializeField] ScenarioLogPlateNarrationNoVoice _logPlateNarrationNoVoicePrefab;


        public UIScrollView ScrollView
        {
            get { return _platesScrollView; }
        }


        public float ScrollStartValue
        {
            get
            {
                // The content height is estimated as cellHeight times the number of grid children.
                // For example, with cellHeight 100 and a panel 600 high, 5 plates (500) return 0
                // and 8 plates (800) return 1.
                if (_platesGrid.cellHeight * _platesGrid.transform.childCount <= _platesScrollView.panel.height)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }


        public void Init(IReadOnlyList<ScenarioLogData> logDataList)
        {
            CreateLogPlates(logDataList);
            // The layout runs once after all the plates exist, so it also covers the case where
            // nothing was created.
            _platesGrid.Reposition();
        }


        void CreateLogPlates(IReadOnlyList<ScenarioLogData> logDataList)
        {
            // With no entries, no plate is created and no line is hidden.
            if (logDataList.Count == 0) { return; }

            ScenarioLogPlateBase lastCreatedPlate = null;
            foreach (var log in logDataList)
            {
                //最初のフェードだけならリストに何も入ってないので対策
                if (log.Type == ScenarioLogData.LogType.Unknown) { continue; }
                // Only the last value assigned survives the loop. If the final entry's type is not
                // handled by CreateLogPlate, the value is null and no line is hidden.
                lastCreatedPlate = CreateLogPlate(log);
            }

            //一番最後に生成したログの境界線を非表示にする
            if (lastCreatedPlate != null)
            {
                // Hiding the last plate's line leaves no divider after the final entry.
                lastCreatedPlate.HideLine();
            }
        }


        /// <summary>
        /// Maps a log type to its prefab and fills it in, returning the plate so the caller can
        /// track the last one.
        /// </summary>
        ScenarioLogPlateBase CreateLogPlate(ScenarioLogData logData)
        {
            switch (logData.Type)
            {
                case ScenarioLogData.LogType.Message:
                    {
                        var plate = NGUITools.AddChild(_platesGrid.gameObject, _logPlateMessagePrefab.gameObject).GetComponent<ScenarioLogPlateMessage>();
                        plate.Init(logData.Name, logData.Message, logData.VoicePlayButtonClickCallback);
                        return plate;
                    }
                case ScenarioLogData.LogType.Choices:
                    {
                        var plate = NGUITools.AddChild(_platesGrid.gameObject, _logPlateChoicesPrefab.gameObject).GetComponent<ScenarioLogPlateChoices>();
                        plate.Init(logData.ChoiceTextList, logData.ChosenIndex);
                        return plate;
                    }
                case ScenarioLogData.LogType.NarrationWithVoice:
                    {
                        // Narration with voice reuses the message prefab with an empty speaker
                        // name, so it gets the voice play button.
                        var plate = NGUITools.AddChild(_platesGrid.gameObject, _logPlateMessagePrefab.gameObject).GetComponent<ScenarioLogPlateMessage>();
                        plate.Init(string.Empty, logData.Narration, logData.VoicePlayButtonClickCallback);
                        return plate;
                    }
                case ScenarioLogData.LogType.NarrationNoVoice:
                    {
                        var plate = NGUITools.AddChild(_platesGrid.gameObject, _logPlateNarrationNoVoicePrefab.gameObject).GetComponent<ScenarioLogPlateNarrationNoVoice>();
                        plate.Init(logData.Narration);
                        return plate;
                    }
                default:
                    // Unhandled types, including Unknown, create no plate.
                    return null;
            }
        }
    }
}

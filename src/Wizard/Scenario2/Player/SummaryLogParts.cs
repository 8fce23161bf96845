/*
 * Shows a summary log entry's text in one label through SetWrapText.
 */
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// サマリーログコンテンツの部品
    /// </summary>
    public class SummaryLogParts : MonoBehaviour
    {
        [SerializeField]
        private UILabel _summaryLabel;

        public void SetData(string summaryText)
        {
            _summaryLabel.SetWrapText(summaryText);
        }
    }
}

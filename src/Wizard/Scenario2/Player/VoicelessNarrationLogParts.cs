/*
 * Shows a narration log entry that has no voice, as wrapped text in a single label with no voice
 * button.
 */
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// ナレーションログコンテンツの部品
    /// </summary>
    public class VoicelessNarrationLogParts : MonoBehaviour
    {
        [SerializeField]
        private UILabel _narrationLabel;

        public void SetData(string narrationText)
        {
            _narrationLabel.SetWrapText(narrationText);
        }
    }
}

/*
 * Shows a voiced narration log entry as wrapped text, plus a voice button that is visible only
 * when a click callback is supplied.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// ナレーションログコンテンツの部品
    /// </summary>
    public class NarrationLogParts : MonoBehaviour
    {
        [SerializeField]
        private UILabel _narrationLabel;

        [SerializeField]
        private UIButton _voiceButton;

        public void SetData(string narrationText, Action voiceButtonClickCallback)
        {
            _narrationLabel.SetWrapText(narrationText);

            // The click handler is replaced on each call, so the button never invokes an earlier
            // entry's callback.
            _voiceButton.gameObject.SetActive(voiceButtonClickCallback != null);
#pragma warning disable CS0618
            EventDelegate.Set(_voiceButton.onClick, () => voiceButtonClickCallback.Call());
#pragma warning restore CS0618
        }
    }
}

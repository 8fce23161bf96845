/*
 * Renders one log entry by choosing, from the runtime type of an IMessageLogData, which of five
 * child parts to show. SetData first hides every part, then a typed overload activates and fills
 * the matching one, so only one part is visible afterwards. Message and narration entries get a
 * voice button callback built from the voice id, the canPlayVoice flag and the supplied play
 * function. Summary, voiceless narration and choice entries never get a voice button. The
 * separator line is toggled separately by the caller through SetLineActive.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// メッセージログコンテンツ
    /// </summary>
    public class MessageLogPlate : MonoBehaviour
    {
        [SerializeField]
        private SummaryLogParts _summaryLogParts;

        [SerializeField]
        private MessageLogParts _messageLogParts;

        [SerializeField]
        private NarrationLogParts _narrationLogParts;

        [SerializeField]
        private VoicelessNarrationLogParts _voicelessNarrationLogParts;

        [SerializeField]
        private ChoiceLogParts _choiceLogParts;

        [SerializeField]
        private GameObject _line;

        public void SetData(IMessageLogData data, bool canPlayVoice, Action<string> voicePlayFunc)
        {
            // Hiding first matters when a plate is filled more than once. Without it, the part
            // from an earlier entry of another kind would stay visible next to the new one.
            HideAllParts();

            switch (data)
            {
                case SummaryLogData x:
                    SetData(x);
                    break;
                case MessageLogData x:
                    SetData(x, canPlayVoice, voicePlayFunc);
                    break;
                case NarrationLogData x:
                    SetData(x, canPlayVoice, voicePlayFunc);
                    break;
                case VoicelessNarrationLogData x:
                    SetData(x);
                    break;
                case ChoiceLogData x:
                    SetData(x);
                    break;
                // Any other IMessageLogData type throws instead of leaving an empty plate. A null
                // data also lands here, because type patterns never match null.
                default:
                    throw new ArgumentOutOfRangeException(nameof(data));
            }
        }

        private void HideAllParts()
        {
            _summaryLogParts.gameObject.SetActive(false);
            _messageLogParts.gameObject.SetActive(false);
            _narrationLogParts.gameObject.SetActive(false);
            _voicelessNarrationLogParts.gameObject.SetActive(false);
            _choiceLogParts.gameObject.SetActive(false);
        }

        private void SetData(SummaryLogData data)
        {
            _summaryLogParts.gameObject.SetActive(true);
            _summaryLogParts.SetData(data.SummaryText);
        }

        private void SetData(MessageLogData data, bool canPlayVoice, Action<string> voicePlayFunc)
        {
            var voiceButtonClickFunc = CreateVoiceButtonClickFunc(data.VoiceId, canPlayVoice, voicePlayFunc);

            _messageLogParts.gameObject.SetActive(true);
            _messageLogParts.SetData(data.NameText, data.MessageText, voiceButtonClickFunc);
        }

        private void SetData(NarrationLogData data, bool canPlayVoice, Action<string> voicePlayFunc)
        {
            var voiceButtonClickFunc = CreateVoiceButtonClickFunc(data.VoiceId, canPlayVoice, voicePlayFunc);

            _narrationLogParts.gameObject.SetActive(true);
            _narrationLogParts.SetData(data.NarrationText, voiceButtonClickFunc);
        }

        private void SetData(VoicelessNarrationLogData data)
        {
            _voicelessNarrationLogParts.gameObject.SetActive(true);
            _voicelessNarrationLogParts.SetData(data.NarrationText);
        }

        private void SetData(ChoiceLogData data)
        {
            _choiceLogParts.gameObject.SetActive(true);
            _choiceLogParts.SetData(data.ChoiceTexts, data.ChosenIndex);
        }

        /// <summary>
        /// Returns null, which hides the part's voice button, when playback is off or the entry has
        /// no voice id. Otherwise it returns a closure that plays that captured id through
        /// voicePlayFunc.
        /// </summary>
        private static Action CreateVoiceButtonClickFunc(string voiceId, bool canPlayVoice, Action<string> voicePlayFunc)
        {
            if (!canPlayVoice || voiceId == null)
            {
                return null;
            }

            return () => voicePlayFunc.Call(voiceId);
        }

        public void SetLineActive(bool isActive)
        {
            _line.SetActive(isActive);
        }
    }
}

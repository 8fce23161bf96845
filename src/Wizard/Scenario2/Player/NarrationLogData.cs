/*
 * Message-log entry for narration that has a voice, keeping the command index, the narration text
 * and the voice id.
 */
#nullable enable
namespace Wizard.Scenario2.Player
{
    public class NarrationLogData : IMessageLogData
    {
        public int CommandIndex { get; }
        public string NarrationText { get; }
        public string VoiceId { get; }

        public NarrationLogData(int commandIndex, string narrationText, string voiceId)
        {
            CommandIndex = commandIndex;
            NarrationText = narrationText;
            VoiceId = voiceId;
        }
    }
}

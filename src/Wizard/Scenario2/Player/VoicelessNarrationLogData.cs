/*
 * Log entry for narration without a voice, holding only the command index and the narration text.
 */
namespace Wizard.Scenario2.Player
{
    public class VoicelessNarrationLogData : IMessageLogData
    {
        public int CommandIndex { get; }
        public string NarrationText { get; }

        public VoicelessNarrationLogData(int commandIndex, string narrationText)
        {
            CommandIndex = commandIndex;
            NarrationText = narrationText;
        }
    }
}

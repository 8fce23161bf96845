/*
 * Immutable message-window data with the same two fields as NarrationData, kept as its own type so
 * it can be told apart by type.
 */
namespace Wizard.Scenario2.Player.MessageWindowData
{
    public class VoicelessNarrationData : IMessageWindowData
    {
        public string MessageText { get; }
        public int? TypewriterSpeed { get; }

        public VoicelessNarrationData(string messageText, int? typewriterSpeed)
        {
            MessageText = messageText;
            TypewriterSpeed = typewriterSpeed;
        }
    }
}

/*
 * Immutable message-window data for narration: message text plus a nullable typewriter speed, with
 * no name field.
 */
namespace Wizard.Scenario2.Player.MessageWindowData
{
    public class NarrationData : IMessageWindowData
    {
        public string MessageText { get; }
        public int? TypewriterSpeed { get; }

        public NarrationData(string messageText, int? typewriterSpeed)
        {
            MessageText = messageText;
            TypewriterSpeed = typewriterSpeed;
        }
    }
}

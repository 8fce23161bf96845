/*
 * Immutable message-window data holding a speaker name, the message text, and a nullable
 * typewriter speed.
 */
namespace Wizard.Scenario2.Player.MessageWindowData
{
    public class MessageData : IMessageWindowData
    {
        public string NameText { get; }
        public string MessageText { get; }
        public int? TypewriterSpeed { get; }

        public MessageData(string nameText, string messageText, int? typewriterSpeed)
        {
            NameText = nameText;
            MessageText = messageText;
            TypewriterSpeed = typewriterSpeed;
        }
    }
}

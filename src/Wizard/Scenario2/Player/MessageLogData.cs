/*
 * Message-log entry for a spoken line: the command index, the speaker's name and the message text.
 */
#nullable enable
namespace Wizard.Scenario2.Player
{
    public class MessageLogData : IMessageLogData
    {
        public int CommandIndex { get; }
        public string NameText { get; }
        public string MessageText { get; }
        /// <summary>
        /// Unlike the other fields, the voice id can be set after construction and may stay null.
        /// </summary>
        public string? VoiceId { get; set; }

        public MessageLogData(int commandIndex, string nameText, string messageText)
        {
            CommandIndex = commandIndex;
            NameText = nameText;
            MessageText = messageText;
        }
    }
}

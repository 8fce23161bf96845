/*
 * Builds the one-line system notice for guild and gathering membership events, such as joins,
 * leaves, leader changes and battle start. The message type selects a system text key, and for
 * events about a member the member's name is passed in as the text argument. Every entry has the
 * same fixed 800x38 size, whatever the text.
 */
using System.Collections.Generic;
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
    public class ChatLogContentInfomation : ChatLogContentBase
    {
        /// <summary>
        /// Fixed size shared by every type this class lists. A long text is not measured.
        /// </summary>
        private static readonly Vector2 SIZE_CONTENT = new Vector2(800, 38);

        [SerializeField]
        private UILabel _labelInfoText = null;

        [SerializeField]
        private UILabel _labelTime = null;

        private Dictionary<ChatMessageInfo.eMessageType, string> _infoTextList;

        public override void SetData(ChatMessageInfo messageInfo)
        {
            _labelInfoText.text = GetInfoText(messageInfo);
            _labelTime.text = messageInfo.GetCreateTimeText();
        }

        public override Vector2 GetSize(ChatMessageInfo messageInfo)
        {
            return SIZE_CONTENT;
        }

        private string GetInfoText(ChatMessageInfo messageInfo)
        {
            // Stays null for any message type without a case below. Each of the twelve types in
            // ListMessagetType does have a case.
            string text = null;
            // The name is read before the switch, so every message here needs a UserInfo, even
            // types whose text ignores the name.
            string userName = messageInfo.UserInfo.Name;
            SystemText systemText = Data.SystemText;
            switch (messageInfo.MessageType)
            {
                // ギルド情報
                case ChatMessageInfo.eMessageType.JOIN:
                    // The member's name is passed as the argument for this key, as it is for the
                    // other member events.
                    text = systemText.Get("Guild_Chat_0019", userName);
                    break;

                case ChatMessageInfo.eMessageType.LEAVE:
                    text = systemText.Get("Guild_Chat_0020", userName);
                    break;

                case ChatMessageInfo.eMessageType.CHANGE_LEADER:
                    text = systemText.Get("Guild_Chat_0025", userName);
                    break;

                case ChatMessageInfo.eMessageType.CHANGE_SUB_LEADER:
                    text = systemText.Get("Guild_Chat_0021", userName);
                    break;

                // Creating a guild, the description notice, creating a gathering and starting a
                // gathering battle use their keys without a user name.
                case ChatMessageInfo.eMessageType.CREATE_GUILD:
                    text = systemText.Get("Guild_Chat_0022");
                    break;

                case ChatMessageInfo.eMessageType.REMOVE:
                    text = systemText.Get("Guild_Chat_0023", userName);
                    break;

                case ChatMessageInfo.eMessageType.DESCRIPTION:
                    text = systemText.Get("Guild_Chat_0024");
                    break;

                // ギャザリング
                case ChatMessageInfo.eMessageType.GATHERING_CREATE:
                    text = systemText.Get("Gathering_Chat_0003");
                    break;

                case ChatMessageInfo.eMessageType.GATHERING_JOIN:
                    text = systemText.Get("Gathering_Chat_0004", userName);
                    break;

                case ChatMessageInfo.eMessageType.GATHERING_LEAVE:
                    text = systemText.Get("Gathering_Chat_0005", userName);
                    break;

                case ChatMessageInfo.eMessageType.GATHERING_REMOVE:
                    text = systemText.Get("Gathering_Chat_0006", userName);
                    break;

                case ChatMessageInfo.eMessageType.GATHERING_BATTLE_START:
                    text = systemText.Get("Gathering_Chat_0007");
                    break;
            }

            return text;
        }

        /// <summary>
        /// These are the same twelve types the switch in GetInfoText covers.
        /// </summary>
        public override List<ChatMessageInfo.eMessageType> ListMessagetType { get; } = new List<ChatMessageInfo.eMessageType>()
        {
            ChatMessageInfo.eMessageType.JOIN,
            ChatMessageInfo.eMessageType.LEAVE,
            ChatMessageInfo.eMessageType.CHANGE_LEADER,
            ChatMessageInfo.eMessageType.CHANGE_SUB_LEADER,
            ChatMessageInfo.eMessageType.CREATE_GUILD,
            ChatMessageInfo.eMessageType.REMOVE,
            ChatMessageInfo.eMessageType.DESCRIPTION,
            ChatMessageInfo.eMessageType.GATHERING_CREATE,
            ChatMessageInfo.eMessageType.GATHERING_JOIN,
            ChatMessageInfo.eMessageType.GATHERING_LEAVE,
            ChatMessageInfo.eMessageType.GATHERING_REMOVE,
            ChatMessageInfo.eMessageType.GATHERING_BATTLE_START,
        };
    }
}

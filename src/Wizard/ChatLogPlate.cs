using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// One entry of the chat log: it holds a content view per kind of message (text, stamp, deck,
    /// replay, room, notices...) and shows the one that handles the message it is given.
    /// </summary>
    public class ChatLogPlate : MonoBehaviour
    {
        private ChatLogContentBase[] _contents;

        public ChatMessageInfo MessageInfo { get; private set; }

        //! Height of the entry as laid out in the log.
        public float Height { get; private set; }

        public void Init(IChatSettings chatSettings, ChatConnectController chatConnectCtr, ChatLogUI.PartsForPlate partsForPlate)
        {
            _contents = GetComponentsInChildren<ChatLogContentBase>(true);
            foreach (var content in _contents)
            {
                content.Init(chatSettings, chatConnectCtr, partsForPlate);
            }
        }

        /// <summary>
        /// Shows the message in the content that lists its type and hides the others; an entry
        /// whose type no content handles is left hidden and takes no height.
        /// </summary>
        public void SetData(ChatMessageInfo messageInfo)
        {
            MessageInfo = messageInfo;
            Height = 0f;
            bool found = false;
            foreach (var content in _contents)
            {
                bool isTarget = !found && content.ListMessagetType.Contains(messageInfo.MessageType);
                content.gameObject.SetActive(isTarget);
                if (isTarget)
                {
                    found = true;
                    content.SetData(messageInfo);
                    Height = content.GetSize(messageInfo).y;
                }
            }
            gameObject.SetActive(found && messageInfo.IsVisibleMessage);
        }
    }
}

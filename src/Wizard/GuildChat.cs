/*
 * Guild screen category that hosts the chat. OpenCategory clones the chat prefab under _rootObj
 * and initializes it with the chat settings, four action UIs, the guild's stamps and the
 * guild-chat maintenance type. The caller's open callback runs once Chat.Init reports back.
 * Closing takes two steps, ReadyCloseCategory then CloseCategory, and both need OpenCategory to
 * have created _chat first.
 */
using System.Collections.Generic;
using Cute;
using LitJson;

namespace Wizard
{
    public class GuildChat : GuildCategoryBase
    {
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _rootObj;
        [UnityEngine.SerializeField]
        private Chat _chatPrefab;
        private Chat _chat;

        [UnityEngine.SerializeField]
        private GuildChatSettings _chatSettings = default;

        [UnityEngine.SerializeField]
        private ChatSendDeckUI _sendDeckUI = default;
        [UnityEngine.SerializeField]
        private ChatSendReplayUI _sendReplayUI = default;
        [UnityEngine.SerializeField]
        private GuildChatSendRoomMatchUI _sendRoomMatchUI = default;
        [UnityEngine.SerializeField]
        private ChatShareDeckUI _shareDeckUI = default;

        public override void OpenCategory(System.Action onOpenFinCallBack)
        {
            var actionChatUIs = new List<IChatActionUI>()
            {
                _sendDeckUI,
                _sendReplayUI,
                _sendRoomMatchUI,
                _shareDeckUI
            };

            _chat = NGUITools.AddChild(_rootObj, _chatPrefab.gameObject).GetComponent<Chat>();
            // The chat info passed to this callback is not used; it only signals that opening has
            // finished.
            _chat.Init(_chatSettings, actionChatUIs, _guildManager.GuildInfo.StampList, NetworkDefine.MAINTENANCE_TYPE.CHAT_GUILD, chatInfo =>
            {
                onOpenFinCallBack.Call();
            });
        }

        public override void ReadyCloseCategory()
        {
            _chat.ReadyClose();
        }

        public override void CloseCategory()
        {
            _chat.ExecuteClose();
        }
    }
}

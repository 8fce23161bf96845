using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The last Init parameter is the callback for adding a new chat log entry after a message is
    /// sent.
    /// </summary>
    public interface IChatActionUI
    {
        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="chatSettings">Chat settings. 各アプリごとのパラメータ</param>
        /// <param name="chatConnectCtr">Chat connect ctr.</param>
        /// <param name="_chatLogUI">Chat log user interface.</param>
        void Init(IChatSettings chatSettings, ChatConnectController chatConnectCtr, ChatLogUI _chatLogUI, System.Action actionAddNewChatLogAfterSendChat);
    }
}

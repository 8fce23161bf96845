/*
 * Base for one kind of chat log entry: a subclass lists the message types it handles, fills itself
 * from a ChatMessageInfo and reports the size it needs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public abstract class ChatLogContentBase : MonoBehaviour
    {
        // チャットの設定(各APIなど).
        protected IChatSettings _chatSettings;
        // チャットの通信管理.
        protected ChatConnectController _chatConnectCtr;
        // ログの高さ計算用テキスト情報をまとめた構造体.
        protected ChatLogUI.PartsForPlate _partsForPlate;

        // 処理するメッセージタイプ.
        // 継承して定義する.
        public abstract List<ChatMessageInfo.eMessageType> ListMessagetType { get; }

        // メッセージ情報から内容を設定する.
        public abstract void SetData(ChatMessageInfo messageInfo);
        // 渡された情報を受け取ってサイズを求める.
        public abstract Vector2 GetSize(ChatMessageInfo messageInfo);

        /// <summary>
        /// Stores the shared settings, the connection controller and the text parts before calling
        /// OnInit, so subclasses can use them there.
        /// </summary>
        public void Init(
            IChatSettings chatSettings,
            ChatConnectController chatConnectCtr,
            ChatLogUI.PartsForPlate partsForPlate)
        {
            _chatSettings = chatSettings;
            _chatConnectCtr = chatConnectCtr;
            _partsForPlate = partsForPlate;

            OnInit();
        }

        // 初期化終了後に処理したいものがあれば実装.
        protected virtual void OnInit()
        {

        }
    }
}

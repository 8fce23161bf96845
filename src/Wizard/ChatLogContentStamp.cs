/*
 * Shows a chat stamp. The stamp ID is turned into a Stamp asset path, the texture loaded from it
 * is set on the UI texture, and every stamp entry has the fixed 150x120 size.
 */
using System.Collections.Generic;
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// スタンプ情報.
    /// </summary>
    public class ChatLogContentStamp : ChatLogContentBase
    {
        private static readonly Vector2 SIZE_CONTENT = new Vector2(150, 120);

        [SerializeField]
        private UITexture _textureStamp = null;

        public override void SetData(ChatMessageInfo messageInfo)
        {
            SetStampDisplay(messageInfo.StampId);
        }

        public override Vector2 GetSize(ChatMessageInfo messageInfo)
        {
            return SIZE_CONTENT;
        }

        private void SetStampDisplay(int stampId)
        {
            string path = Cute.Toolbox.ResourcesManager.GetAssetTypePath(stampId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Stamp);
            _textureStamp.gameObject.SetActive(true);
            // The "as Texture" cast gives null when the loaded object is not a Texture.
            _textureStamp.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(path) as Texture;
        }

        public override List<ChatMessageInfo.eMessageType> ListMessagetType { get; } = new List<ChatMessageInfo.eMessageType>()
        {
            ChatMessageInfo.eMessageType.STAMP
        };
    }
}

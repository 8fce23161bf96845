/*
 * Shows a user's plain text message in one of two labels and sizes the bubble to it. SetNormalText
 * first lays the text out in the free-resizing label. If that label ends up wider than the
 * height-resizing label, the text moves to the height-resizing label, which wraps at its fixed
 * width. GetSize runs the same layout to read the chosen label's size, adds frame padding, then
 * restores both labels' text.
 */
using System.Collections.Generic;
using static Wizard.Data;
using UnityEngine;
using Wizard;

namespace Wizard
{
    public class ChatLogContentNormalMessage : ChatLogContentBase
    {
        /// <summary>
        /// Frame padding around the label. A 300x40 label gives a 342x63 entry.
        /// </summary>
        private readonly Vector2 PADDING_SIZE_FRAME = new Vector2(42, 23);

        [SerializeField]
        private UILabel _labelMessageResizeFreely = null;

        [SerializeField]
        private UILabel _labelMessageResizeHeight = null;

        public override void SetData(ChatMessageInfo messageInfo)
        {
            // Both labels are blanked so the one not chosen for this message keeps no old text.
            _labelMessageResizeFreely.text = string.Empty;
            _labelMessageResizeHeight.text = string.Empty;
            SetNormalText(messageInfo.Message);
        }

        public override Vector2 GetSize(ChatMessageInfo messageInfo)
        {
            return GetSizeLabelNormalText(messageInfo) + PADDING_SIZE_FRAME;
        }

        /// <summary>
        /// ラベルサイズを取得する
        /// </summary>
        private Vector2 GetSizeLabelNormalText(ChatMessageInfo info)
        {
            // Measuring renders the message into the labels, so the current texts are saved first
            // and written back afterwards to keep the displayed message unchanged.
            _labelMessageResizeHeight.gameObject.SetActive(true);

            // ユーザー入力内容を再描画しないように元のテキストを保持
            string heightText = _labelMessageResizeHeight.text;
            string freelyText = _labelMessageResizeFreely.text;

            // 縮小チェック用文字列描画
            UILabel messageLabel = SetNormalText(info.Message);
            Vector2 messageLabelSize = new Vector2(messageLabel.width, messageLabel.height);

            // 描画データを復元
            _labelMessageResizeHeight.text = heightText;
            _labelMessageResizeFreely.text = freelyText;
            return messageLabelSize;
        }

        /// <summary>
        /// 通常テキストを描画
        /// </summary>
        private UILabel SetNormalText( string text)
        {
            _labelMessageResizeFreely.gameObject.SetActive(true);
            _labelMessageResizeFreely.InitializeFont();
            _labelMessageResizeFreely.text = text;
            _labelMessageResizeFreely.ProcessText();
            // The height-resizing label's width serves as the maximum line width. Wider text is
            // wrapped there, and narrower text keeps the tight free-resizing label.
            if ( _labelMessageResizeFreely.width > _labelMessageResizeHeight.width)
            {
                _labelMessageResizeFreely.gameObject.SetActive(false);
                _labelMessageResizeHeight.gameObject.SetActive(true);
                _labelMessageResizeHeight.InitializeFont();
                _labelMessageResizeHeight.text = text;
                _labelMessageResizeHeight.ProcessText();
                return _labelMessageResizeHeight;
            }
            _labelMessageResizeHeight.gameObject.SetActive(false);
            return _labelMessageResizeFreely;
        }

        public override List<ChatMessageInfo.eMessageType> ListMessagetType { get; } = new List<ChatMessageInfo.eMessageType>()
        {
            ChatMessageInfo.eMessageType.NORMAL
        };
    }
}

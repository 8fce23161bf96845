/*
 * Shows one character's log entry as a name and a wrapped message, plus a voice button that
 * appears only when a click callback is given.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// メッセージログコンテンツの部品。
    /// 同キャラのログであれば名前と台詞、それ以外は台詞を表示する。
    /// </summary>
    public class MessageLogParts : MonoBehaviour
    {
        [SerializeField]
        private UILabel _nameLabel;

        [SerializeField]
        private UILabel _messageLabel;

        [SerializeField]
        private UIButton _voiceButton;

        public void SetData(string nameText, string messageText, Action voiceButtonClickCallback)
        {
            _nameLabel.text = nameText;
            _messageLabel.SetWrapText(messageText);

            // EventDelegate.Set replaces the button's handler on each call, so a part that is
            // filled again never keeps the previous entry's callback.
            _voiceButton.gameObject.SetActive(voiceButtonClickCallback != null);
#pragma warning disable CS0618
            EventDelegate.Set(_voiceButton.onClick, () => voiceButtonClickCallback.Call());
#pragma warning restore CS0618
        }
    }
}

/*
 * Shows the start or end notice line for shared chat content. It uses two labels, one for the end
 * state and one for the share state, and exactly one of them is active. GetSize measures a text on
 * the label for the given state by setting the text, laying it out, reading the size and then
 * restoring the previous text.
 */
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// 開始終了の告知文
    /// </summary>
    public class ChatLogPartsNotice : MonoBehaviour
    {
        /// <summary>
        /// Only the width gets this padding. A label 300 wide and 30 high measures 342x30.
        /// </summary>
        private const int PADDING_NOTICE_MESSAGE_AND_FRAME = 42;
        
        [SerializeField]
        private UILabel _labelEndNotice;

        [SerializeField]
        private UILabel _labelShareNotice;

        public void SetText(string text, bool isEnd)
        {
            _labelEndNotice.gameObject.SetActive(isEnd);
            _labelShareNotice.gameObject.SetActive(!isEnd);

            if (isEnd)
            {
                _labelEndNotice.text = text;
            }
            else
            {
                _labelShareNotice.text = text;
            }
        }

        /// <summary>
        /// サイズを取得する
        /// </summary>
        public Vector2 GetSize(string text, bool isEnd)
        {
            int paddingSize = PADDING_NOTICE_MESSAGE_AND_FRAME;

            int contentWidth;
            int contentHeight;

            UILabel uiLabel = _labelShareNotice;
            if(isEnd)
            { 
               uiLabel = _labelEndNotice;
            }

            // The previous text is saved and put back after measuring, so GetSize does not change
            // what the label shows.
            string oldText = uiLabel.text;
            uiLabel.InitializeFont();
            uiLabel.text = text;
            uiLabel.ProcessText();
            contentWidth = paddingSize + uiLabel.width;
            contentHeight = uiLabel.height;
            uiLabel.text = oldText;
            return new Vector2(contentWidth , contentHeight);
        }
    }
}

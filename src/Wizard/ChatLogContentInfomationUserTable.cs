/*
 * Builds the gathering battle-end notice: a header line, the post time and a table of winning
 * users. The header key depends on the gathering's rule type. The entry height grows with the
 * number of winners: the table's height for that count plus a fixed base.
 */
using System.Collections.Generic;
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// ユーザーテーブルの通知表示.
    /// </summary>
    public class ChatLogContentInfomationUserTable : ChatLogContentBase
    {
        private const int WIDTH = 800;
        /// <summary>
        /// Base height for the header and time above the table. If GetViewHeight returns 120 for
        /// the winner count, the entry is 800x169.
        /// </summary>
        private const int HEIGHT_BASE = 49;

        [SerializeField]
        private UILabel _labelInfoText = null;

        [SerializeField]
        private UILabel _labelTime = null;

        [SerializeField]
        private ChatUserSimpleTable _userSimpleTable = null;

        public override void SetData(ChatMessageInfo messageInfo)
        {
            _labelInfoText.text = GetInfoText(messageInfo);
            _labelTime.text = messageInfo.GetCreateTimeText();

            _userSimpleTable.ViewTable(GetUserList(messageInfo));
        }

        public override Vector2 GetSize(ChatMessageInfo messageInfo)
        {
            int tableHeight = _userSimpleTable.GetViewHeight(messageInfo.GatheringWinnerUsersInfo.WinnerList.Count);
            return new Vector2(WIDTH, tableHeight + HEIGHT_BASE);
        }

        private string GetInfoText(ChatMessageInfo messageInfo)
        {
            return GetGatheringBattleEndText();
        }

        private string GetGatheringBattleEndText()
        {
            // Without GatheringChatSettings the header is an empty string. A FREE_BATTLE rule and
            // every other rule type get different keys.
            GatheringChatSettings chatSettings = _chatSettings as GatheringChatSettings;
            if (chatSettings == null)
            {
                return string.Empty;
            }

            if (chatSettings.GatheringInfo.Rule.Type == GatheringRule.eType.FREE_BATTLE)
            {
                return Data.SystemText.Get("Gathering_Chat_0008");
            }

            return Data.SystemText.Get("Gathering_Chat_0026");
        }

        private List<ChatUserInfo> GetUserList(ChatMessageInfo messageInfo)
        {
            // The table shows the message's winner list as it is.
            return messageInfo.GatheringWinnerUsersInfo.WinnerList;
        }

        public override List<ChatMessageInfo.eMessageType> ListMessagetType { get; } = new List<ChatMessageInfo.eMessageType>()
        {
            ChatMessageInfo.eMessageType.GATHERING_BATTLE_END
        };
    }
}

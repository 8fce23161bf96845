/*
 * Builds the chat entry for a shared room match. SetData shows the notice in the state given by
 * IsCloseContent and, for open entries, stores the room data. It then fills the base rule, the
 * format or battle type and the win type, and shows the watcher button only when watching is
 * enabled. The grids are repositioned afterwards. The visitor and watcher buttons are optional,
 * and their clicks pass the stored room ID to callbacks in the chat settings. Open entries use a
 * fixed size; closed ones are measured from the notice text.
 */
using System.Collections.Generic;
using Cute.Network;
using static Wizard.Data;
using UnityEngine;
using Wizard.Replay;

namespace Wizard
{
    /// <summary>
    /// ルーム情報.
    /// </summary>
    public class ChatLogContentRoom : ChatLogContentBase
    {
        /// <summary>
        /// Open entries are 514x165; closed entries take the notice's measured size.
        /// </summary>
        private const int WIDTH_ROOM_CONTENT = 514;
        private const int HEIGHT_ROOM_CONTENT = 165;

        [SerializeField]
        private GameObject _rootRoomUI = null;
        [SerializeField]
        private UIGrid _gridBtnRoot = null;
        [SerializeField]
        private UIButton _btnJoinRoomVisitor = null;
        [SerializeField]
        private UIButton _btnJoinRoomWatcher = null;
        [SerializeField]
        private UIGrid _gridRuluInfo = null;
        [SerializeField]
        private UILabel _labelBaseRule = null;
        [SerializeField]
        private UILabel _labelWinType = null;
        [SerializeField]
        private UILabel _labelBattleFormat = null;

        [SerializeField]
        private ChatLogPartsNotice _noticeUI = null;

        /// <summary>
        /// Room data of the last open entry; both join buttons read its RoomId.
        /// </summary>
        private ChatMessageInfo.RoomMatchData _roomData;
        
        public override void SetData(ChatMessageInfo messageInfo)
        {
            SetRoomDisplay(messageInfo);
        }

        public override Vector2 GetSize(ChatMessageInfo messageInfo)
        {
            if (!messageInfo.IsCloseContent)
            {
                return new Vector2(WIDTH_ROOM_CONTENT, HEIGHT_ROOM_CONTENT);
            }

            return _noticeUI.GetSize(GetNoticeText(true), true);
        }

        protected override void OnInit()
        {
            // Each button is wired only if it is assigned, with Clear before Add so only one
            // handler stays on it.
            if (_btnJoinRoomVisitor != null)
            {
                _btnJoinRoomVisitor.onClick.Clear();
                _btnJoinRoomVisitor.onClick.Add(new EventDelegate(() => { OnClickBtnJoinRoomVisitor(); }));
            }

            if (_btnJoinRoomWatcher != null)
            {
                _btnJoinRoomWatcher.onClick.Clear();
                _btnJoinRoomWatcher.onClick.Add(new EventDelegate(() => { OnClickBtnJoinRoomWatcher(); }));
            }
        }

        private void SetRoomDisplay(ChatMessageInfo messageInfo)
        {
            bool isEnd = messageInfo.IsCloseContent;

            // The notice is set before the root check, so an entry without a room panel still
            // shows its notice.
            _noticeUI.gameObject.SetActive(true);
            _noticeUI.SetText(GetNoticeText(isEnd), isEnd);

            // Without a room root, only the notice is shown and _roomData keeps its earlier value.
            if (_rootRoomUI == null)
            {
                return;
            }

            _rootRoomUI.SetActive(!isEnd);

            if (!isEnd)
            {
                _roomData = messageInfo.RoomData;
                SetRoomInfoView();
            }
        }

        private string GetNoticeText(bool isEnd)
        {
            if (isEnd)
            {
                return Data.SystemText.Get("Guild_Chat_0017");
            }

            return Data.SystemText.Get("Guild_Chat_0030");
        }

        private void SetRoomInfoView()
        {
            // Two-pick rooms show a battle-type string in the format label and use a different
            // base-rule key; all other rooms show the deck format name.
            if (_roomData.BattleParameterInstance.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick)
            {
                _labelBaseRule.text = Data.SystemText.Get("RoomBattle_0057");
                _labelBattleFormat.text = RoomMatch.RoomRuleSetting.GetBattleTypeString(_roomData.BattleParameterInstance);
            }
            else
            {
                _labelBaseRule.text = Data.SystemText.Get("RoomBattle_0056");
                _labelBattleFormat.text = FormatBehaviorManager.GetFormatName(_roomData.BattleParameterInstance.DeckFormat);
            }

            _labelWinType.transform.parent.gameObject.SetActive(true);
            _labelWinType.text = RoomMatch.RoomRuleSetting.GetWinTypeString(_roomData.BattleParameterInstance.Rule);
            if (_btnJoinRoomWatcher != null)
            {
                // The watcher button appears only for rooms with IsWatchEnabled.
                _btnJoinRoomWatcher.gameObject.SetActive(_roomData.IsWatchEnabled);
            }

            // Passes the visitor button's GameObject to the settings'
            // OnSetChatLogRoomInfoViewJoinButton callback through Cute.EventExtension.Call.
            Cute.EventExtension.Call(_chatSettings.OnSetChatLogRoomInfoViewJoinButton, _btnJoinRoomVisitor.gameObject);

            // Repositioning comes after the buttons and labels are toggled, so each grid lays out
            // only its active children.
            _gridBtnRoot.Reposition();
            _gridRuluInfo.Reposition();
        }

        private void OnClickBtnJoinRoomVisitor()
        {
            // Joining is left to the settings' callback; this entry only supplies the room ID.
            _chatSettings.OnClickBtnJoinRoomVisitor.Invoke(_roomData.RoomId);
        }

        private void OnClickBtnJoinRoomWatcher()
        {
            _chatSettings.OnClickBtnJoinRoomWatcher.Invoke(_roomData.RoomId);
        }

        public override List<ChatMessageInfo.eMessageType> ListMessagetType { get; } = new List<ChatMessageInfo.eMessageType>()
        {
            ChatMessageInfo.eMessageType.ROOM_MATCH
        };
    }
}

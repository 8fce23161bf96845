/*
 * Builds the chat entry announcing a gathering tournament room. SetData fills the info text and
 * post time, then SetRoomDisplay either hides the room panel (closed entry) or stores the room
 * data and fills it. Filling the panel means two user plates, the deck format name and the
 * win-type text. The user plates are instantiated from one prefab the first time they are needed
 * and reused after that. Size depends only on whether the entry is closed. The join button passes
 * control to the gathering chat settings' auto-join UI.
 */
using System.Collections.Generic;
using Cute.Network;
using static Cute.Toolbox;
using static Wizard.Data;
using UnityEngine;
using Wizard.Replay;

namespace Wizard
{
    /// <summary>
    /// 節交流戦部屋情報.
    /// </summary>
    public class ChatLogContentInfoGatheringTournamentRoom : ChatLogContentBase
    {
        /// <summary>
        /// Open entries use the full 800x320 panel; closed ones shrink to the single header line.
        /// </summary>
        private static readonly Vector2 SIZE_CONTENT_OPEN = new Vector2(800, 320);
        private static readonly Vector2 SIZE_CONTENT_CLOSE = new Vector2(800, 38);

        [SerializeField]
        private UILabel _labelInfoText = null;

        [SerializeField]
        private UILabel _labelTime = null;

        // Room
        [SerializeField]
        private GameObject _rootRoomUI = null;
        [SerializeField]
        private UIButton _btnJoinRoomVisitor = null;
        [SerializeField]
        private UILabel _labelWinType = null;
        [SerializeField]
        private UILabel _labelBattleFormat = null;

        [SerializeField]
        private UserSimplePlate _prefabUserSimpleView = null;

        [SerializeField]
        private GameObject _viewUserRoot1 = null;

        [SerializeField]
        private GameObject _viewUserRoot2 = null;

        /// <summary>
        /// Created on the first SetUserView call under _viewUserRoot1 and reused for later
        /// messages; _viewUser2 works the same way under its own root.
        /// </summary>
        private UserSimplePlate _viewUser1;

        private UserSimplePlate _viewUser2;

        /// <summary>
        /// Assigned only for open entries. A closed entry leaves the value from the last open one
        /// in place, though its panel is hidden.
        /// </summary>
        private ChatMessageInfo.GatheringTournamentRoomData _tournamentRoom;

        public override void SetData(ChatMessageInfo messageInfo)
        {
            _labelInfoText.text = GetInfoText(messageInfo);
            _labelTime.text = messageInfo.GetCreateTimeText();

            SetRoomDisplay(messageInfo);
        }

        public override Vector2 GetSize(ChatMessageInfo messageInfo)
        {
            Vector2 contentSize;
            if (messageInfo.IsCloseContent)
            {
                contentSize = SIZE_CONTENT_CLOSE;
            }
            else
            {
                contentSize = SIZE_CONTENT_OPEN;
            }

            return contentSize;
        }

        protected override void OnInit()
        {
            _btnJoinRoomVisitor.onClick.Clear();
            _btnJoinRoomVisitor.onClick.Add(new EventDelegate(() => { OnClickBtnJoinRoomVisitor(); }));
        }

        private void SetRoomDisplay(ChatMessageInfo messageInfo)
        {
            bool isEnd = messageInfo.IsCloseContent;
            // Hiding the root hides the plates and labels together, so for closed entries they
            // need no reset.
            _rootRoomUI.SetActive(!isEnd);

            if (!isEnd)
            {
                _tournamentRoom = messageInfo.GatheringTournamentRoom;
                SetRoomInfoView();
            }
        }

        /// <summary>
        /// The closed and open states use different system text keys for the header line.
        /// </summary>
        private string GetInfoText(ChatMessageInfo messageInfo)
        {
            if (messageInfo.IsCloseContent)
            {
                return Data.SystemText.Get("Gathering_Chat_0025");
            }

            return Data.SystemText.Get("Gathering_Chat_0024");
        }

        private void SetRoomInfoView()
        {
            SetUserView();

            ChatMessageInfo.RoomMatchData roomData = _tournamentRoom.RoomData;

            _labelBattleFormat.text = FormatBehaviorManager.GetFormatName(roomData.BattleParameterInstance.DeckFormat);
            // The win-type label's parent is re-activated every time, so the row shows even if it
            // was hidden before.
            _labelWinType.transform.parent.gameObject.SetActive(true);
            _labelWinType.text = RoomMatch.RoomRuleSetting.GetWinTypeString(roomData.BattleParameterInstance.Rule);
        }

        private void SetUserView()
        {
            if (_viewUser1 == null)
            {
                _viewUser1 = NGUITools.AddChild(_viewUserRoot1, _prefabUserSimpleView.gameObject).GetComponent<UserSimplePlate>();
            }

            if (_viewUser2 == null)
            {
                _viewUser2 = NGUITools.AddChild(_viewUserRoot2, _prefabUserSimpleView.gameObject).GetComponent<UserSimplePlate>();
            }

            ChatUserInfo user1 = _tournamentRoom.User1;
            // Each plate gets the user's name, an emblem texture loaded by the user's emblem ID,
            // and the degree in small style.
            _viewUser1.SetData(user1.Name, GetEmblem(user1.EmblemId), user1.DegreeId, DegreeHelper.DegreeType.SMALL);
            ChatUserInfo user2 = _tournamentRoom.User2;
            _viewUser2.SetData(user2.Name, GetEmblem(user2.EmblemId), user2.DegreeId, DegreeHelper.DegreeType.SMALL);
        }

        private Texture GetEmblem(long emblemId)
        {
            // The asset path is built from the emblem ID's decimal string, using the medium emblem
            // load type.
            string path = ResourcesManager.GetAssetTypePath(emblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M);
            return ResourcesManager.LoadObject<Texture>(path);
        }

        private void OnClickBtnJoinRoomVisitor()
        {
            // When the chat settings are not GatheringChatSettings, the click returns before
            // playing any sound and does nothing.
            GatheringChatSettings chatSettings = _chatSettings as GatheringChatSettings;
            if (chatSettings == null)
            {
                return;
            }

            var soundManager = GameMgr.GetIns().GetSoundMgr();
            soundManager.PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            // The join itself is handed to the settings' AutoJoinRoomMatchUI; this entry passes no
            // room data of its own.
            chatSettings.AutoJoinRoomMatchUI.EnterAutoJoinRoomMatch();
        }

        public override List<ChatMessageInfo.eMessageType> ListMessagetType { get; } = new List<ChatMessageInfo.eMessageType>()
        {
            ChatMessageInfo.eMessageType.GATHERING_TOURNAMENT_ROOM
        };
    }
}

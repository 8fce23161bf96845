/*
 * Chat action button that lets a player create a room match from guild chat. Init wires the
 * button: it blocks the action during room maintenance, prefills a rule setting from saved
 * preferences for either two-pick or a normal deck format, opens the rule dialog, and starts
 * CreateRoom once a rule is decided. CreateRoom connects as owner and, on success, stops chat
 * polling and moves to the room scene.
 */
using System.Collections;
using System.Linq;
using Wizard.RoomMatch;

namespace Wizard
{
    public class GuildChatSendRoomMatchUI : UnityEngine.MonoBehaviour, IChatActionUI
    {
        [UnityEngine.SerializeField] private UIButton _buttonRoomMatch;

        private ChatConnectController _chatConnectCtr;

        /// <summary>
        /// 大会対戦を初期化
        /// </summary>
        public void Init(IChatSettings chatSettings, ChatConnectController chatConnectCtr, ChatLogUI chatLogUI, System.Action actionAddNewChatLogAfterSendChat)
        {
            _chatConnectCtr = chatConnectCtr;

            // Clearing first means repeated Init calls leave exactly one click handler.
            _buttonRoomMatch.onClick.Clear();
            _buttonRoomMatch.onClick.Add
            (
                new EventDelegate
                (
                    () =>
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                        // The action is blocked when all rooms are under maintenance, or when both
                        // normal room battles and two-pick are. If only one of the two is, the
                        // dialog still opens, preset to the other mode by IsTwoPickFirstSelect.
                        if (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE) ||
                            (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE) &&
                             Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_TWOPICK_MAINTENANCE)))
                        {
                            ErrorDialog.Dialog.Create(2030);
                            return;
                        }

                        RoomMatch.RoomRuleSetting setting = new RoomMatch.RoomRuleSetting();
                        var isTwoPickFirstSelect = IsTwoPickFirstSelect();

                        if (isTwoPickFirstSelect)
                        {
                            // Two-pick presets read their own saved keys, separate from the normal
                            // room match keys used in the other branch.
                            setting.BattleParameterInstance.Rule = RoomMatch.RoomRuleSelectDialog.GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE_2PICK, RoomMatch.RoomConnectController.BattleRule.Bo1);
                            setting.BattleParameterInstance.DeckFormat = Format.TwoPick;
                            setting.BattleParameterInstance.TwoPickFormat = RoomMatch.RoomRuleSelectDialog.GetLastTwoPickFormat(PlayerPrefsWrapper.LAST_ROOM_MATCH_FORMAT_2PICK);
                        }
                        else
                        {
                            setting.BattleParameterInstance.DeckFormat = (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_FORMAT);
                            setting.BattleParameterInstance.Rule = RoomMatch.RoomRuleSelectDialog.GetLastRule(PlayerPrefsWrapper.LAST_ROOM_MATCH_RULE);
                            setting.BattleParameterInstance.TwoPickFormat = TwoPickFormat.None;
                        }

                        RoomMatch.RoomRuleSelectDialog _dialog;

                        RoomMatch.RoomRuleSelectDialog.Create(setting, out _dialog, isTwoPickFirstSelect, true);

                        setting.OnDecide = () =>
                        {
                            // Watch permissions are copied from the setting as chosen in the
                            // dialog.
                            RoomMatch.RoomConnectController.InitializeParameter param = new RoomMatch.RoomConnectController.InitializeParameter(
                                positionMode: RoomMatch.RoomConnectController.PositionMode.OWNER,
                                battleParameter: setting.BattleParameterInstance,
                                "")
                            {
                                IsPermitFriendWatch = setting.EnableFriendWatch,
                                IsPermitGuildWatch = setting.EnableGuildWatch,
                                IsGuildChatPost = true,
                            };

                            // Runs on UIManager, so the coroutine is not tied to this component's
                            // lifetime.
                            UIManager.GetInstance().StartCoroutine(CreateRoom(param));    // ルームを作る
                        };
                    }
                )
            );
        }

        private IEnumerator CreateRoom(RoomConnectController.InitializeParameter param)
        {
            UIManager.GetInstance().createInSceneCenterLoading(true, false, true, null);

            RoomConnectController room = new RoomConnectController(param);

            // This coroutine waits for the connect coroutine, also run on UIManager, before
            // checking the result.
            yield return UIManager.GetInstance().StartCoroutine(room.StartConnect(""));

            if (room.ConnectRoomResultType == RoomConnectController.ResultRoomType.NONE)
            {
                // Chat polling stops only when the room was created, right before leaving for the
                // room scene.
                _chatConnectCtr.StopPolling();

                // The battle type is set only on success here.
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomBattle;
                UIManager.GetInstance()._Footer.InviteIconDisp(false);
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room);
            }

            // The loading overlay closes whatever the result.
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);
        }

        private bool IsTwoPickFirstSelect()
        {
            // Room battle maintenance forces two-pick, and two-pick maintenance forces normal
            // mode. With neither, the saved base rule decides, where the value 1 selects two-pick.
            // If both are under maintenance, the click handler returns before this is called.
            if (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE))
            {
                return true;
            }
            else if (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.ROOM_TWOPICK_MAINTENANCE))
            {
                return false;
            }

            return PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_ROOM_MATCH_BASE_RULE) == 1;
        }
    }
}

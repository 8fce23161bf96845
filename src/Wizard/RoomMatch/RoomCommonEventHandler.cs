/*
 * Handles the room screen's button actions. Most handlers play the decide sound, build a dialog
 * through the parent RoomBase and, on the player's choice, call the own player controller from
 * RoomBase.ConnectController to send an emote or kick. Friend actions are passed to the parent's
 * invite and friend-request helpers. The constructor refills the shared static COMMENT array from
 * system text, and the comment dialog reads that array to label its buttons.
 */
using System;
using Cute;
using UnityEngine;
using Wizard.UIFriend;
 
namespace Wizard.RoomMatch
{
    public class RoomCommonEventHandler
    {
        private RoomBase _parent;
        private const int COMMENT_NUM = 6;
        /// <summary>
        /// Static, so it is shared by every instance and rewritten each time a handler is
        /// constructed; index i labels button "Button" + i and is also sent as emote id i.
        /// </summary>
        public static string[] COMMENT = new string[COMMENT_NUM];

        [HideInInspector]
        public DialogBase StageSelectDialog { get; set; }
        /// <summary>
        /// Reads the static RoomBase.ConnectController on every access, so callbacks use whatever
        /// controller is current when they run, not one captured at construction.
        /// </summary>
        private RoomConnectController ConnectController { get { return RoomBase.ConnectController; } }

        public RoomCommonEventHandler(RoomBase parent)
        {
            _parent = parent;
            // Must run before OnBtnShowComments, which reads COMMENT for the button labels.
            InitializeComment();
        }

        private void InitializeComment()
        {
            COMMENT[0] = Data.SystemText.Get("RoomBattle_0027");
            COMMENT[1] = Data.SystemText.Get("RoomBattle_0028");
            COMMENT[2] = Data.SystemText.Get("RoomBattle_0029");
            COMMENT[3] = Data.SystemText.Get("RoomBattle_0030");
            COMMENT[4] = Data.SystemText.Get("RoomBattle_0104");
            COMMENT[5] = Data.SystemText.Get("RoomBattle_0103");
        }

        #region コメント表示関連
        public void OnBtnShowComments(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            var commentDialogObject = UnityEngine.Object.Instantiate<GameObject>(_parent.m_commentDialog);
            var dialog = _parent.CreateDialog(Data.SystemText.Get("RoomBattle_0016"), null, commentDialogObject);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.SetSize(DialogBase.Size.M);
            // The comment prefab must have children named Button0 to Button5, each with a child
            // "Label"; Find returns null for a missing name and the chained GetComponent then
            // throws.
            for (var i = 0; i < COMMENT_NUM; i++)
            {
                var button = commentDialogObject.transform.Find("Button" + i).GetComponent<UIButton>();
                 
                var label = button.transform.Find("Label").GetComponent<UILabel>();
                // A C# for loop shares one variable across iterations, so the lambda needs this
                // copy: without it every button would send the value i has after the loop (6),
                // while with it Button2 sends Emote(2).
                int emoteId = i;
                UIEventListener.Get(button.gameObject).onClick += (GameObject go) =>
                {
                    // The dialog is closed before the emote is sent, so one click both dismisses
                    // the list and emits.
                    dialog.Close();
                    ConnectController.OwnCtrl.Emote(emoteId);
                };
                label.text = COMMENT[i];
            }
 
        }
        #endregion

        public void OnBtnStageSelect(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            var stageSelectObject = UnityEngine.Object.Instantiate<GameObject>(_parent._stageSelectPrefab);
            var systemText = Data.SystemText;
            var dialog = _parent.CreateDialog(systemText.Get("Common_0021"), null, stageSelectObject);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            // Kept so other code can reach the open stage-select dialog; each press replaces it,
            // and nothing here clears it.
            StageSelectDialog = dialog;
        }

        public void KickButtonCallBack()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            var dialog = _parent.CreateDialog(Data.SystemText.Get("RoomBattle_0043"), Data.SystemText.Get("RoomBattle_0044"), null);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            // The kick request goes only through onPushButton1; no handler is set here for the
            // other button, so it just dismisses.
            dialog.onPushButton1 = delegate () {
                ConnectController.OwnCtrl.KickRoom();
            };
        }

        public void OnPushInviteFriend()
        {
            this._parent.RoomInviteFriendClass.OnInviteFriendButton();
        }

        public void FriendInviteCancel()
        {
            this._parent.RoomInviteFriendClass.OnClickInviteCancel();            
        }

        public void FriendApplyButtonCallBack()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            // default() works on this type here because it is a struct; the fields below are
            // copied from the opponent's target, and any field not set keeps its default.
            Friend.PlayerData data = default(Friend.PlayerData);
            data.ViewerId = this.ConnectController.OppoCtrl.Target.ViewerId;
            data.EmblemId = this.ConnectController.OppoCtrl.Target.Emblem;
            data.DegreeId = this.ConnectController.OppoCtrl.Target.Degree;
            data.Country = this.ConnectController.OppoCtrl.Target.Country;
            data.Rank = this.ConnectController.OppoCtrl.Target.HighFormatRank;
            data.Name = this.ConnectController.OppoCtrl.Target.Name;

            // The parent's resource path list is passed along with the opponent data.
            this._parent.FriendTaskClass.Init(data, this._parent.RoomResourcePathList);
        }
    }
}

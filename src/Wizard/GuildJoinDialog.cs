/*
 * Builds a join-confirmation dialog for a guild. Pressing the blue button sends a join request,
 * where `isInvite` says whether it answers an invite. The guild status in the response picks which
 * confirmation text appears. The component destroys its GameObject when the dialog closes.
 */
using UnityEngine;
using System;

using Cute;
using static Cute.Toolbox;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
    using static Cute.Toolbox;
    public class GuildJoinDialog : MonoBehaviour
    {
        public DialogBase Create(GuildDetailInfo guildInfo, bool isInvite, string titleText, string bodyText, string btnText, Action onCloseConfirmationDialog = null)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(titleText);
            dialog.SetText(bodyText);
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(btnText);
            dialog.onPushButton1 = () =>
            {
                var task = new GuildJoinTask();
                task.SetParameter(guildInfo.GuildId, isInvite);
                StartCoroutine(NetworkManager.Connect(task, code =>
                {
                    ShowConfirmationJoinStatus(task.GuildStatus, onCloseConfirmationDialog);
                }));
            };
            // `Combine` appends to any existing `OnClose` handlers rather than replacing them.
            dialog.OnClose = (System.Action)System.Delegate.Combine(dialog.OnClose, new System.Action(() =>
            {
                Destroy(gameObject);
            }));
            return dialog;
        }

        private void ShowConfirmationJoinStatus(GuildInfo.eGUILD_STATUS guildStatus, Action onCloseConfirmationDialog)
        {
            // 現在のギルドステータスに基づいてダイアログを出し分ける
            string dialogText;
            // A `JOINING` status gets one message and every other status gets the second.
            if (guildStatus == GuildInfo.eGUILD_STATUS.JOINING)
            {
                dialogText = Data.SystemText.Get("Guild_Find_List_0025");
            }
            else
            {
                dialogText = Data.SystemText.Get("Guild_Find_List_0026");
            }
            // The caller's callback runs when this confirmation closes. Adding a null callback
            // leaves the handlers unchanged.
            UIManager.GetInstance().CreateConfirmationDialog(dialogText).OnClose += onCloseConfirmationDialog;
        }
    }
}

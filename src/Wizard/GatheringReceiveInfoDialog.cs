/*
 * Shows a gathering looked up by id in a join-or-reject dialog. Create requests the gathering's
 * info, and CreateDialog builds the dialog from the response and shows its rules. Join opens an
 * extra confirmation for entry-deck-only or tournament gatherings, which leads to the deck list.
 * Other gatherings are entered directly. Reject runs the caller's callback.
 */
using Cute;
using System;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class GatheringReceiveInfoDialog : MonoBehaviour
    {
        [SerializeField]
        private GatheringRuleView _ruleView = null;

        private Action _onReject;

        private const int ADDITIONAL_DIALOG_DEPTH = 10;

        public static void Create(GameObject prefab, string id, Action onReject)
        {
            GatheringGetInfoTask task = new GatheringGetInfoTask();
            task.SetParameter(id);

            // Create is static and no instance exists yet, so the request runs on the UIManager
            // instance.
            UIManager
                .GetInstance()
                .StartCoroutine(
                    NetworkManager.Connect(
                        task,
                        code => CreateDialog(prefab, task, onReject),
                        suppressRetry: true
                    )
                );
        }

        public static void CreateDialog(GameObject prefab, GatheringGetInfoTask task, Action onReject)
        {
            var info = task.Info;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            GatheringReceiveInfoDialog instance =
                Instantiate(prefab)
                    .GetComponent<GatheringReceiveInfoDialog>();
            instance.Initialize(info, dialog, onReject);
        }

        private void Initialize(GatheringInfo info, DialogBase dialog, Action onReject)
        {
            _onReject = onReject;

            SystemText systemText = Data.SystemText;
            dialog.SetObj(gameObject);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_RedBtn);
            dialog.SetTitleLabel(systemText.Get("Gathering_Menu_0002"));
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonText(
                systemText.Get("Gathering_Join_0003"),
                systemText.Get("Gathering_Join_0004"),
                null
            );

            // The first button joins and the second runs the reject callback.
            dialog.onPushButton1 = () => OnClickJoinButton(info);
            dialog.onPushButton2 = () => _onReject?.Invoke();

            _ruleView.SetGatheringInfo(info);
        }

        private static void OnClickJoinButton(GatheringInfo info)
        {
            // Entry-deck-only and tournament gatherings both pass through this dialog to the deck
            // list before entry.
            if (info.Rule.IsEntryDeckOnly || info.Rule.IsTournament)
            {
                //エントリーデッキのみ設定の場合
                var dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.SetButtonText(Data.SystemText.Get("Gathering_0022"), null, null);
                dialog.SetTitleLabel(Data.SystemText.Get("Gathering_0025"));
                dialog.SetText(Data.SystemText.Get("Gathering_Join_0007"), false);
                dialog.onPushButton1 = () => GatheringEntryConfirm.ShowDeckListDialog(info);
            }
            else
            {
                // All other gatherings are entered at once, without the extra dialog.
                GatheringEntryConfirm.EntryGathering(null, info);
            }
        }
    }
}

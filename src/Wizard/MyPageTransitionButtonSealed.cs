/*
 * Handles the My Page Sealed battle button with the same two-step entry flow as the 2 Pick button,
 * or a resume prompt when EntryData.isJoin is already true. Unlike 2 Pick, confirming an entry
 * sends a SealedEntryTask carrying the payment type and moves to the Sealed view only in the
 * task's callback. Resuming switches views directly without a request. Dialog texts use fixed
 * keys, with no per-format branches.
 */
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    /// <summary>
    /// マイページ シールドバトル遷移ボタン
    /// </summary>
    public class MyPageTransitionButtonSealed : MyPageTransitionButton
    {
        [SerializeField, Tooltip("エントリー確認のダイアログのプレハブ")]
        private ArenaCommonEntryDialog _entryDialogPrefab = default;

        [SerializeField, Tooltip("エントリー最終確認のダイアログのプレハブ")]
        private SealedEntryConfirmDialog _entryConfirmDialogPrefab = default;

        /// <summary>
        /// 購入最終確認ダイアログのデプス
        /// </summary>
        private const int ENTRY_CONFIRM_DIALOG_DEPTH = 10;

        /// <summary>
        /// エントリー確認ダイアログ
        /// </summary>
        private DialogBase _entryDialog;

        /// <summary>
        /// シールドバトル : マイページレスポンスデータ
        /// </summary>
        public SealedMyPageResponseData SealedMyPageResponseData
            => Data.ArenaData.SealedMyPageResponseData;

        /// <summary>
        /// ボタンクリックコールバック
        /// </summary>
        protected override void ButtonClickCallback()
        {
            // Entry state comes from the Sealed My Page response data held in Data.ArenaData, not
            // from the 2 Pick data.
            if (!SealedMyPageResponseData.EntryData.isJoin)
            {
                ShowEntryDialog();
            }
            else
            {
                ShowResumeConfirmDialog();
            }
        }

        /// <summary>
        /// エントリー確認ダイアログ表示
        /// </summary>
        private void ShowEntryDialog()
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(systemText.Get("Sealed_Entry_0001"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            var prefab = Instantiate(_entryDialogPrefab.gameObject).GetComponent<ArenaCommonEntryDialog>();
            // The gacha-rate web view type is passed here, where the 2 Pick button passes NONE.
            // ShowEntryConfirmDialog is the callback that receives the chosen payment type.
            prefab.Init(systemText.Get("Sealed_Entry_0002"), systemText.Get("Sealed_Entry_0003"), WebViewHelper.WebViewType.SEALED_GACHARATE,
                SealedMyPageResponseData.EntryData, ShowEntryConfirmDialog, dialog);
            dialog.SetObj(prefab.gameObject);

            // Stored so the confirmation dialog's button can close this dialog once the player
            // commits.
            _entryDialog = dialog;
        }

        /// <summary>
        /// エントリー最終確認ダイアログ表示
        /// </summary>
        private void ShowEntryConfirmDialog(ArenaData.eARENA_PAY payType)
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetPanelDepth(ENTRY_CONFIRM_DIALOG_DEPTH, false);
            dialog.SetSize(DialogBase.Size.M);

            dialog.SetTitleLabel(systemText.Get("Sealed_Entry_0001"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Dia_Arena_003_Button"));
            // No click sound is set here because EntrySealed plays the decide sound itself once
            // the network request returns.
            dialog.ClickSe_Btn1 = Se.TYPE.NONE;

            dialog.onPushButton1 = () =>
            {
                // The entry dialog closes at once, before the request is sent, so it is already
                // gone while the response is awaited.
                _entryDialog.Close();
                EntrySealed(payType);
            };

            var entryConfirmDialogInst = Instantiate(_entryConfirmDialogPrefab.gameObject).GetComponent<SealedEntryConfirmDialog>();
            // The confirmation content receives the whole response data plus the pay type, rather
            // than individual costs and balances as in the 2 Pick flow.
            entryConfirmDialogInst.Init(SealedMyPageResponseData, payType);
            dialog.SetObj(entryConfirmDialogInst.gameObject);
        }

        /// <summary>
        /// シールドバトルへ遷移
        /// </summary>
        private void EntrySealed(ArenaData.eARENA_PAY payType)
        {
            // The callback runs after Connect finishes and does not inspect result. It plays the
            // decide sound and then changes the scene.
            StartCoroutine(NetworkManager.Connect(new SealedEntryTask(payType), (result) =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);

                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Sealed);
            }));
        }

        /// <summary>
        /// 再開取り消し確認ダイアログ表示　
        /// </summary>
        private void ShowResumeConfirmDialog()
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);

            dialog.SetTitleLabel(systemText.Get("Sealed_Resume_0001"));
            dialog.SetText(systemText.Get("Sealed_Resume_0002"), false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Sealed_Resume_0003"));
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            dialog.onPushButton1 = ResumeSealed;
        }

        /// <summary>
        /// シールドバトル再開
        /// </summary>
        private void ResumeSealed()
        {
            // No request is sent. The existing entry is resumed just by opening the Sealed view.
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Sealed);
        }
    }
}

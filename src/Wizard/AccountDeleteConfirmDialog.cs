/*
 * Runs account deletion as a chain of dialogs. Create wraps the confirm-code layout in a
 * red/cancel dialog whose red button stays disabled until the typed text matches the code shown.
 * ConfirmDeleteAccount then asks once more, and OnDecideDeleteAccount sends the reserve request
 * and resets the software once its result dialog closes. The static steps hold no instance state;
 * only the first dialog's component keeps the code text and its DialogBase.
 */
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class AccountDeleteConfirmDialog : MonoBehaviour
    {
        [SerializeField]
        private UIInput _inputConfirmCode;

        [SerializeField]
        private UILabel _codeDisplaylabel;

        /// <summary>
        /// Expected confirmation text, set in Start from the system text table and shown in
        /// _codeDisplaylabel, so the user must type exactly what is displayed.
        /// </summary>
        string _code;

        DialogBase _dialog;

        /// <summary>
        /// ダイアログを生成する
        /// </summary>
        public static void Create()
        {
            SystemText systemText = Data.SystemText;

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(systemText.Get("MyPage_0092"));
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("MyPage_0090"));
            GameObject dialogObject = GameObject.Instantiate(UnityEngine.Resources.Load("UI/layoutParts/MyPage/AccountDeleteConfirmDialog")) as GameObject;
            dialog.SetObj(dialogObject);
            // Must be assigned here, before Start runs on a later frame, because
            // UpdateDeleteButtonEnable in Start reads _dialog.
            dialogObject.GetComponent<AccountDeleteConfirmDialog>()._dialog = dialog;
            // Button 1 opens a second confirmation instead of deleting right away.
            dialog.onPushButton1 = ConfirmDeleteAccount;
        }

        /// <summary>
        /// 開始時に一回だけコール
        /// </summary>
        void Start()
        {
            _inputConfirmCode.onChange.Add(
                new EventDelegate(() =>
                {
                    UpdateDeleteButtonEnable();
                })
                );
            _code = Data.SystemText.Get("MyPage_0091");
            _codeDisplaylabel.text = _code;
            // Called once directly so the button starts disabled while the input is still empty,
            // without waiting for a change event.
            UpdateDeleteButtonEnable();
        }

        /// <summary>
        /// 削除ボタンの有効を更新する
        /// </summary>
        private void UpdateDeleteButtonEnable()
        {
            // Exact, case-sensitive string comparison, so typing "abc" against a code of "ABC"
            // keeps the button disabled.
            bool isSame = _inputConfirmCode.value == _code;

            _dialog.SetButtonDisable(!isSame);
        }

        /// <summary>
        /// アカウント削除の確認
        /// </summary>
        private static void ConfirmDeleteAccount()
        {
            SystemText systemText = Data.SystemText;

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialog.SetTitleLabel(systemText.Get("MyPage_0092"));
            dialog.SetText(systemText.Get("MyPage_0099"));
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonText(systemText.Get("MyPage_0090"));

            dialog.onPushButton1 = OnDecideDeleteAccount;
        }

        /// <summary>
        /// アカウント削除のリクエストを投げる
        /// </summary>
        private static void OnDecideDeleteAccount()
        {
            AccountDeleteReserveTask task = new AccountDeleteReserveTask();
            UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, (resultCode) =>
            {
                var dialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("MyPage_0094"));
                dialog.OnCloseStart = () =>
                {
                    // The reset runs when the result dialog starts closing, whatever resultCode
                    // the callback received.
                    SoftwareReset.exec(null);
                };
            }, null, null, true, false, true, true));
        }
    }
}

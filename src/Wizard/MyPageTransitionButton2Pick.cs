/*
 * Handles the My Page 2 Pick button. When no entry exists it opens an entry dialog. The payment
 * type chosen there opens a final confirmation dialog, and confirming that closes the entry dialog
 * and switches to the TwoPick view. When an entry already exists it offers to resume instead. The
 * entry dialog is kept in _entryDialog between the two steps so the confirmation button can close
 * it. Titles and text keys come from the challenge's TwoPickFormat through Cube, Chaos and
 * fallback branches that are repeated in three methods, so a new format needs each of them
 * updated.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// マイページ 2 Pick 遷移ボタン
    /// </summary>
    public class MyPageTransitionButton2Pick : MyPageTransitionButton
    {
        /// <summary>
        /// A new copy of this prefab is made on each click in ShowEntryDialog, and the copy, not
        /// the asset, is placed into the dialog.
        /// </summary>
        [SerializeField, Tooltip("エントリー確認のダイアログのプレハブ")]
        private ArenaCommonEntryDialog _entryDialogPrefab = default;

        /// <summary>
        /// This prefab is copied in ShowEntryConfirmDialog and filled through ArenaBuyDialog
        /// according to the chosen payment type.
        /// </summary>
        [SerializeField, Tooltip("エントリー最終確認のダイアログのプレハブ")]
        private ArenaBuyDialog _entryConfirmDialogPrefab = default;

        /// <summary>
        /// 購入最終確認ダイアログのデプス
        /// </summary>
        private const int ENTRY_CONFIRM_DIALOG_DEPTH = 10;

        /// <summary>
        /// エントリー確認ダイアログ
        /// </summary>
        private DialogBase _entryDialog;

        /// <summary>
        /// 2 Pick エントリーデータ
        /// </summary>
        private ArenaTwoPickData EntryData
            => Data.ArenaData.TwoPickData;

        /// <summary>
        /// ボタンクリックコールバック
        /// </summary>
        protected override void ButtonClickCallback()
        {
            // When isJoin is true a 2 Pick entry is already in progress, so the player is offered
            // a resume instead of a new entry.
            if (!EntryData.isJoin)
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

            string braggingLine1;
            string braggingLine2;
            // Each format gets its own title and two text lines. Any format other than Cube or
            // Chaos uses the standard 2 Pick keys.
            switch (Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat)
            {
                case TwoPickFormat.Cube:
                    dialog.SetTitleLabel(systemText.Get("Dia_Arena_002_Title"));
                    braggingLine1 = systemText.Get("Arena_0145");
                    braggingLine2 = systemText.Get("Arena_0147");
                    break;

                case TwoPickFormat.Chaos:
                    dialog.SetTitleLabel(systemText.Get("Dia_Arena_003_Title"));
                    braggingLine1 = systemText.Get("Arena_0146");
                    braggingLine2 = systemText.Get("Arena_0148");
                    break;

                default:
                    dialog.SetTitleLabel(systemText.Get("Dia_Arena_001_Title"));
                    braggingLine1 = systemText.Get("TwoPick_Entry_0001");
                    braggingLine2 = systemText.Get("Arena_0035");
                    break;
            }

            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            var prefab = Instantiate(_entryDialogPrefab.gameObject).GetComponent<ArenaCommonEntryDialog>();
            // ShowEntryConfirmDialog is passed as the callback that takes the chosen payment type.
            // The outer dialog is passed along with the entry data.
            prefab.Init(braggingLine1, braggingLine2, WebViewHelper.WebViewType.NONE, EntryData, ShowEntryConfirmDialog, dialog);
            dialog.SetObj(prefab.gameObject);

            // Kept so the confirmation dialog's decide button can close this dialog. Each click
            // replaces the stored reference.
            _entryDialog = dialog;
        }

        /// <summary>
        /// エントリー最終確認ダイアログ表示
        /// </summary>
        private void ShowEntryConfirmDialog(ArenaData.eARENA_PAY payType)
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            // Only this dialog gets the depth constant. The entry dialog it is opened from keeps
            // its default depth.
            dialog.SetPanelDepth(ENTRY_CONFIRM_DIALOG_DEPTH, false);

            dialog.SetTitleLabel(systemText.Get("Arena_0005"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Dia_Arena_003_Button"));
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            // The lambda captures payType. The entry dialog is closed before the scene change is
            // requested.
            dialog.onPushButton1 = () =>
            {
                _entryDialog.Close();
                Entry2Pick(payType);
            };

            var obj = Instantiate(_entryConfirmDialogPrefab.gameObject);
            dialog.SetObj(obj.gameObject);

            // Only a text key is chosen here, and the key itself, not text from systemText, is
            // passed on to ArenaBuyDialog.
            string challengeText;
            switch (Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat)
            {
                case TwoPickFormat.Cube:
                    challengeText = "Arena_0149";
                    break;

                case TwoPickFormat.Chaos:
                    challengeText = "Arena_0150";
                    break;

                default:
                    challengeText = "Arena_0042";
                    break;
            }

            // ダイアログをアレンジ
            ArenaBuyDialog arenaBuyDialog = obj.GetComponent<ArenaBuyDialog>();

            // Each branch shows the entry cost against the player's current balance of the same
            // currency, e.g. a Rupy entry passes rupyCost with UserRupyCount. Any other pay type,
            // such as None, leaves the buy dialog unconfigured.
            switch (payType)
            {
                case ArenaData.eARENA_PAY.Ticket:
                    arenaBuyDialog.SetTicketConfirmDialog(EntryData.ticketCost, PlayerStaticData.UserChallengeTicketNum, challengeText, "icon_2pick_s");
                    break;

                case ArenaData.eARENA_PAY.Rupy:
                    arenaBuyDialog.SetRupyConfirmDialog(EntryData.rupyCost, PlayerStaticData.UserRupyCount, challengeText);
                    break;

                case ArenaData.eARENA_PAY.Crystal:
                    arenaBuyDialog.SetClystalConfirmDialog(EntryData.crystalCost, PlayerStaticData.UserCrystalCount, challengeText, EntryData.ExpirtyInfo);
                    break;
            }
        }

        /// <summary>
        /// 2 Pickへ遷移
        /// </summary>
        private void Entry2Pick(ArenaData.eARENA_PAY payType)
        {
            // Mode and pay type are static state on TwoPickUI and are set before the scene change
            // is requested.
            TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
            TwoPickUI.payType = payType;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
        }

        /// <summary>
        /// 再開取り消し確認ダイアログ表示
        /// </summary>
        private void ShowResumeConfirmDialog()
        {
            var systemText = Data.SystemText;
            var dialog = UIManager.GetInstance().CreateDialogClose(false, false);

            switch (Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat)
            {
                case TwoPickFormat.Cube:
                    dialog.SetTitleLabel(systemText.Get("Arena_0151"));
                    dialog.SetText(systemText.Get("Arena_0153"), false);
                    break;

                case TwoPickFormat.Chaos:
                    dialog.SetTitleLabel(systemText.Get("Arena_0152"));
                    dialog.SetText(systemText.Get("Arena_0154"), false);
                    break;

                default:
                    dialog.SetTitleLabel(systemText.Get("TwoPick_Resume_0001"));
                    dialog.SetText(systemText.Get("TwoPick_Resume_0002"), false);
                    break;
            }

            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("TwoPick_Resume_0003"));
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            dialog.onPushButton1 = Resume2Pick;
        }

        /// <summary>
        /// 2 Pick再開
        /// </summary>
        private void Resume2Pick()
        {
            TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
            // Using None in place of a payment type is what separates a resume from Entry2Pick. No
            // cost confirmation is shown on this path.
            TwoPickUI.payType = ArenaData.eARENA_PAY.None;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
        }
    }
}

/*
 * Drives the challenge two-pick entry panel on top of ArenaEntryBase. Awake calls EntryBaseInit,
 * which hands the base class this panel's init, join check, entry and resume functions. Init fills
 * the format, period and card pool labels from the current ChallengeData and wires the card pool
 * and detail buttons. Entering goes ShowEntryDialog, then ShowEntryConfirmDialog for the chosen
 * payment, then Entry2Pick; resuming goes ShowResumeConfirmDialog, then Resume2Pick. Both ends set
 * TwoPickUI's static mode and payType before switching to the TwoPick scene.
 */
using UnityEngine;

namespace Wizard
{
    public class ChallengeEntry : ArenaEntryBase
    {
        [SerializeField]
        ArenaCommonEntryDialog _entryDialogPrefab;

        [SerializeField]
        ArenaBuyDialog _entryConfirmDialogPrefab;

        /// <summary>
        /// Panel depth used for the payment confirmation dialog opened over the entry dialog.
        /// </summary>
        const int ENTRY_CONFIRM_DIALOG_DEPTH = 10;

        /// <summary>
        /// The open entry dialog, kept so the payment confirmation can close it before entering.
        /// </summary>
        private DialogBase _entryDialog;

        /// <summary>
        /// 参加料金表示用コストコンポーネントのルートオブジェクト.
        /// </summary>
        [SerializeField] private GameObject _costRoot;

        /// <summary>
        /// 参加情報取得ボタン
        /// </summary>
        [SerializeField] UIButton _entryButton;

        /// <summary>
        /// 詳細ボタン
        /// </summary>
        [SerializeField] UIButton _detailButton;

        /// <summary>
        /// 対戦フォーマット
        /// </summary>
        [SerializeField] UILabel _formatLabel;

        /// <summary>
        /// 開催期間.
        /// </summary>
        [SerializeField] UILabel _periodLabel;

        /// <summary>
        ///  ステータス
        /// </summary>
        [SerializeField] UILabel _statusLabel;

        /// <summary>
        /// カードプールボタン
        /// </summary>
        [SerializeField] UIButton _cardAnnounceButton;

        // クエストヒストリーダイアログ
        [SerializeField]
        GameObject _challangeHistoryDialogPrefab;

        /// <summary>
        /// Reads the shared arena data on each access instead of holding its own reference.
        /// </summary>
        private ArenaTwoPickData _twoPickData { get { return Data.ArenaData.TwoPickData; } }

        private void Awake()
        {
            // Sets the base-class hooks as soon as the component wakes.
            EntryBaseInit(_costRoot);
        }

        /// <summary>
        /// データをセットし描画モードでないときに利用します.
        /// </summary>
        private void Init()
        {
            SetChallengeInfo();
            // Sets the entry button caption on the first UILabel found under the button.
            _entryButton.GetComponentInChildren<UILabel>().text = Data.SystemText.Get("Arena_0034");
        }

        private void SetChallengeInfo()
        {
            ChallengeData info = _twoPickData.ChallengeData;

            _formatLabel.text = Data.SystemText.Get("Colosseum_0054", FormatTextTwopick(info.TwoPickFormat));

            _periodLabel.text = Data.SystemText.Get("Colosseum_0033", info.StartTime, info.EndTime);

            _statusLabel.text = Data.SystemText.Get("Arena_0142", info.CardPoolName);

            UIEventListener.Get(_cardAnnounceButton.gameObject).onClick = g =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                // A non-empty CardPoolUrl opens in a URL dialog; a null or empty one falls back to
                // the announce web view for AnnounceId.
                if (!string.IsNullOrEmpty(info.CardPoolUrl))
                {
                    UIManager.ShowDialogUrl(Data.SystemText.Get("Common_0036"), info.CardPoolUrl);
                }
                else
                {
                    UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(info.AnnounceId);
                }
            };

            UIEventListener.Get(_detailButton.gameObject).onClick = g =>
            {
                OnClickChallangeHistoryButton();
            };

            // 見出し情報の設定
            var processHeadObj = Data.ArenaData.TwoPickData;
            // The headline shows the ticket, rupy and crystal fees, the same TwoPickData costs the
            // payment confirmation later shows.
            HeadLineObject.GetComponent<ChallengeHeadLine>().SetHeadLineInfo(
                processHeadObj.ticketCost,
                processHeadObj.rupyCost,
                processHeadObj.crystalCost);
        }

        /// <summary>
        /// Builds the format name followed by a space and the shared Colosseum_0093 text; Normal
        /// and any unlisted format produce the same string.
        /// </summary>
        private string FormatTextTwopick(TwoPickFormat twoPickFormat)
        {
            SystemText systemText = Data.SystemText;
            switch (twoPickFormat)
            {
                case TwoPickFormat.Normal:
                    return systemText.Get("Battle_0004") + " " + systemText.Get("Colosseum_0093");

                case TwoPickFormat.Cube:
                    return systemText.Get("Colosseum_0105") + " " + systemText.Get("Colosseum_0093");
                case TwoPickFormat.Chaos:
                    return systemText.Get("Chaos_FormatName") + " " + systemText.Get("Colosseum_0093");
                default:
                    return systemText.Get("Battle_0004") + " " + systemText.Get("Colosseum_0093");
            }
        }

        /// <summary>
        /// 描画モードではないときに必ず呼ばれます。
        /// メンバ変数の初期化
        /// </summary>
        protected override void EntryBaseInit(GameObject costRootObject)
        {
            base.EntryBaseInit(costRootObject);

            SystemText systemText = Data.SystemText;
            // Title text the base class uses for its entry dialog.
            this._entryDialogTitleText = systemText.Get("Colosseum_0003");

            // These delegates are the hooks the base class calls back into this panel through.
            _resumeFunc = ShowResumeConfirmDialog;
            _isJoinFunc = IsJoin;
            _entryFunc = ShowEntryDialog;
            _initFunc = Init;
        }

        /// <summary>
        /// 参加ダイアログの描画
        /// </summary>
        protected override void EntryDialogCreate(GameObject inDialogObject)
        {
        }

        /// <summary>
        /// 対戦再開ダイアログ
        /// </summary>
        public void ShowResumeConfirmDialog()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            SystemText systemText = Data.SystemText;

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            switch (Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat)
            {
                case TwoPickFormat.Cube:
                    dialog.SetTitleLabel(systemText.Get("Arena_0151"));
                    dialog.SetText(systemText.Get("Arena_0153"));
                    break;

                case TwoPickFormat.Chaos:
                    dialog.SetTitleLabel(systemText.Get("Arena_0152"));
                    dialog.SetText(systemText.Get("Arena_0154"));
                    break;

                default:
                    dialog.SetTitleLabel(systemText.Get("TwoPick_Resume_0001"));
                    dialog.SetText(systemText.Get("TwoPick_Resume_0002"));
                    break;
            }
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("TwoPick_Resume_0003"));
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            // Confirming goes straight to Resume2Pick, which passes no payment type.
            dialog.onPushButton1 = Resume2Pick;
        }

        /// <summary>
        /// 参加ダイアログ
        /// </summary>
        public void ShowEntryDialog()
        {
            SystemText systemText = Data.SystemText;

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);

            string detailMessage;
            string detailWinMessage;
            // Cube and Chaos get their own title and messages; every other format, Normal
            // included, uses the standard two-pick texts.
            switch (Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat)
            {
                case TwoPickFormat.Cube:
                    dialog.SetTitleLabel(systemText.Get("Dia_Arena_002_Title"));
                    detailMessage = systemText.Get("Arena_0145");
                    detailWinMessage = systemText.Get("Arena_0147");
                    break;

                case TwoPickFormat.Chaos:
                    dialog.SetTitleLabel(systemText.Get("Dia_Arena_003_Title"));
                    detailMessage = systemText.Get("Arena_0146");
                    detailWinMessage = systemText.Get("Arena_0148");
                    break;

                default:
                    dialog.SetTitleLabel(systemText.Get("Dia_Arena_001_Title"));
                    detailMessage = systemText.Get("TwoPick_Entry_0001");
                    detailWinMessage = systemText.Get("Arena_0035");
                    break;
            }
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);

            var mainDialog = Instantiate(_entryDialogPrefab.gameObject).GetComponent<ArenaCommonEntryDialog>();
            // The callback receives the payment type picked inside the entry dialog and opens the
            // confirmation for it.
            mainDialog.Init(detailMessage, detailWinMessage, WebViewHelper.WebViewType.NONE,
                _twoPickData, (payType) =>
                {
                    ShowEntryConfirmDialog(payType);
                }, dialog);

            dialog.SetObj(mainDialog.gameObject);
            // Stored after setup so the confirm action in ShowEntryConfirmDialog can close this
            // dialog.
            _entryDialog = dialog;
        }

        private bool IsJoin()
        {
            return Data.ArenaData.TwoPickData.isJoin;
        }

        public void ShowEntryConfirmDialog(ArenaData.eARENA_PAY payType)
        {
            SystemText systemText = Data.SystemText;

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetPanelDepth(ENTRY_CONFIRM_DIALOG_DEPTH);
            dialog.SetTitleLabel(systemText.Get("Arena_0005"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Dia_Arena_003_Button"));
            dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            dialog.onPushButton1 = () =>
            {
                // The entry dialog is closed first, then the scene change starts.
                _entryDialog.Close();
                Entry2Pick(payType);
            };

            var confirmDialog = Instantiate(_entryConfirmDialogPrefab.gameObject).GetComponent<ArenaBuyDialog>();

            dialog.SetObj(confirmDialog.gameObject);

            // Holds a system text key, not looked-up text; the key itself is handed to
            // ArenaBuyDialog.
            string playConfirmMessage;
            switch (Data.ArenaData.TwoPickData.ChallengeData.TwoPickFormat)
            {
                case TwoPickFormat.Cube:
                    playConfirmMessage = "Arena_0149";
                    break;

                case TwoPickFormat.Chaos:
                    playConfirmMessage = "Arena_0150";
                    break;

                default:
                    playConfirmMessage = "Arena_0042";
                    break;
            }

            // Only Ticket, Rupy and Crystal configure the buy content; any other value leaves it
            // as instantiated.
            switch (payType)
            {
                case ArenaData.eARENA_PAY.Ticket:
                    // Each case passes the fee from TwoPickData together with the player's current
                    // count of that currency.
                    confirmDialog.SetTicketConfirmDialog(_twoPickData.ticketCost,
                        PlayerStaticData.UserChallengeTicketNum,
                        playConfirmMessage,
                        "icon_2pick_s");
                    break;

                case ArenaData.eARENA_PAY.Rupy:
                    confirmDialog.SetRupyConfirmDialog(_twoPickData.rupyCost,
                        PlayerStaticData.UserRupyCount,
                        playConfirmMessage);
                    break;

                case ArenaData.eARENA_PAY.Crystal:
                    confirmDialog.SetClystalConfirmDialog(_twoPickData.crystalCost,
                        PlayerStaticData.UserCrystalCount,
                        playConfirmMessage,
                        _twoPickData.ExpirtyInfo);
                    break;
            }
        }

        private void Entry2Pick(ArenaData.eARENA_PAY payType)
        {
            // 画面を飛ばす
            TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
            TwoPickUI.payType = payType;
            // mode and payType are static fields set just before this call, so they already hold
            // this choice when the TwoPick scene is entered.
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
        }

        private void Resume2Pick()
        {
            // 画面を飛ばす
            TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
            // Resuming passes None in place of a payment choice.
            TwoPickUI.payType = ArenaData.eARENA_PAY.None;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
        }

        /// <summary>
        /// 詳細からの
        /// </summary>
        void OnClickChallangeHistoryButton()
        {
            // The sound plays at once; the history dialog itself appears only after its own
            // network request returns.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // 通信を行い、その情報に基づいた表示を行う
            ChallangeHistroyDialog.Create(_challangeHistoryDialogPrefab);
        }
    }
}

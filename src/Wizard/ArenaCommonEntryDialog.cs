/*
 * Shows a dialog for entering an arena match, where the player can pay with tickets, rupies or
 * crystals. Init must run first: it stores the entry data, the callback and the parent dialog,
 * fills the text and balance labels, and wires the three buttons. The ticket and rupy handlers
 * pass their payment type straight to the caller's callback. The crystal handler first checks the
 * loot-box regulation and the crystal balance. The ticket and rupy buttons are greyed from the
 * balances read at Init time; the crystal button is not greyed.
 */
using System;
using UnityEngine;

namespace Wizard
{
    public class ArenaCommonEntryDialog : MonoBehaviour
    {
        #region div;Inspector
        // 情報ラベル
        [SerializeField]
        private UILabel _infoLabel;

        // 説明ラベル
        [SerializeField]
        private UILabel _instructionLabel;

        // ルールWebViewボタン
        [SerializeField]
        private WebViewButton _rateWebViewButton;

        // チケット参加ボタン
        [SerializeField]
        private UIButton _ticketEntryButton;

        // チケット所持ラベル
        [SerializeField]
        private UILabel _possessionTicketNumLabel;

        // チケット消費ラベル
        [SerializeField]
        private UILabel _consumptionTicketNumLabel;

        // ルピー参加ボタン
        [SerializeField]
        private UIButton _rupyEntryButton;

        // ルピー所持ラベル
        [SerializeField]
        private UILabel _possessionRupyNumLabel;

        // ルピー消費ラベル
        [SerializeField]
        private UILabel _consumptionRupyNumLabel;

        // クリスタル参加ボタン
        [SerializeField]
        private UIButton _crystalEntryButton;

        // クリスタル所持ラベル
        [SerializeField]
        private UILabel _possessionCrystalNumLabel;

        // クリスタル消費ラベル
        [SerializeField]
        private UILabel _consumptionCrystalNumLabel;
        #endregion

        #region div;Define
        // 情報ラベルの座標：ルールWebViewボタン無し
        private const float INFO_LABEL_POSY_NO_RATE_BUTTON = 102.0f;

        // 情報ラベルの座標：ルールWebViewボタン有り
        private const float INFO_LABEL_POSY_HAS_RATE_BUTTON = 132.0f;
        #endregion

        #region div;Fiel
        // エントリーデータ
        private ArenaEntryDataBase _entryData;

        // エントリーボタン選択時のコールバック
        private Action<ArenaData.eARENA_PAY> _entryButtonClickCallback;

        // 共通エントリーダイアログの親ダイアログ
        private DialogBase _parentDialog;
        #endregion

        /// <summary>
        /// Sets up the dialog from the given data. The click handlers read _entryData,
        /// _entryButtonClickCallback and _parentDialog, so Init has to run before any button can be
        /// clicked.
        /// </summary>
        public void Init(string infoText, string instructionText, WebViewHelper.WebViewType rateWebViewType
            , ArenaEntryDataBase entryData, Action<ArenaData.eARENA_PAY> entryButtonClickCallback
            , DialogBase parentDialog)
        {
            // These three fields are used only by the click handlers later, not by the rest of
            // Init.
            _entryData = entryData;
            _entryButtonClickCallback = entryButtonClickCallback;
            _parentDialog = parentDialog;

            // 共通エントリーダイアログ設定
            _infoLabel.text = infoText;
            _instructionLabel.text = instructionText;
            
            // A WebViewType of None hides the rule button. The stored type is still assigned to
            // the button, even while it is hidden.
            bool isUseRateWebView = (rateWebViewType != WebViewHelper.WebViewType.None);
            _rateWebViewButton.gameObject.SetActive(isUseRateWebView);
            _rateWebViewButton.WebViewType = rateWebViewType;

            Vector3 infoLabelLocalPosition = _infoLabel.transform.localPosition;
            // Only Y changes; X and Z stay as they are. With a rule button the label sits at Y
            // 132, and without one at Y 102, so it moves 30 units down.
            infoLabelLocalPosition.y = isUseRateWebView ? INFO_LABEL_POSY_HAS_RATE_BUTTON : INFO_LABEL_POSY_NO_RATE_BUTTON;
            _infoLabel.transform.localPosition = infoLabelLocalPosition;

            // 共通エントリーダイアログ作成
            _possessionTicketNumLabel.text = PlayerStaticData.UserChallengeTicketNum.ToString();
            // Each pair shows what the player holds, read from PlayerStaticData, next to the cost
            // taken from entryData. The crystal pair is filled in the same way even though that
            // button is never greyed.
            _consumptionTicketNumLabel.text = entryData.ticketCost.ToString();
            _possessionRupyNumLabel.text = PlayerStaticData.UserRupyCount.ToString();
            _consumptionRupyNumLabel.text = entryData.rupyCost.ToString();
            _possessionCrystalNumLabel.text = PlayerStaticData.UserCrystalCount.ToString();
            _consumptionCrystalNumLabel.text = entryData.crystalCost.ToString();

            // Assigning onClick replaces any earlier handler on these listeners instead of adding
            // to it, so calling Init again does not stack handlers.
            UIEventListener.Get(_ticketEntryButton.gameObject).onClick = OnClickTicketEntryButton;
            UIEventListener.Get(_rupyEntryButton.gameObject).onClick = OnClickRupyEntryButton;
            UIEventListener.Get(_crystalEntryButton.gameObject).onClick = OnClickCrystalEntryButton;

            // A button is greyed only when the balance is strictly below the cost. For example, 2
            // tickets against a cost of 3 is greyed, while 3 against 3 stays normal. The state is
            // not refreshed if balances change later.
            UIManager.SetObjectToGrey(_ticketEntryButton.gameObject, (PlayerStaticData.UserChallengeTicketNum < entryData.ticketCost), null);
            UIManager.SetObjectToGrey(_rupyEntryButton.gameObject, (PlayerStaticData.UserRupyCount < entryData.rupyCost), null);
        }

        /// <summary>
        /// Plays the decide sound and reports Ticket to the caller. The balance is not checked
        /// again here.
        /// </summary>
        private void OnClickTicketEntryButton(GameObject clickedObject)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            _entryButtonClickCallback.Invoke(ArenaData.eARENA_PAY.Ticket);
        }

        private void OnClickRupyEntryButton(GameObject clickedObject)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            _entryButtonClickCallback.Invoke(ArenaData.eARENA_PAY.Rupy);
        }

        private void OnClickCrystalEntryButton(GameObject clickedObject)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // The checks run in a fixed order. Regulation comes first and opens its own dialog.
            // Next, too few crystals opens the shortage popup, whose first button closes the
            // parent dialog if one was given. Only when both checks pass does the callback receive
            // Crystal.
            if (PlayerStaticData.IsLootBoxRegulation(_entryData.LootBoxType))
            {
                LootBoxDialogUtility.CreateLootBoxRegulationDialog(_entryData.LootBoxType);
            }
            else if (PlayerStaticData.UserCrystalCount < _entryData.crystalCost)
            {
                // クリスタル不足
                ShopCommonUtility.CreateCrystalShortagePopup()
                .onPushButton1 += () => _parentDialog?.Close();
            }
            else
            {
                _entryButtonClickCallback.Invoke(ArenaData.eARENA_PAY.Crystal);
            }
        }
    }
}

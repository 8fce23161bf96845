/*
 * Builds a pack purchase confirmation dialog that also lists the cards the player selected. Create
 * makes a closable dialog shell, instantiates the prefab and passes both to Initialize. Initialize
 * stores the shell in _dialog, which InitDialog and SetPurchaseConfirm both rely on, so it must be
 * assigned first. It then sets up the buttons, fills in the crystal cost and card pack point
 * change, picks the header text from the skin-pack flag, writes the selected card names and shows
 * an optional owned-skin warning. The scroll view is reset last, once the list text is in place.
 */
using Cute;
using static Wizard.Data;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// 選択したカードを表示するカード購入確認ダイアログ
    /// </summary>
    public partial class SelectCardPurchaseConfirmDialog : MonoBehaviour
    {
        /// <summary>
        /// Absolute anchor offsets for the divider sprite, applied only when the owned-skin warning
        /// is shown. Bottom -43 and top -35 give the line an 8-unit span.
        /// </summary>
        private const int SKIN_WARNING_LINE_BOTTOM_ANCHOR_ABSOLUTE = -43;
        private const int SKIN_WARNING_LINE_TOP_ANCHOR_ABSOLUTE = -35;

        /// <summary>
        /// Serialized references are assigned on the prefab loaded in Create.
        /// </summary>
        [SerializeField]
        private UIScrollView _scrollView = null;
        [SerializeField]
        private PurchaseConfirm _objPurchaseConfirm = null;
        [SerializeField]
        private UILabel _listHeaderLabel = null;
        [SerializeField]
        private UILabel _labelSelectCardList = null;
        [SerializeField]
        private UILabel _labelAcquiredSkinWarning = null;
        [SerializeField]
        private UISprite _spriteLine = null;
        /// <summary>
        /// The dialog shell received from Create. It is stored before any setup call, because
        /// InitDialog and SetPurchaseConfirm both call into it.
        /// </summary>
        private DialogBase _dialog = null;

        /// <summary>
        /// onDecide runs when the decide button is pressed. hasTargetSkin defaults to false, which
        /// leaves the warning label untouched.
        /// </summary>
        public static void Create(PackConfig packConfig, PackChildGachaInfo gachaInfo, int buyPackNum, List<int> selectCardIdList, Action onDecide, bool isAcquireSkinCardPack, bool hasTargetSkin = false)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            // The `as GameObject` cast gives null if the loaded asset is not a GameObject, and the
            // GetComponent call on the next line would then throw.
            GameObject dialogObj = Instantiate(Resources.Load("UI/layoutParts/Dialog/SelectCardPurchaseConfirmDialog")) as GameObject;
            dialogObj.GetComponent<SelectCardPurchaseConfirmDialog>().Initialize(
                dialog, packConfig, gachaInfo, buyPackNum, selectCardIdList, onDecide, isAcquireSkinCardPack, hasTargetSkin);
        }

        private void Initialize(DialogBase dialog, PackConfig packConfig, PackChildGachaInfo gachaInfo, int buyPackNum, List<int> selectCardIdList, Action onDecide, bool isAcquireSkinCardPack, bool hasTargetSkin)
        {
            _dialog = dialog;

            InitDialog(onDecide);
            SetPurchaseConfirm(packConfig, gachaInfo, buyPackNum);
            // The header text key depends only on whether this is a skin-acquire pack.
            var headerLabelId = isAcquireSkinCardPack ? "Shop_0259" : "Shop_0199";
            _listHeaderLabel.text = SystemText.Get(headerLabelId);
            SetSelectCardList(selectCardIdList, hasTargetSkin);

            // Runs after the list label has its final text, so the scroll position is reset
            // against the new content.
            _scrollView.ResetPosition();
        }

        private void InitDialog(Action onDecide)
        {
            _dialog.SetSize(DialogBase.Size.M);
            _dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            _dialog.SetButtonText(SystemText.Get("Shop_0082"));
            _dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE_TRANS;
            // The lambda calls onDecide without a null check, so a null onDecide throws only when
            // the button is clicked, not during setup.
            _dialog.SetButtonDelegate(() => { onDecide(); });
            _dialog.SetPanelDepth(100);
            // Attaches this prefab instance to the dialog shell as its content.
            _dialog.SetObj(this.gameObject);
        }

        /// <summary>
        /// 購入確認画面をセット
        /// </summary>
        private void SetPurchaseConfirm(PackConfig packConfig, PackChildGachaInfo gachaInfo, int buyPackNum)
        {
            // 購入パックタイトル
            _dialog.SetTitleLabel(packConfig.Title);

            // クリスタル購入
            int consumeCrystalNum = gachaInfo.Cost * buyPackNum;
            string itemName = SystemText.Get("Shop_0101", packConfig.Title);
            // The cost is the per-pack cost times the pack count, for example Cost 100 and
            // buyPackNum 10 give 1000. It is passed together with the player's current crystal
            // count.
            _objPurchaseConfirm.SetClystalConfirmDialog(consumeCrystalNum, itemName, PlayerStaticData.UserCrystalCount, packConfig.ExpirtyInfo);

            // カードパックガシャポイント
            if (packConfig.GachaPointData != null)
            {
                GachaPointData gachaPointData = packConfig.GachaPointData;
                int increaseGachaPoint = gachaPointData.IncreaseGachaPoint;
                // The override applies only when it is positive. Zero or a negative value keeps
                // the pack's base increase.
                if (gachaInfo.OverrideIncreaseGachaPoint > 0)
                {
                    increaseGachaPoint = gachaInfo.OverrideIncreaseGachaPoint;
                }
                // 特別カードパックはパック数加算が不要
                int gachaPointDiff = 0;
                // A special pack adds the increase once, whatever the pack count. With an increase
                // of 5 and 10 packs, a special pack adds 5 and a normal pack adds 50.
                if (packConfig.IsSpecialCardPack)
                {
                    gachaPointDiff = increaseGachaPoint;
                }
                else
                {
                    gachaPointDiff = increaseGachaPoint * buyPackNum;
                }
                // Passes the current points and the projected total. The coroutine runs on this
                // MonoBehaviour, so it stops if this object is destroyed.
                StartCoroutine(_objPurchaseConfirm.SetCardPackPoint(gachaPointData.GachaPoint, gachaPointData.GachaPoint + gachaPointDiff));
            }
        }

        /// <summary>
        /// 選択したカードリストをセット
        /// </summary>
        private void SetSelectCardList(List<int> selectCardIdList, bool hasTargetSkin)
        {
            // With an empty list, the label is hidden; otherwise it is shown.
            if (selectCardIdList.Count == 0)
            {
                _labelSelectCardList.gameObject.SetActive(false);
            }
            else
            {
                _labelSelectCardList.gameObject.SetActive(true);
            }
            StringBuilder stringBuilder = new StringBuilder();
            // Names are joined with "\n" and there is no trailing newline. For example, three ids
            // give "A\nB\nC", and an empty list gives an empty string.
            for (var i = 0; i < selectCardIdList.Count; i++)
            {
                if (i > 0)
                {
                    stringBuilder.Append("\n");
                }
                stringBuilder.Append(UserGoods.getUserGoodsName(UserGoods.Type.Card, selectCardIdList[i]));
            }
            _labelSelectCardList.text = stringBuilder.ToString();

            // When hasTargetSkin is false, nothing here is changed, so the warning label and the
            // line keep their prefab state.
            if (hasTargetSkin)
            {
                _labelAcquiredSkinWarning.gameObject.SetActive(true);
                _labelAcquiredSkinWarning.text = SystemText.Get("Shop_0166");
                _spriteLine.bottomAnchor.absolute = SKIN_WARNING_LINE_BOTTOM_ANCHOR_ABSOLUTE;
                _spriteLine.topAnchor.absolute = SKIN_WARNING_LINE_TOP_ANCHOR_ABSOLUTE;
            }
        }
    }
}

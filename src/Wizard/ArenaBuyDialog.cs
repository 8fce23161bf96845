/*
 * Builds a purchase confirmation for one of three currencies: crystal, rupy or ticket. Each public
 * setup method shows only its own pair of confirm and held sprites and computes the count left as
 * held minus used. It formats the use and after texts from system-text keys and hands them to
 * SetLabelText, which fills the labels all three methods share. The ticket and rupy setups then
 * call HideScrollBar, which turns off scrolling and the law section. The crystal setup instead
 * wires the law button to the legal-text web view and shows or hides the expiry label.
 */
using UnityEngine;


using Wizard;

using static Wizard.Data;
using Cute;

// using StoryData;  (no such namespace; nothing here used it)

namespace Wizard
{
    public class ArenaBuyDialog : MonoBehaviour
    {
        [SerializeField]
        private UISprite m_SpriteConfirmClystal = null;
        [SerializeField]
        private UISprite m_SpriteHaveClystal = null;
        [SerializeField]
        private UISprite m_SpriteConfirmRupy = null;
        [SerializeField]
        private UISprite m_SpriteHaveRupy = null;
        [SerializeField]
        private UISprite m_SpriteConfirmTicket = null;
        [SerializeField]
        private UISprite m_SpriteHaveTicket = null;
        [SerializeField]
        private UILabel m_LabelUseItemCnt = null;
        [SerializeField]
        private UILabel m_LabelBuyPack = null;
        [SerializeField]
        private UILabel m_LabelItemName = null;
        [SerializeField]
        private UILabel m_LabelBeforeItemCnt = null;
        [SerializeField]
        private UILabel m_LabelAfterItemCnt = null;

        [SerializeField]
        private GameObject _jpnLawRoot;

        [SerializeField]
        private UIButton _jpnLawButton;

        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private GameObject _scrollBar;

        [SerializeField]
        private UILabel _expirtyTextLabel;

        /// <summary>
        /// 確認ダイアログ クリスタルのセットアップ
        /// <param name="useItemNum">使用item数</param>
        /// <param name="haveItemCnt">保有item数</param>
        /// <param name="arenaModeNameId">予約or即時or大会挑戦</param>
        /// <param name="expirtyInfo">期限情報</param>
        /// </summary>
        public void SetClystalConfirmDialog(int useItemNum, int haveItemCnt, string arenaModeNameId, ShopExpirtyInfo expirtyInfo)
        {
            // All six sprites are set on every setup, not just the two being shown, so a dialog
            // that was set up before for another currency ends with only the crystal pair visible.
            m_SpriteConfirmClystal.gameObject.SetActive(true);
            m_SpriteHaveClystal.gameObject.SetActive(true);
            m_SpriteConfirmRupy.gameObject.SetActive(false);
            m_SpriteHaveRupy.gameObject.SetActive(false);
            m_SpriteConfirmTicket.gameObject.SetActive(false);
            m_SpriteHaveTicket.gameObject.SetActive(false);

            // Worked example: holding 100 crystals and using 30 gives 70, which goes into the
            // after-count text; the before count is passed on unformatted.
            var afterNum = haveItemCnt - useItemNum;
            var useItemNumText = Data.SystemText.Get("Shop_0091", new[] { useItemNum.ToString() });
            var afterItemNum = Data.SystemText.Get("Shop_0055", new[] { afterNum.ToString() });

            SetLabelText(Data.SystemText.Get("Common_0201"), useItemNumText, afterItemNum,
                haveItemCnt, arenaModeNameId);

            // The law button plays the common button sound first and then opens the legal-text web
            // view.
            _jpnLawButton.onClick.Add
            (
                new EventDelegate
                (
                    () =>
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
                        UIManager.GetInstance().WebViewHelper.OpenWebView(
                            WebViewHelper.WebViewType.LEGALTEXT);
                    }
                )
            );

            // The expiry text is written only when the info allows it; otherwise the whole label
            // object is switched off rather than left empty.
            if (expirtyInfo.IsEnableText)
            {
                _expirtyTextLabel.text = expirtyInfo.GetText();
            }
            else
            {
                _expirtyTextLabel.gameObject.SetActive(false);
            }

            // The law root is shown here. The scroll view and scroll bar stay active in the
            // crystal case, unlike the ticket and coin cases.
            _jpnLawRoot.SetActive(true);
        }

        /// <summary>
        /// Turns off the scroll view component so it stops reacting to drags, hides the bar, and
        /// hides the law section; the ticket and rupy setups call it after their labels are filled.
        /// </summary>
        private void HideScrollBar()
        {
            _scrollView.enabled = false;
            _scrollBar.SetActive(false);

            _jpnLawRoot.SetActive(false);
        }

        /// <summary>
        /// 確認ダイアログ チケットのセットアップ
        /// <param name="useItemNum">使用item数</param>
        /// <param name="haveItemCnt">保有item数</param>
        /// <param name="arenaModeNameId">予約or即時or大会挑戦</param>
        /// </summary>
        public void SetTicketConfirmDialog(int useItemNum, int haveItemCnt, string arenaModeNameId, string ticketSpriteName)
        {
            m_SpriteConfirmClystal.gameObject.SetActive(false);
            m_SpriteHaveClystal.gameObject.SetActive(false);
            m_SpriteConfirmRupy.gameObject.SetActive(false);
            m_SpriteHaveRupy.gameObject.SetActive(false);
            // Only the ticket pair is shown, and both sprites take the sprite name the caller
            // passes, so the held and confirm icons always match.
            m_SpriteConfirmTicket.gameObject.SetActive(true);
            m_SpriteHaveTicket.gameObject.SetActive(true);

            //チケットのスプライト名を外部から指定する
            m_SpriteConfirmTicket.spriteName = ticketSpriteName;
            m_SpriteHaveTicket.spriteName = ticketSpriteName;

            // Same subtraction as in the crystal case, but with the ticket text keys and the
            // ticket item name.
            var afterNum = haveItemCnt - useItemNum;
            var useItemNumText = Data.SystemText.Get("Shop_0042", new[] { useItemNum.ToString() });
            var afterItemNum = Data.SystemText.Get("Shop_0054", new[] { afterNum.ToString() });

            SetLabelText(Data.SystemText.Get("Common_0114"), useItemNumText, afterItemNum,
                haveItemCnt, arenaModeNameId);

            HideScrollBar();
        }

        /// <summary>
        /// Rupy variant, following the ticket flow: rupy sprites shown, rupy text keys used, then
        /// scrolling and the law section hidden.
        /// </summary>
        public void SetRupyConfirmDialog(int useItemNum, int haveItemCnt, string arenaModeNameId)
        {
            m_SpriteConfirmClystal.gameObject.SetActive(false);
            m_SpriteHaveClystal.gameObject.SetActive(false);
            m_SpriteConfirmRupy.gameObject.SetActive(true);
            m_SpriteHaveRupy.gameObject.SetActive(true);
            m_SpriteConfirmTicket.gameObject.SetActive(false);
            m_SpriteHaveTicket.gameObject.SetActive(false);

            var afterNum = haveItemCnt - useItemNum;
            var useItemNumText = Data.SystemText.Get("Shop_0090", new[] { useItemNum.ToString() });
            var afterItemNum = Data.SystemText.Get("Shop_0056", new[] { afterNum.ToString() });

            SetLabelText(Data.SystemText.Get("Common_0115"), useItemNumText, afterItemNum,
                haveItemCnt, arenaModeNameId);

            HideScrollBar();
        }

        /// <summary>
        /// itemName and the two preformatted strings go straight into labels; arenaModeNameId is a
        /// system-text key looked up here, not text to display.
        /// </summary>
        private void SetLabelText(string itemName,string useItemNumText, string afterItemNum,
            int haveItemCnt, string arenaModeNameId)
        {
            SystemText systemText = Data.SystemText;
            m_LabelUseItemCnt.text = useItemNumText;
            m_LabelBuyPack.text = systemText.Get(arenaModeNameId);
            m_LabelItemName.text = itemName;
            m_LabelBeforeItemCnt.text = haveItemCnt.ToString();
            m_LabelAfterItemCnt.text = afterItemNum;
        }
    }
}

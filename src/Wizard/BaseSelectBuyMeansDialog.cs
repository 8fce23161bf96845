/*
 * _Init wires the three buttons the same way through SetupButton, comparing each price with what
 * PlayerStaticData says the player holds. It also shows the expiry text when the sale has one
 * enabled. A currency shows only when the sale has a price for it and the caller gave a handler,
 * so omitting onPushBuyTicket hides tickets even when the sale prices them. The dialog passed in
 * is kept so that a button can close it before its purchase runs.
 */
using System;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The "how to pay" part of a shop product's dialog: a button a currency the product can be
    /// bought with (crystals, rupies, tickets), with its price, greyed when the player doesn't
    /// hold enough. A button closes the dialog and runs its purchase.
    /// </summary>
    public class BaseSelectBuyMeansDialog : MonoBehaviour
    {
        [SerializeField] protected UIButton _buyCrystalButton;
        [SerializeField] protected UILabel _crystalPriceLabel;
        [SerializeField] protected UIButton _buyRupyButton;
        [SerializeField] protected UILabel _rupyPriceLabel;
        [SerializeField] protected UIButton _buyTicketButton;
        [SerializeField] protected UILabel _ticketPriceLabel;
        [SerializeField] protected UILabel _expirtyLabel;

        protected DialogBase _dialog;

        protected void _Init(ShopCommonSaleInfo sale, DialogBase dialog, Action onPushBuyCrystal, Action onPushBuyRupy, Action onPushBuyTicket = null)
        {
            _dialog = dialog;
            SetupButton(_buyCrystalButton, _crystalPriceLabel, sale.costCrystal, PlayerStaticData.UserCrystalCount, onPushBuyCrystal);
            SetupButton(_buyRupyButton, _rupyPriceLabel, sale.costRupy, PlayerStaticData.UserRupyCount, onPushBuyRupy);
            // With no ticket item id the held count is 0, so a priced ticket button shows disabled
            // unless its price is 0.
            int haveTicket = sale.costTicketItemId.HasValue ? PlayerStaticData.GetItemNum((int)sale.costTicketItemId.Value) : 0;
            SetupButton(_buyTicketButton, _ticketPriceLabel, onPushBuyTicket != null ? sale.costTicket : null, haveTicket, onPushBuyTicket);
            if (_expirtyLabel != null)
            {
                // The label hides when the sale has no expiry info or its text is not enabled.
                bool show = sale.expirtyTimeInfo != null && sale.expirtyTimeInfo.IsEnableText;
                _expirtyLabel.gameObject.SetActive(show);
                if (show)
                {
                    _expirtyLabel.text = sale.expirtyTimeInfo.GetText();
                }
            }
        }

        private void SetupButton(UIButton button, UILabel priceLabel, int? price, int have, Action onPush)
        {
            if (button == null)
            {
                return;
            }
            // A button with no price or no handler is hidden and left unwired.
            bool isSold = price.HasValue && onPush != null;
            button.gameObject.SetActive(isSold);
            if (!isSold)
            {
                return;
            }
            if (priceLabel != null)
            {
                priceLabel.text = price.Value.ToString();
            }
            // Enabled only when the held amount covers the price: with price 300, holding 299
            // greys it and holding 300 enables it.
            button.isEnabled = have >= price.Value;
            // Cleared first, so calling _Init again replaces the old purchase instead of running
            // both.
            button.onClick.Clear();
            button.onClick.Add(new EventDelegate(() =>
            {
                // Close is called before onPush, so the purchase starts after the dialog has been
                // told to close.
                if (_dialog != null)
                {
                    _dialog.Close();
                }
                onPush();
            }));
        }
    }
}

/*
 * Fills one sleeve shop entry from a SleeveProductInfo. The name and both prices come from its
 * sale info, and the bought mark and buy button state come from is_purchased. The picture comes
 * from the product's sleeve reward. SetData can run again on the same plate, because the buy
 * handlers are cleared before the new one is added and the tap handler is replaced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;

/// <summary>
/// One sleeve product of the sleeve shop: its name, price, the "bought" mark, the buy button
/// and a tap on the picture for the details.
/// </summary>
public class CardSleevePlate : MonoBehaviour
{
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UILabel _crystalPriceLabel;
    [SerializeField] private UILabel _rupyPriceLabel;
    [SerializeField] private UITexture _sleeveTexture;
    [SerializeField] private GameObject _purchasedMark;
    [SerializeField] private UIButton _buyButton;

    public SleeveProductInfo ProductInfo { get; private set; }

    public void SetData(SleeveProductInfo productInfo, Dictionary<int, UIBase_CardManager.CardObjData> cardPool, EventDelegate onPushBuy, Action onTapImage)
    {
        ProductInfo = productInfo;
        // A missing sale info leaves the name and both prices blank instead of failing.
        ShopCommonSaleInfo sale = productInfo.saleInfo;
        SetText(_nameLabel, sale != null ? sale.name : string.Empty);
        // Each price is checked on its own, so a product with only a rupy price shows an empty
        // crystal label.
        SetText(_crystalPriceLabel, sale != null && sale.costCrystal != null ? sale.costCrystal.ToString() : string.Empty);
        SetText(_rupyPriceLabel, sale != null && sale.costRupy != null ? sale.costRupy.ToString() : string.Empty);
        if (_purchasedMark != null)
        {
            _purchasedMark.SetActive(productInfo.is_purchased);
        }
        if (_buyButton != null)
        {
            // Clearing first keeps a reused plate from also firing the previous product's buy
            // handler.
            _buyButton.onClick.Clear();
            _buyButton.onClick.Add(onPushBuy);
            // A bought product stays listed with its mark, but its button cannot be pressed.
            _buyButton.isEnabled = !productInfo.is_purchased;
        }
        if (_sleeveTexture != null)
        {
            // Takes the first reward whose Type is the sleeve goods type; if there is none, the
            // texture keeps whatever it showed before.
            ShopCommonRewardInfo sleeve = productInfo.rewardInfoList.Find(r => r.Type == (int)UserGoods.Type.Sleeve);
            if (sleeve != null)
            {
                UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(_sleeveTexture, sleeve.UserGoodsId);
            }
            // Assigning onClick replaces any earlier tap handler; a null onTapImage makes the tap
            // do nothing.
            UIEventListener.Get(_sleeveTexture.gameObject).onClick = go => { if (onTapImage != null) onTapImage(); };
        }
    }

    private static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }
}

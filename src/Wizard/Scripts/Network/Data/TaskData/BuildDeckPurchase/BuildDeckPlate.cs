/*
 * Fills one plate of the build deck list from a product: the name, crystal and rupy price labels,
 * the purchase count, a sold-out mark, the buy button and the thumbnail. The caller's buy delegate
 * and thumbnail tap action are bound each time SetData runs. The product stays in ProductInfo for
 * the code that handles those events.
 */
using System;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    /// <summary>
    /// One build deck of the shop's list: its name, thumbnail and prices, how many of it were
    /// bought, the buy button and a tap on the thumbnail for the deck's contents.
    /// </summary>
    public class BuildDeckPlate : MonoBehaviour
    {
        [SerializeField] private UILabel _nameLabel;
        [SerializeField] private UILabel _crystalPriceLabel;
        [SerializeField] private UILabel _rupyPriceLabel;
        [SerializeField] private UILabel _purchaseNumLabel;
        [SerializeField] private UITexture _thumbnailTexture;
        [SerializeField] private GameObject _purchasedMark;
        [SerializeField] private UIButton _buyButton;

        public BuildDeckProductInfo ProductInfo { get; private set; }

        public void SetData(BuildDeckProductInfo productInfo, EventDelegate onPushBuy, Action onTapImage)
        {
            ProductInfo = productInfo;
            ShopCommonSaleInfo sale = productInfo.saleInfo;
            SetText(_nameLabel, sale != null ? sale.name : string.Empty);
            // A price the sale lacks leaves its label empty rather than showing 0.
            SetText(_crystalPriceLabel, sale != null && sale.costCrystal.HasValue ? sale.costCrystal.Value.ToString() : string.Empty);
            SetText(_rupyPriceLabel, sale != null && sale.costRupy.HasValue ? sale.costRupy.Value.ToString() : string.Empty);
            // A deck with a purchase limit shows how many of it were bought.
            SetText(_purchaseNumLabel, productInfo.purchase_num_max > 0 ? string.Format("{0}/{1}", productInfo.purchase_num_current, productInfo.purchase_num_max) : string.Empty);
            // Only a limited deck can be sold out: with max 3 and current 3 the mark shows and the
            // button is disabled, while with max 0 (no limit) it never is, whatever current holds.
            bool isSoldOut = productInfo.purchase_num_max > 0 && productInfo.purchase_num_current >= productInfo.purchase_num_max;
            if (_purchasedMark != null)
            {
                _purchasedMark.SetActive(isSoldOut);
            }
            if (_buyButton != null)
            {
                // Cleared first, so a plate set again calls only the new buy delegate and not
                // every earlier one as well.
                _buyButton.onClick.Clear();
                _buyButton.onClick.Add(onPushBuy);
                _buyButton.isEnabled = !isSoldOut;
            }
            if (_thumbnailTexture != null)
            {
                // Without a sale path the texture is left as it was.
                if (sale != null && !string.IsNullOrEmpty(sale.path))
                {
                    Cute.ResourcesManager resources = Cute.Toolbox.ResourcesManager;
                    _thumbnailTexture.mainTexture = resources.LoadObject<Texture>(resources.GetAssetTypePath(sale.path, Cute.ResourcesManager.AssetLoadPathType.ShopBuildDeckThumbnail), false);
                }
                // Assigning onClick, not adding to it, replaces any earlier handler when the plate
                // is reused; the null check lets callers pass no tap action.
                UIEventListener.Get(_thumbnailTexture.gameObject).onClick = go => { if (onTapImage != null) onTapImage(); };
            }
        }

        /// <summary>
        /// Every label is optional on the prefab, and an unassigned one is skipped.
        /// </summary>
        private static void SetText(UILabel label, string text)
        {
            if (label != null)
            {
                label.text = text;
            }
        }
    }
}

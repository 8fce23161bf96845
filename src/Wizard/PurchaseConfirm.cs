/*
 * Fills the body of a purchase confirmation dialog. Most Set methods write the description, cost,
 * amount held before and after, and cost icon through SetCostDialog, which also sets IsEnough.
 * Awake hides the optional sections, and only the pack-point and free-pack methods turn their own
 * section back on. The pack-point methods are coroutines that count a label up over half a second.
 * Every label, icon and root write is null-checked, so a prefab that lacks some of these parts
 * still fills the rest.
 */
using System.Collections;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The body of a purchase confirmation dialog: what is bought, what it costs, the amount held
    /// before and after, and for card packs the pack points gained. Also used for creating and
    /// destroying cards with red ether.
    /// </summary>
    public class PurchaseConfirm : MonoBehaviour
    {
        /// <summary>
        /// The length of the count-up in SetCardPackPoint, in seconds.
        /// </summary>
        private const float POINT_COUNT_TIME = 0.5f;
        private const int WIDE_TEXT_WIDTH = 560;

        [SerializeField] private UILabel _descLabel;
        [SerializeField] private UILabel _costLabel;
        [SerializeField] private UILabel _beforeLabel;
        [SerializeField] private UILabel _afterLabel;
        /// <summary>
        /// This label is visible only when SetClystalConfirmDialog gets expiry info whose text is
        /// enabled.
        /// </summary>
        [SerializeField] private UILabel _expirtyLabel;
        /// <summary>
        /// The cost icon is shown either as this sprite, chosen by name in SetIconSprite, or as
        /// _costIconTexture through SetIconTexture, depending on which Set method is called.
        /// </summary>
        [SerializeField] private UISprite _costIconSprite;
        [SerializeField] private UITexture _costIconTexture;
        [SerializeField] private GameObject _pointRoot;
        [SerializeField] private UILabel _pointBeforeLabel;
        [SerializeField] private UILabel _pointAfterLabel;
        [SerializeField] private GameObject _preReleasePointRoot;
        [SerializeField] private UILabel _preReleasePointLabel;
        [SerializeField] private GameObject _freePackRoot;
        [SerializeField] private UILabel _freePackLabel;

        /// <summary>Whether the held amount covers the cost.</summary>
        public bool IsEnough { get; private set; }

        private void Awake()
        {
            // The pack points and the free packs show only for the purchases that set them.
            foreach (GameObject root in new[] { _pointRoot, _preReleasePointRoot, _freePackRoot })
            {
                if (root != null)
                {
                    root.SetActive(false);
                }
            }
        }

        public void SetClystalConfirmDialog(int cost, string desc, int have, ShopExpirtyInfo expirtyInfo)
        {
            SetCostDialog(cost, desc, have, "icon_crystal");
            if (_expirtyLabel != null)
            {
                // A null expiry info, or one with IsEnableText false, hides the label, so a reused
                // dialog does not keep an earlier expiry text.
                bool show = expirtyInfo != null && expirtyInfo.IsEnableText;
                _expirtyLabel.gameObject.SetActive(show);
                if (show)
                {
                    _expirtyLabel.text = expirtyInfo.GetText();
                }
            }
        }

        public void SetRupyConfirmDialog(int cost, string desc, int have)
        {
            SetCostDialog(cost, desc, have, "icon_rupy");
        }

        public void SetTicketConfirmDialog(int cost, string desc, int have, Texture ticketIcon)
        {
            // A null sprite name makes SetCostDialog leave the sprite as it is, and the ticket's
            // texture is set instead.
            SetCostDialog(cost, desc, have, null);
            SetIconTexture(ticketIcon);
        }

        /// <summary>Cost in any goods (the item exchange).</summary>
        public void SetConfirmDialog(int cost, string desc, int have, UserGoods.Type goodsType, long goodsId, string iconSpriteName, Texture iconTexture)
        {
            // A given sprite name wins, and the name is looked up from the goods type and id only
            // when it is null. A texture, if passed, is set in addition to the sprite.
            SetCostDialog(cost, desc, have, iconSpriteName ?? UserGoods.GetUserGoodsImageName(goodsType, goodsId));
            if (iconTexture != null)
            {
                SetIconTexture(iconTexture);
            }
        }

        /// <summary>Free packs of a campaign: how many remain, bought so many at a time.</summary>
        public void SetFreePacksConfirmDialog(string desc, int packNum, int availableCount, int packCountBuyPer, string campaignName)
        {
            SetText(_descLabel, desc);
            SetText(_costLabel, packNum.ToString());
            SetText(_beforeLabel, availableCount.ToString());
            // The remaining count is clamped at 0. For example, 1 available and 3 packs shows "0"
            // rather than "-2", while IsEnough is false.
            SetText(_afterLabel, Mathf.Max(0, availableCount - packNum).ToString());
            IsEnough = availableCount >= packNum;
            if (_freePackRoot != null)
            {
                _freePackRoot.SetActive(true);
            }
            // For example, a campaign name "Spring" with 2 packs per buy shows "Spring (2)".
            SetText(_freePackLabel, campaignName + " (" + packCountBuyPer + ")");
        }

        /// <summary>
        /// Shows the free-pack section and hides the cost sprite, but leaves every text as it is.
        /// </summary>
        public void SetFreePacksLayout()
        {
            if (_freePackRoot != null)
            {
                _freePackRoot.SetActive(true);
            }
            if (_costIconSprite != null)
            {
                _costIconSprite.gameObject.SetActive(false);
            }
        }

        /// <summary>Creating a card: red ether before, the price, red ether after.</summary>
        public void SetCardBuy(string desc, int currentRedEther, int price, CardParameter card)
        {
            SetCostDialog(price, desc + "\n" + card.CardName, currentRedEther, "icon_redether");
        }

        /// <summary>Destroying a card: red ether before, the gain, red ether after.</summary>
        public void SetCardSell(string desc, int currentRedEther, int price, string cardName, bool isFoil)
        {
            SetText(_descLabel, desc + "\n" + cardName);
            // A card sale adds ether, so the amount is shown with a plus sign and the after amount
            // is before plus price. For example, 100 held and a price of 50 shows "+50", 100 and
            // 150. IsEnough is always true because nothing is spent.
            SetText(_costLabel, "+" + price);
            SetText(_beforeLabel, currentRedEther.ToString());
            SetText(_afterLabel, (currentRedEther + price).ToString());
            SetIconSprite("icon_redether");
            IsEnough = true;
        }

        /// <summary>Counts the pack points up from before to after.</summary>
        public IEnumerator SetCardPackPoint(int before, int after)
        {
            if (_pointRoot != null)
            {
                _pointRoot.SetActive(true);
            }
            SetText(_pointBeforeLabel, before.ToString());
            // The label changes only while the enumerator is iterated, for example by
            // StartCoroutine. Each step advances by Time.deltaTime.
            float time = 0f;
            while (time < POINT_COUNT_TIME)
            {
                time += Time.deltaTime;
                // For example, with before 10 and after 20, at 0.25 s the fraction is 0.5 and Lerp
                // gives 15. Clamp01 holds the fraction at 1 once time passes 0.5, so the count
                // never goes past after. If before is larger than after, the value counts down.
                int value = Mathf.RoundToInt(Mathf.Lerp(before, after, Mathf.Clamp01(time / POINT_COUNT_TIME)));
                SetText(_pointAfterLabel, value.ToString());
                yield return null;
            }
            SetText(_pointAfterLabel, after.ToString());
        }

        public IEnumerator SetCardPackPointWithPreRelease(int before, int after, int preReleaseBefore, int preReleaseAfter, bool isMax)
        {
            if (_preReleasePointRoot != null)
            {
                _preReleasePointRoot.SetActive(true);
            }
            // With isMax, only the before value and "(MAX)" are shown, for example "300 (MAX)".
            // Otherwise the label shows "120 → 150".
            SetText(_preReleasePointLabel, isMax ? preReleaseBefore + " (MAX)" : preReleaseBefore + " → " + preReleaseAfter);
            // Yielding the nested enumerator makes this coroutine finish only after the count-up
            // has finished.
            yield return SetCardPackPoint(before, after);
        }

        /// <summary>Room for a long pack name.</summary>
        public void ChangePurchaceConfirmTextWidth()
        {
            if (_descLabel != null)
            {
                _descLabel.width = WIDE_TEXT_WIDTH;
            }
        }

        private void SetCostDialog(int cost, string desc, int have, string iconSpriteName)
        {
            SetText(_descLabel, desc);
            SetText(_costLabel, cost.ToString());
            SetText(_beforeLabel, have.ToString());
            // Unlike the free-pack path, the after amount is not clamped. For example, 100 held
            // and a cost of 300 shows "-200", with IsEnough false.
            SetText(_afterLabel, (have - cost).ToString());
            IsEnough = have >= cost;
            // A null or empty name leaves the sprite's current image and visibility unchanged.
            if (!string.IsNullOrEmpty(iconSpriteName))
            {
                SetIconSprite(iconSpriteName);
            }
        }

        private void SetIconSprite(string spriteName)
        {
            if (_costIconSprite != null)
            {
                // The sprite is reactivated in case SetFreePacksLayout hid it earlier.
                _costIconSprite.gameObject.SetActive(true);
                _costIconSprite.spriteName = spriteName;
            }
        }

        private void SetIconTexture(Texture texture)
        {
            if (_costIconTexture != null)
            {
                _costIconTexture.mainTexture = texture;
                // A null texture hides the texture object instead of showing it blank.
                _costIconTexture.gameObject.SetActive(texture != null);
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
}

/*
 * SetProductDetail fills the shared view: the picture, the description, and a label listing each
 * extra reward as name and count, one per line. The reward area is hidden when there are no
 * rewards. The skin subclass feeds it either one product, with that product's rewards and the
 * caller's text, or a series, whose rewards are joined in product order and whose description is
 * the sale's name. Any serialized part left unassigned is skipped, while ShownRewards still keeps
 * the last list given.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The detail view of a shop product: its picture, its description and the goods it gives
    /// besides its main contents.
    /// </summary>
    public class BaseProductDetail : MonoBehaviour
    {
        [SerializeField] protected UITexture _productTexture;
        [SerializeField] protected UILabel _descriptionLabel;
        [SerializeField] protected UILabel _rewardListLabel;
        [SerializeField] protected GameObject _rewardListRoot;

        /// <summary>
        /// Never null: a null list passed in is stored as an empty one, and a given list is kept as
        /// the same object.
        /// </summary>
        public List<ShopCommonRewardInfo> ShownRewards { get; private set; } = new List<ShopCommonRewardInfo>();

        protected void SetProductDetail(Texture image, List<ShopCommonRewardInfo> rewardInfoList, string description)
        {
            if (_productTexture != null)
            {
                _productTexture.mainTexture = image;
            }
            if (_descriptionLabel != null)
            {
                _descriptionLabel.text = description ?? string.Empty;
            }
            ShownRewards = rewardInfoList ?? new List<ShopCommonRewardInfo>();
            if (_rewardListRoot != null)
            {
                // The reward area shows only when at least one reward is listed.
                _rewardListRoot.SetActive(ShownRewards.Count > 0);
            }
            if (_rewardListLabel != null)
            {
                var names = new List<string>();
                foreach (ShopCommonRewardInfo reward in ShownRewards)
                {
                    // Example: a reward named Sleeve with Num 2 adds the line "Sleeve ×2"; with no
                    // rewards the label becomes empty.
                    names.Add(reward.Name + " ×" + reward.Num);
                }
                _rewardListLabel.text = string.Join("\n", names);
            }
        }
    }

    /// <summary>The detail view of a leader skin, or of a whole skin series.</summary>
    public class SkinProductDetail : BaseProductDetail
    {
        public void SetSingleProductDetail(Scripts.Network.Data.TaskData.SkinPurchase.SkinProductInfo productInfo, string description)
        {
            Texture image = LoadThumbnail(productInfo.saleInfo);
            SetProductDetail(image, productInfo.rewardInfoList, description);
        }

        public void SetMultiProductDetail(Scripts.Network.Data.TaskData.SkinPurchase.SkinSeriesPurchaseInfo seriesInfo)
        {
            var rewards = new List<ShopCommonRewardInfo>();
            // Each product's rewards are appended in the series' product order; the same reward in
            // two products is listed twice.
            foreach (var product in seriesInfo.productList)
            {
                rewards.AddRange(product.rewardInfoList);
            }
            // The series text is the sale's name, or empty when the series has no sale info.
            SetProductDetail(LoadThumbnail(seriesInfo.saleInfo), rewards, seriesInfo.saleInfo != null ? seriesInfo.saleInfo.name : string.Empty);
        }

        private static Texture LoadThumbnail(ShopCommonSaleInfo sale)
        {
            // With no sale info or no path, null is returned and set as the texture, so no picture
            // shows.
            if (sale == null || string.IsNullOrEmpty(sale.path))
            {
                return null;
            }
            // The sale's path is resolved under the shop skin thumbnail asset type before loading.
            return Cute.Toolbox.ResourcesManager.LoadObject<Texture>(Cute.Toolbox.ResourcesManager.GetAssetTypePath(sale.path, Cute.ResourcesManager.AssetLoadPathType.ShopSkinThumbnail));
        }
    }
}

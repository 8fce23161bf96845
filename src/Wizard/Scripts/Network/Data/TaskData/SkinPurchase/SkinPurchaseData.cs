using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
    /// <summary>A leader skin product of the shop: the skin, its voice actor and its price.</summary>
    public class SkinProductInfo
    {
        public int product_id;
        public int leader_skin_id;
        public string cv_name = string.Empty;
        public string description = string.Empty;
        public bool is_purchased;
        public ShopCommonSaleInfo saleInfo;
        public List<ShopCommonRewardInfo> rewardInfoList = new List<ShopCommonRewardInfo>();
    }

    /// <summary>A leader skin series of the shop, sold whole or skin by skin.</summary>
    public class SkinSeriesPurchaseInfo
    {
        public int series_id;
        public bool IsNew;
        public ShopCommonSaleInfo saleInfo;
        public List<SkinProductInfo> productList = new List<SkinProductInfo>();
    }
}

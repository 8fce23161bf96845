using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.SleevePurchase
{
    /// <summary>A sleeve product of the shop: its price and what it gives.</summary>
    public class SleeveProductInfo
    {
        public int product_id;
        public bool is_purchased;
        public ShopCommonSaleInfo saleInfo;
        public List<ShopCommonRewardInfo> rewardInfoList = new List<ShopCommonRewardInfo>();
    }

    /// <summary>A sleeve series of the shop and its products.</summary>
    public class SleeveSeriesPurchaseInfo
    {
        public int series_id;
        public bool IsNew;
        public List<SleeveProductInfo> productList = new List<SleeveProductInfo>();
    }
}

using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// A bonus for buying a product so many times ("10th purchase"...): its label, whether it is
    /// received already, and its goods.
    /// </summary>
    public class PurchaseRewardInfo
    {
        public string PurchaseNthText;
        public bool IsGet;
        public List<ShopCommonRewardInfo> RewardInfoList = new List<ShopCommonRewardInfo>();
    }
}

using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    /// <summary>
    /// One build deck series of the shop: its id and introduction, its decks, and the rewards
    /// for buying the series' decks (the Nth purchase gives the Nth reward).
    /// </summary>
    public class BuildDeckSeriesPurchaseInfo
    {
        public int _seriesId;
        public string _introduction = string.Empty;
        // The drum roll marks a new series.
        public bool _isNew;
        public List<BuildDeckProductInfo> productList = new List<BuildDeckProductInfo>();
        public List<PurchaseRewardInfo> SeriesRewardList = new List<PurchaseRewardInfo>();
    }
}

using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.SleevePurchase
{
    /// <summary>The sleeve series the shop sells, from the last sleeve/info answer.</summary>
    public class SleevePurchaseInfo
    {
        public List<SleeveSeriesPurchaseInfo> seriesList = new List<SleeveSeriesPurchaseInfo>();
    }
}

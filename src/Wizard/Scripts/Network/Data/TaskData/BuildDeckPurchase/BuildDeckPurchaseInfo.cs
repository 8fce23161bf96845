using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    /// <summary>The build deck series the shop sells, from the last build deck info answer.</summary>
    public class BuildDeckPurchaseInfo
    {
        public List<BuildDeckSeriesPurchaseInfo> seriesList = new List<BuildDeckSeriesPurchaseInfo>();

        /// <summary>The product of the id in any series, or null.</summary>
        public BuildDeckProductInfo GetProductInfo(int productId)
        {
            foreach (BuildDeckSeriesPurchaseInfo series in seriesList)
            {
                foreach (BuildDeckProductInfo product in series.productList)
                {
                    if (product.product_id == productId)
                    {
                        return product;
                    }
                }
            }
            return null;
        }

        /// <summary>The series that sells the product, or 0 when no series does.</summary>
        public int GetSeriesId(int productId)
        {
            foreach (BuildDeckSeriesPurchaseInfo series in seriesList)
            {
                if (series.productList.Exists(product => product.product_id == productId))
                {
                    return series._seriesId;
                }
            }
            return 0;
        }
    }
}

/*
 * Fetches what the premium pass shop shows: a description text and the list of battle pass
 * products that can be bought. Parse turns escaped newline sequences into real line breaks and
 * fills a date into the description when a sales period time is given. It wraps each product's id,
 * season, name, crystal price, description and expiry info in a BattlePassProduct. Each product
 * can also build the asset paths for its purchase-confirm and detail posters from its season and
 * product ids.
 */
using System.Collections.Generic;
using Cute;
using LitJson;
// using Wizard.ToolBox;  (no such namespace; nothing here used it)

namespace Wizard
{
    /// <summary> バトルパス購入情報取得API </summary>
    public class BattlePassPurchaseInfoTask : BaseTask
    {
        /// <summary> プレミアムパスの購入情報 </summary>
        public BattlePassPurchaseInfo PurchaseInfo { get; private set; }

        public BattlePassPurchaseInfoTask()
        {
            this.type = ApiType.Type.BattlePassItemList;
        }

        /// <summary> データを解析 </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            // Any code other than 1 is returned as is, and PurchaseInfo is left unset.
            if (ret != 1)
            {
                return ret;
            }

            JsonData data = ResponseData["data"];

            string premiumPassDescription = data["premium_pass_description"].ToString();
            // The text arrives with a backslash followed by n, and this turns each such
            // two-character pair into a newline.
            premiumPassDescription = premiumPassDescription.Replace("\\n", "\n");

            if (data.Keys.Contains("sales_period_info") && data["sales_period_info"].Keys.Contains("sales_period_time"))
            {
                // The time is parsed with DateTime.Parse, then converted to local time in the
                // TIME_DATE_LONG format before it is used.
                var dateTime =
                    ConvertTime.ToLocal(System.DateTime.Parse(data["sales_period_info"]["sales_period_time"].ToString()),
                        ConvertTime.FORMAT.TIME_DATE_LONG);
                // The converted time fills format item {0}. Text without placeholders is left
                // unchanged, but any stray brace in it makes string.Format throw FormatException.
                premiumPassDescription = string.Format(premiumPassDescription, dateTime);
            }

            List<BattlePassProduct> productList = new List<BattlePassProduct>();
            LitJson.JsonData products = data["products"];
            for (var i = 0; i < products.Count; i++)
            {
                int id = products[i]["id"].ToInt();
                int seasonId = products[i]["season_id"].ToInt();
                string name = products[i]["name"].ToString();
                int priceInCrystal = products[i]["price_crystal"].ToInt();
                string description = products[i]["description"].ToString();
                description = description.Replace("\\n", "\n");
                // Every product must carry its own sales_period_info.
                ShopExpirtyInfo expirtyInfo = new ShopExpirtyInfo(products[i]["sales_period_info"]);
                productList.Add(new BattlePassProduct(id, seasonId, name, priceInCrystal, description, expirtyInfo));
            }

            PurchaseInfo = new BattlePassPurchaseInfo(premiumPassDescription, productList);

            return ret;
        }
    }

    /// <summary> バトルパスの購入情報クラス </summary>
    public class BattlePassPurchaseInfo
    {
        /// <summary> 説明 </summary>
        public string Description { get; private set; }
        /// <summary> 商品リスト </summary>
        public List<BattlePassProduct> ProductList { get; private set; }

        public BattlePassPurchaseInfo(string description, List<BattlePassProduct> productList)
        {
            Description = description;
            ProductList = productList;
        }
    }

    /// <summary> バトルパスの商品クラス </summary>
    public class BattlePassProduct
    {
        /// <summary> 商品ID </summary>
        public int Id { get; private set; }
        /// <summary> シーズンID </summary>
        public int SeasonId { get; private set; }
        /// <summary> 名前 </summary>
        public string Name { get; private set; }
        /// <summary> 説明 </summary>
        public string Description { get; private set; }
        /// <summary> 必要ゲーム内通貨数 </summary>
        public int PriceInCrystal { get; private set; }
        /// <summary> 期限情報 </summary>
        public ShopExpirtyInfo ExpirtyInfo { get; private set; }
        
        public BattlePassProduct(int id, int seasonId, string name, int priceInCrystal, string description, ShopExpirtyInfo expirtyInfo)
        {
            Id = id;
            SeasonId = seasonId;
            Name = name;
            PriceInCrystal = priceInCrystal;
            Description = description;
            ExpirtyInfo = expirtyInfo;
        }

        public string GetPosterTexturePath(bool isFetch)
        {
            // For season 3 and product 12 the asset name is 3_12_battle_pass_buy_confirm; isFetch
            // is passed through unchanged.
            var path = string.Format("{0}_{1}_battle_pass_buy_confirm", SeasonId, Id);
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(path, ResourcesManager.AssetLoadPathType.BattlePass, isFetch);
        }
        
        public string GetDetailPosterTexturePath(bool isFetch)
        {
            // Uses the same scheme as the confirm poster but with a _battle_pass_detail suffix,
            // for example 3_12_battle_pass_detail.
            var path = string.Format("{0}_{1}_battle_pass_detail", SeasonId, Id);
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(path, ResourcesManager.AssetLoadPathType.BattlePass, isFetch);
        }
    }
}

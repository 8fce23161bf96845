/*
 * Requests the build deck shop listing and, on success, builds a new BuildDeckPurchaseInfo that
 * replaces Data.BuildDeckPurchaseInfo. Parse walks series_list, and each series gets its products
 * through ParseProduct and its series rewards through ParseRewards. ParseProduct fills the sale
 * info, keeping prices nullable through Optional, and turns each card into the string array that
 * BuildDeckCard takes. The private Array helper yields nothing for a list that is missing, null or
 * not an array, so a missing part becomes empty.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase;

namespace Wizard
{
    /// <summary>
    /// The build decks the shop sells (build_deck/info): every series with its decks, their
    /// prices, contents and cards, and the series rewards. Replaces Data.BuildDeckPurchaseInfo
    /// on success.
    /// </summary>
    public class BuildDeckPurchaseInfoTask : BaseTask
    {
        public class BuildDeckPurchaseInfoTaskParam : BaseParam
        {
            //! A series to list even when it is no longer on sale (0: none).
            public int add_show_series_id;
        }

        public BuildDeckPurchaseInfoTask()
        {
            type = ApiType.Type.BuildDeckInfo;
        }

        public void SetParameter(int addShowSeriesId)
        {
            BuildDeckPurchaseInfoTaskParam param = new BuildDeckPurchaseInfoTaskParam();
            param.add_show_series_id = addShowSeriesId;
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            // On failure Data.BuildDeckPurchaseInfo is left as it was.
            if (result != eERRCODE_SUCCESS || !IsResponseDataExist(ResponseData))
            {
                return result;
            }
            // The listing is built in full and assigned to Data only after every series has been
            // read.
            BuildDeckPurchaseInfo info = new BuildDeckPurchaseInfo();
            foreach (JsonData seriesJson in Array(ResponseData[data_str], "series_list"))
            {
                BuildDeckSeriesPurchaseInfo series = new BuildDeckSeriesPurchaseInfo();
                series._seriesId = seriesJson.GetValueOrDefault("series_id", 0);
                // The introduction value is passed to GetBuildDeckSeriesText, and the result of
                // that lookup is stored, not the raw value; the product name below is handled the
                // same way.
                series._introduction = Data.Master.GetBuildDeckSeriesText(seriesJson.GetValueOrDefault("introduction", string.Empty));
                series._isNew = seriesJson.GetValueOrDefault("is_new", false);
                foreach (JsonData productJson in Array(seriesJson, "product_list"))
                {
                    series.productList.Add(ParseProduct(productJson));
                }
                foreach (JsonData rewardJson in Array(seriesJson, "series_reward_list"))
                {
                    PurchaseRewardInfo reward = new PurchaseRewardInfo();
                    reward.PurchaseNthText = rewardJson.GetValueOrDefault("purchase_nth_text", string.Empty);
                    reward.IsGet = rewardJson.GetValueOrDefault("is_get", false);
                    // Every item of this series reward carries the series reward's is_get, so all
                    // of its items show as got or not got together.
                    reward.RewardInfoList = ParseRewards(rewardJson, reward.IsGet);
                    series.SeriesRewardList.Add(reward);
                }
                info.seriesList.Add(series);
            }
            Data.BuildDeckPurchaseInfo = info;
            return result;
        }

        private static BuildDeckProductInfo ParseProduct(JsonData json)
        {
            BuildDeckProductInfo product = new BuildDeckProductInfo();
            product.product_id = json.GetValueOrDefault("product_id", 0);
            product.leader_id = json.GetValueOrDefault("leader_id", 0);
            product.featured_card_id = json.GetValueOrDefault("featured_card_id", 0);
            product.purchase_num_current = json.GetValueOrDefault("purchase_num_current", 0);
            product.purchase_num_max = json.GetValueOrDefault("purchase_num_max", 0);
            // This value is read from is_purchased_product, not from is_purchased.
            product.is_purchased = json.GetValueOrDefault("is_purchased_product", false);

            ShopCommonSaleInfo sale = new ShopCommonSaleInfo();
            sale.name = Data.Master.GetBuildDeckSeriesText(json.GetValueOrDefault("name", string.Empty));
            sale.path = json.GetValueOrDefault("thumbnail", string.Empty);
            // A price stays null when its key is absent or null, so a missing price is kept apart
            // from a price of 0.
            sale.costCrystal = Optional(json, "price_crystal");
            sale.costRupy = Optional(json, "price_rupy");
            sale.costTicket = Optional(json, "price_ticket");
            sale.costTicketItemId = Optional(json, "ticket_item_id");
            // A product is free only when both the crystal and rupy prices are present and at most
            // 0, and the ticket price is not considered. For example, crystal 0 and rupy 0 gives
            // free, while crystal 0 with no rupy key gives not free.
            sale.isFree = sale.costCrystal.HasValue && sale.costRupy.HasValue && sale.costCrystal <= 0 && sale.costRupy <= 0;
            JsonData period;
            // Without sales_period_info, the expiry info stays unset.
            if (json.TryGetValue("sales_period_info", out period) && period != null)
            {
                sale.expirtyTimeInfo = new ShopExpirtyInfo(period);
            }
            product.saleInfo = sale;

            // Product rewards are always marked as not got.
            product.rewardInfoList = ParseRewards(json, false);
            // The running index is the card's position in card_list, starting at 0.
            int index = 0;
            foreach (JsonData card in Array(json, "card_list"))
            {
                // BuildDeckCard takes four strings: position, card_id, number, and "1" or "0" for
                // is_spot_card. For example, the second card with card_id 100 and number 3 that is
                // not a spot card gives {"1","100","3","0"}.
                product.cardList.Add(new BuildDeckCard(new string[]
                {
                    (index++).ToString(),
                    card.GetValueOrDefault("card_id", 0).ToString(),
                    card.GetValueOrDefault("number", 0).ToString(),
                    card.GetValueOrDefault("is_spot_card", false) ? "1" : "0",
                }));
            }
            return product;
        }

        private static List<ShopCommonRewardInfo> ParseRewards(JsonData json, bool isAlreadyGet)
        {
            List<ShopCommonRewardInfo> rewards = new List<ShopCommonRewardInfo>();
            foreach (JsonData rewardJson in Array(json, "reward_list"))
            {
                ShopCommonRewardInfo reward = new ShopCommonRewardInfo();
                reward.Type = rewardJson.GetValueOrDefault("reward_type", 0);
                reward.UserGoodsId = rewardJson.GetValueOrDefault("reward_detail_id", 0L);
                reward.Num = rewardJson.GetValueOrDefault("reward_number", 0);
                reward.IsAlreadyGet = isAlreadyGet;
                rewards.Add(reward);
            }
            return rewards;
        }

        private static int? Optional(JsonData json, string key)
        {
            JsonData value;
            // A key that is present but holds null is treated the same as a missing key.
            return json.TryGetValue(key, out value) && value != null ? value.ToInt() : (int?)null;
        }

        private static IEnumerable<JsonData> Array(JsonData json, string key)
        {
            JsonData list;
            // json itself is checked as well, so a null or non-object series or product yields
            // nothing instead of calling TryGetValue on it.
            if (json == null || !json.IsObject || !json.TryGetValue(key, out list) || list == null || !list.IsArray)
            {
                yield break;
            }
            for (int i = 0; i < list.Count; i++)
            {
                yield return list[i];
            }
        }
    }
}

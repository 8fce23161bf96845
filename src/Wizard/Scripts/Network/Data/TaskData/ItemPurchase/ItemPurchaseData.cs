using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.ItemPurchase
{
    /// <summary>
    /// One item of the item exchange: what it is, what it costs (goods type, which goods, how
    /// many) and how many can still be bought.
    /// </summary>
    public class ItemPurchaseData
    {
        public int purchase_id;
        public string purchase_name = string.Empty;
        public string textureName = string.Empty;
        public UserGoods.Type require_item_type;
        public long RequireUserGoodsId;
        public int require_item_num;
        public int rest;
        public bool isMonthryReset;

        public ItemPurchaseData()
        {
        }

        public ItemPurchaseData(JsonData json)
        {
            purchase_id = json["purchase_id"].ToInt();
            purchase_name = json.ContainsKey("purchase_name") ? json["purchase_name"].ToString() : string.Empty;
            textureName = json.ContainsKey("texture_name") ? json["texture_name"].ToString() : string.Empty;
            require_item_type = (UserGoods.Type)json["require_item_type"].ToInt();
            RequireUserGoodsId = json["require_item_id"].ToLong();
            require_item_num = json["require_item_num"].ToInt();
            rest = json["rest"].ToInt();
            isMonthryReset = json.ContainsKey("is_monthly_reset") && json["is_monthly_reset"].ToBoolean();
        }
    }

    /// <summary>The items of the item exchange, from the last item_purchase/info answer.</summary>
    public class ItemPurchaseInfo
    {
        public List<ItemPurchaseData> itemPurchaseList = new List<ItemPurchaseData>();
    }
}

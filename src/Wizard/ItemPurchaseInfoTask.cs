using LitJson;
using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;

namespace Wizard
{
    /// <summary>Loads the item exchange's items into Data.ItemPurchaseInfo.</summary>
    public class ItemPurchaseInfoTask : BaseTask
    {
        public ItemPurchaseInfoTask()
        {
            type = ApiType.Type.ItemPurchaseInfo;
            Params = new BaseParam();
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != 1)
            {
                return result;
            }
            Data.ItemPurchaseInfo.itemPurchaseList.Clear();
            JsonData list = ResponseData["data"]["item_purchase_list"];
            for (int i = 0; i < list.Count; i++)
            {
                Data.ItemPurchaseInfo.itemPurchaseList.Add(new ItemPurchaseData(list[i]));
            }
            return result;
        }
    }

    /// <summary>Buys an item of the item exchange; the goods counts follow the answer.</summary>
    public class ItemPurchaseBuyTask : BaseTask
    {
        public class ItemPurchaseBuyTaskParam : BaseParam
        {
            public int purchase_id;
            public int rest;
        }

        public ItemPurchaseBuyTask()
        {
            type = ApiType.Type.ItemPurchaseBuy;
        }

        /// <param name="rest">How many the player saw left, so the server can refuse a stale buy.</param>
        public void SetParameter(int purchaseId, int rest)
        {
            Params = new ItemPurchaseBuyTaskParam { purchase_id = purchaseId, rest = rest };
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != 1)
            {
                return result;
            }
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
            return result;
        }
    }
}

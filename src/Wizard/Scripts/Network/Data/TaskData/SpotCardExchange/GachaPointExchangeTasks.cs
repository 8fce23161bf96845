/*
 * Two requests of a pack's point exchange. GachaPointExchangeInfoTask asks for the cards the
 * pack's points can buy and, on success, sorts them into one list per class.
 * GachaPointExchangeTask exchanges the points for one card and, on success, passes the answer's
 * reward_list to the player's goods counts. Each needs SetParameter before it is sent, and each
 * leaves its state as it was when the base parse does not return 1.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.SpotCardExchange
{
    /// <summary>
    /// The cards that a pack's points can be exchanged for, grouped by class.
    /// </summary>
    public class GachaPointExchangeInfoTask : BaseTask
    {
        public class GachaPointExchangeInfoTaskParam : BaseParam
        {
            public int pack_id;
            public int gacha_point_pack_id;
        }

        /// <summary>
        /// Keyed by class; after a successful parse, every class from ALL up to, but not including,
        /// NONE has a list, which may be empty.
        /// </summary>
        public Dictionary<CardBasePrm.ClanType, List<GachaPointExchangeInfo>> ExchangeableRewardListInClassDict { get; private set; }
            = new Dictionary<CardBasePrm.ClanType, List<GachaPointExchangeInfo>>();

        public GachaPointExchangeInfoTask()
        {
            type = ApiType.Type.GachaPointInfo;
        }

        public void SetParameter(int packId, int gachaPointPackId)
        {
            Params = new GachaPointExchangeInfoTaskParam { pack_id = packId, gacha_point_pack_id = gachaPointPackId };
        }

        protected override int Parse()
        {
            int result = base.Parse();
            // Result 1 is taken as success; anything else is returned before any state is touched.
            if (result != 1)
            {
                return result;
            }
            // Rebuilt on every successful answer, so lists from an earlier answer are dropped
            // rather than merged.
            ExchangeableRewardListInClassDict.Clear();
            // Every class up to NONE gets a list, empty or not: the exchange's tabs look each up.
            for (var clan = CardBasePrm.ClanType.ALL; clan < CardBasePrm.ClanType.NONE; clan++)
            {
                ExchangeableRewardListInClassDict[clan] = new List<GachaPointExchangeInfo>();
            }
            JsonData list = ResponseData["data"]["gacha_point_reward_list"];
            for (int i = 0; i < list.Count; i++)
            {
                var info = new GachaPointExchangeInfo(list[i]);
                List<GachaPointExchangeInfo> classList;
                // A class outside ALL to NONE, such as NONE itself, gets a list when its first
                // card arrives, so no card of the answer is dropped.
                if (!ExchangeableRewardListInClassDict.TryGetValue(info.Class, out classList))
                {
                    classList = new List<GachaPointExchangeInfo>();
                    ExchangeableRewardListInClassDict[info.Class] = classList;
                }
                classList.Add(info);
            }
            return result;
        }
    }

    /// <summary>Exchanges a pack's points for a card; the goods counts follow the answer.</summary>
    public class GachaPointExchangeTask : BaseTask
    {
        public class GachaPointExchangeTaskParam : BaseParam
        {
            public int card_id;
            public int gacha_point_pack_id;
            public int pack_id;
        }

        public GachaPointExchangeTask()
        {
            type = ApiType.Type.GachaPointExchange;
        }

        public void SetParameter(int cardId, int gachaPointPackId, int packId)
        {
            Params = new GachaPointExchangeTaskParam { card_id = cardId, gacha_point_pack_id = gachaPointPackId, pack_id = packId };
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != 1)
            {
                return result;
            }
            // The player's held goods are updated from the answer's reward_list, so the held
            // counts follow the answer.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
            return result;
        }
    }
}

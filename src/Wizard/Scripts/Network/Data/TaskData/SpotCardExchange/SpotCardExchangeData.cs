/*
 * Spot card exchange. SpotCardExchangeInfoTask reads the player's spot card points, the cards
 * offered (each a SpotCardExchangeInfo with its price and status) and any prerelease limit.
 * SpotCardExchangeTask, given a card through SetParameter, exchanges points for it and updates the
 * player's goods counts from the answer. Both leave their state untouched when the base parse does
 * not return 1.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.SpotCardExchange
{
    /// <summary>A card that spot card points can be exchanged for, its price and whether it can be.</summary>
    public class SpotCardExchangeInfo
    {
        public enum ExchangeStatus
        {
            EnableExchange = 0,
            AlreadyExchange = 1,
            LimitOver = 2,
        }

        public int CardId { get; private set; }
        public int ExchangePoint { get; private set; }
        public bool IsPrereleaseCard { get; private set; }
        public ExchangeStatus SpotCardExchangeStatus { get; private set; }

        public SpotCardExchangeInfo(JsonData json)
        {
            // card_id and exchange_point are required keys; each optional key is checked with
            // ContainsKey before it is read.
            CardId = json["card_id"].ToInt();
            ExchangePoint = json["exchange_point"].ToInt();
            IsPrereleaseCard = json.ContainsKey("is_prerelease") && json["is_prerelease"].ToBoolean();
            // A missing status counts as EnableExchange; any other value is cast from the answer's
            // number as it stands.
            SpotCardExchangeStatus = json.ContainsKey("status") ? (ExchangeStatus)json["status"].ToInt() : ExchangeStatus.EnableExchange;
        }

        /// <summary>The card's name as the short exchange list shows it.</summary>
        public string GetExchangeCardTextSmall()
        {
            return UserGoods.getUserGoodsName(UserGoods.Type.Card, CardId);
        }
    }

    /// <summary>The spot card exchange: the player's spot card points and the cards offered.</summary>
    public class SpotCardExchangeInfoTask : BaseTask
    {
        /// <summary>While a prerelease runs, its cards can be exchanged only so many times.</summary>
        public class PrereleaseExchangeInfo
        {
            public bool IsPrerelease;
            /// <summary>
            /// Meaningful only when IsPrerelease is true; otherwise both keep their defaults, false
            /// and 0.
            /// </summary>
            public int RemainingExchangeableCount;
        }

        public int HaveSpotCardPoint { get; private set; }
        public List<SpotCardExchangeInfo> SpotCardExchangeInfoList { get; private set; } = new List<SpotCardExchangeInfo>();
        public PrereleaseExchangeInfo PrereleaseInfo { get; private set; } = new PrereleaseExchangeInfo();

        public SpotCardExchangeInfoTask()
        {
            type = ApiType.Type.SpotCardInfo;
            // The info request needs no arguments, so a bare parameter object is set here and the
            // task can be sent right after construction.
            Params = new BaseParam();
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != 1)
            {
                return result;
            }
            JsonData data = ResponseData["data"];
            // A missing spot_card_point reads as 0 points.
            HaveSpotCardPoint = data.ContainsKey("spot_card_point") ? data["spot_card_point"].ToInt() : 0;
            // Cleared so that a second parse of the same task replaces the offered cards instead
            // of appending to them; a missing or non-array exchange_card_list leaves the list
            // empty.
            SpotCardExchangeInfoList.Clear();
            JsonData list;
            if (data.TryGetValue("exchange_card_list", out list) && list.IsArray)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    SpotCardExchangeInfoList.Add(new SpotCardExchangeInfo(list[i]));
                }
            }
            JsonData prerelease;
            // Replaced on every successful parse, so a prerelease from an earlier answer does not
            // outlive an answer without prerelease_info; when that object is present,
            // remaining_exchangeable_count is required.
            PrereleaseInfo = new PrereleaseExchangeInfo();
            if (data.TryGetValue("prerelease_info", out prerelease) && prerelease != null && prerelease.IsObject)
            {
                PrereleaseInfo.IsPrerelease = true;
                PrereleaseInfo.RemainingExchangeableCount = prerelease["remaining_exchangeable_count"].ToInt();
            }
            return result;
        }
    }

    /// <summary>Exchanges spot card points for a card; the goods counts follow the answer.</summary>
    public class SpotCardExchangeTask : BaseTask
    {
        public class SpotCardExchangeTaskParam : BaseParam
        {
            public int card_id;
        }

        public SpotCardExchangeTask()
        {
            type = ApiType.Type.SpotCardExchange;
        }

        public void SetParameter(int cardId)
        {
            Params = new SpotCardExchangeTaskParam { card_id = cardId };
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != 1)
            {
                return result;
            }
            // Only a successful answer updates the held goods counts from its reward_list.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
            return result;
        }
    }
}

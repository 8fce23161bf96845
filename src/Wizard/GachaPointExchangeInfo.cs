/*
 * Holds one exchangeable card entry parsed from a server JSON object: card id, class, the rewards
 * that come with it, whether they are already received, and whether it is flagged for prize
 * display. GetExchangeCardText formats the card's name with the exchange count for labels and
 * dialogs.
 */
using Cute;
using LitJson;
using System;
using System.Collections.Generic;

namespace Wizard
{
    public class GachaPointExchangeInfo
    {
        public int CardId { get; private set; }
        public CardBasePrm.ClanType Class { get; private set; }
        public List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> RewardList { get; private set; }
        public bool IsReceived { get; private set; }
        public bool IsDisplayPrize { get; private set; }
        public int ExchangeNum { get; private set; }

        public GachaPointExchangeInfo(JsonData data)
        {
            CardId = data["card_id"].ToInt();
            Class = (CardBasePrm.ClanType)data["class_id"].ToInt();
            var tempRewardList = data["reward_list"];
            var length = tempRewardList.Count;
            RewardList = new List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward>();
            for(int i = 0; i < length; i++)
            {
                RewardList.Add(new Wizard.Scripts.Network.Data.TaskData.Arena.Reward(tempRewardList[i]));
            }
            IsReceived = data["is_received"].ToBoolean();
            // is_display_prize may be absent and then reads as false; the other keys are read
            // directly.
            IsDisplayPrize = data.GetValueOrDefault("is_display_prize", false);
            // The count is not in the data; every entry exchanges one card.
            ExchangeNum = 1;
        }

        public string GetExchangeCardText()
        {
            string cardName = UserGoods.getUserGoodsName(UserGoods.Type.Card, CardId);
            return Data.SystemText.Get("Shop_0150", new String[]
                {
                    cardName,
                    ExchangeNum.ToString()
                }
            );
        }
    }

}

/*
 * Sends a build deck purchase for one product and sales type and, on success, fills the public
 * lists from the answer's data object. Held goods are updated first from reward_list. The series,
 * lottery and mission rewards are then each rebuilt by Rewards, and LotteryData is replaced only
 * when lottery_info is present.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Lottery;

namespace Wizard
{
    /// <summary>
    /// Buys a build deck (build_deck/buy) with crystals, rupies or a ticket. The answer gives
    /// the goods got (counted into the player's goods), the series reward of this purchase, the
    /// lottery drawn with it and its result, the missions it achieved and their notices.
    /// </summary>
    public class BuildDeckBuyTask : BaseTask
    {
        public class BuildDeckBuyTaskParam : BaseParam
        {
            public int product_id;
            public int sales_type;
        }

        /// <summary>
        /// These lists start empty and LotteryData starts as empty data, so a reader gets empty
        /// values rather than null when Parse fails. NotificatonAnimationParams has no initializer
        /// and is not set by this class.
        /// </summary>
        public List<ReceivedReward> _seriesRewardList = new List<ReceivedReward>();
        public List<ReceivedReward> LotteryRewardList = new List<ReceivedReward>();
        public List<ReceivedReward> MissionRewardList = new List<ReceivedReward>();
        public LotteryApplyData LotteryData = LotteryApplyData.EmptyData();
        public List<NotificatonAnimation.Param> NotificatonAnimationParams;

        public BuildDeckBuyTask()
        {
            type = ApiType.Type.BuildDeckBuy;
        }

        public void SetParameter(int productId, ShopCommonUtility.SalesType salesType)
        {
            BuildDeckBuyTaskParam param = new BuildDeckBuyTaskParam();
            param.product_id = productId;
            // The sales type enum is sent as its int value.
            param.sales_type = (int)salesType;
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            // On a failure code, or an answer without data, the result is returned and every list
            // keeps its earlier value.
            if (result != eERRCODE_SUCCESS || !IsResponseDataExist(ResponseData))
            {
                return result;
            }
            JsonData data = ResponseData[data_str];
            JsonData value;
            if (data.TryGetValue("reward_list", out value))
            {
                PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(value);
            }
            // Each call returns a new list, so a key missing from this answer empties a list left
            // over from a previous Parse.
            _seriesRewardList = Rewards(data, "series_reward_list");
            LotteryRewardList = Rewards(data, "lottery_reward_list");
            MissionRewardList = Rewards(data, "mission_reward_list");
            if (data.TryGetValue("lottery_info", out value))
            {
                LotteryData = new LotteryApplyData(value);
            }
            return result;
        }

        private static List<ReceivedReward> Rewards(JsonData data, string key)
        {
            List<ReceivedReward> rewards = new List<ReceivedReward>();
            JsonData list;
            // A missing key, a null value or a non-array value each give an empty list.
            if (data.TryGetValue(key, out list) && list != null && list.IsArray)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    rewards.Add(new ReceivedReward(list[i]));
                }
            }
            return rewards;
        }
    }
}

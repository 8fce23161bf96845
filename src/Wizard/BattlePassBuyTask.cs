/*
 * Buys a battle pass product for a season and reads the rewards the purchase grants. SetParameter
 * must be called before sending so the season and product ids go out as the request body. Parse
 * then runs on the reply: it stops early on a non-success code, fills RewardList from the achieved
 * reward list when one exists, and always updates the player's held goods from reward_list.
 */
using System.Collections.Generic;
using Cute;
using LitJson;

namespace Wizard
{
    /// <summary> [Request] BattlePassBuyTask </summary>
    public class BattlePassBuyTask : BaseTask
    {
        /// <summary> 報酬リスト </summary>
        public List<ReceivedReward> RewardList { get; private set; }
        
        public BattlePassBuyTask()
        {
            this.type = ApiType.Type.BattlePassBuy;
        }
        
        public void SetParameter(int seasonId, int id)
        {
            BattlePassBuyTaskParam p = new BattlePassBuyTaskParam();

            p.season_id = seasonId;
            p.id = id;

            this.Params = p;
        }

        /// <summary> データを解析 </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            // Any code other than 1 is handed back unchanged, and no reward or goods data is read.
            if (ret != 1)
            {
                return ret;
            }

            var achieved_info = ResponseData["data"]["achieved_info"];
            // When achieved_info is empty or has no battle_pass_reward_list, RewardList is not
            // assigned, so on a fresh task it stays null.
            if (achieved_info.Count > 0 && achieved_info.Keys.Contains("battle_pass_reward_list"))
            {
                LitJson.JsonData battlePassRewardList = achieved_info["battle_pass_reward_list"];
                RewardList = new List<ReceivedReward>();
                for (int i = 0; i < battlePassRewardList.Count; i++)
                {
                    JsonData data = battlePassRewardList[i];
                    int reward_type = data["reward_type"].ToInt();
                    long reward_detail_id = data["reward_detail_id"].ToLong();
                    int reward_number = data["reward_number"].ToInt();
                    RewardList.Add(new ReceivedReward(reward_type, reward_detail_id, reward_number));
                }
            }

            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

            return ret;
        }

        /// <summary> パラメータクラス </summary>
        public class BattlePassBuyTaskParam : BaseParam
        {
            /// <summary> バトルパスシーズンID </summary>
            public int season_id { get; set; }

            /// <summary> バトルパス商品ID </summary>
            public int id { get; set; }
        }
    }
}

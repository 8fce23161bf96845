/*
 * Opens the special treasure box and returns what it contained. Parse turns every entry of
 * treasure_reward_list into a ReceivedReward and wraps the list in Result for the caller. It then
 * updates owned-goods counts from reward_list. Result stays null when the base check fails.
 */
using LitJson;
using System.Collections.Generic;

namespace Wizard
{
    public class MypageReceiveSpecialTreasureTask : BaseTask
    {
        public class MypageReceiveSpecialTreasureTaskParam : BaseParam
        {
            public MypageReceiveSpecialTreasureTaskParam() { }
        }

        /// <summary>
        /// Set only by a successful Parse, so read it after the request completes.
        /// </summary>
        public MypageTreasureBoxCpOpenTaskData Result { get; private set; }

        public class MypageTreasureBoxCpOpenTaskData
        {
            public List<ReceivedReward> RewardDataList { get; private set; }
            
            public MypageTreasureBoxCpOpenTaskData(List<ReceivedReward> rewardDataList)
            {
                RewardDataList = rewardDataList;
            }
        }        
        
        public MypageReceiveSpecialTreasureTask()
        {
            type = ApiType.Type.TreasureOpenSpecialTreasureBox;
        }
        
        public void SetParameter()
        {
            MypageReceiveSpecialTreasureTaskParam param = new MypageReceiveSpecialTreasureTaskParam();
            Params = param;
        }
        
        protected override int Parse()
        {
            var ret = base.Parse();
            if (ret != eErrorCode.NORMAL)
                return ret;
            
            // treasure_reward_list builds Result while reward_list drives the goods update, so
            // both keys are required in the response.
            var rewardDataList = ResponseData["data"]["treasure_reward_list"];
            var usedRewardList = new List<ReceivedReward>();

            // An empty treasure_reward_list yields an empty, non-null RewardDataList.
            for (var i = 0; i < rewardDataList.Count; i++)
            {
                var usedReward = ReceivedReward.CreateFromPackInfoResult(rewardDataList[i]);
                usedRewardList.Add(usedReward);
            }
            
            Result = new MypageTreasureBoxCpOpenTaskData(usedRewardList);
            
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
            
            return ret;
        }
    }
}

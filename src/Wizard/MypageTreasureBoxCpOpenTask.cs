/*
 * Sends the treasure box open request with an empty parameter set. When the base parse reports
 * success, it reads the reply's data object into Result and updates the player's goods counts.
 * SetParameter sets Params for the request, and Result stays null until a successful parse.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// Opens the treasure box of the treasure box campaign from the home screen: the box's grade
    /// and what it gave; the goods counts follow the answer.
    /// </summary>
    public class MypageTreasureBoxCpOpenTask : BaseTask
    {
        /// <summary>
        /// Carries no fields, so the request sends only the base parameters.
        /// </summary>
        public class MypageTreasureBoxCpOpenTaskParam : BaseParam
        {
        }

        public class MypageTreasureBoxCpOpenTaskData
        {
            public int Grade { get; private set; }
            public List<ReceivedReward> RewardDataList { get; private set; }

            public MypageTreasureBoxCpOpenTaskData(int grade, List<ReceivedReward> rewardDataList)
            {
                Grade = grade;
                RewardDataList = rewardDataList;
            }
        }

        /// <summary>Null until a normal answer is read.</summary>
        public MypageTreasureBoxCpOpenTaskData Result { get; private set; }

        public MypageTreasureBoxCpOpenTask()
        {
            type = ApiType.Type.ReceiveUpgradeTreasureBox;
        }

        public void SetParameter()
        {
            Params = new MypageTreasureBoxCpOpenTaskParam();
        }

        protected override int Parse()
        {
            // A non-success code returns before data is read, which leaves Result and the goods
            // counts untouched.
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }
            JsonData data = ResponseData["data"];
            var rewards = new List<ReceivedReward>();
            JsonData list;
            // A treasure_reward_list that is missing or is not an array gives an empty reward
            // list, not null.
            if (data.TryGetValue("treasure_reward_list", out list) && list.IsArray)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    rewards.Add(ReceivedReward.CreateFromPackInfoResult(list[i]));
                }
            }
            // Grade defaults to 0 when the key is absent.
            int grade = data.ContainsKey("grade") ? data["grade"].ToInt() : 0;
            Result = new MypageTreasureBoxCpOpenTaskData(grade, rewards);
            // The goods counts come from reward_list, a separate key from the treasure_reward_list
            // used for the rewards shown.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);
            return ret;
        }
    }
}

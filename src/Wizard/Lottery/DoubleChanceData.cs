/*
 * Holds one double chance entry: the required count from require_num and a LotteryRewardData
 * parsed from the same JSON object.
 */
using LitJson;

namespace Wizard.Lottery
{
    public class DoubleChanceData
    {
        public int RequireNum { get; private set; }   // 抽選条件数
        public LotteryRewardData RewardData { get; private set; }      // 報酬データ

        public DoubleChanceData(JsonData data)
        {
            RequireNum = data["require_num"].ToInt();
            RewardData = new LotteryRewardData(data);
        }
    }
}

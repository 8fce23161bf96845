/*
 * Holds one Crossover point reward as read from server JSON: its id, rank, reward type, detail id,
 * count and receive status.
 */
namespace Wizard
{
    public class CrossoverRewardInfo
    {
        public int RewardId;
        public int Rank;
        public int RewardType;
        public int RewardDetailId;
        public int RewardCount;
        public RewardStatus Status;

        // クロスオーバーブレイドポイント報酬受け取りステータス
        public enum RewardStatus
        {
            NotAchieved = 0,        // 条件未達成
            NotReceived,            // 未受け取り
            Received,               // 受け取り済み
        }

        public CrossoverRewardInfo(LitJson.JsonData data)
        {
            // The constructor reads each key directly and converts every value to an int.
            this.RewardId = data["reward_id"].ToInt();
            this.Rank = data["rank"].ToInt();
            this.RewardType = data["reward_type"].ToInt();
            this.RewardDetailId = data["reward_detail_id"].ToInt();
            this.RewardCount = data["reward_count"].ToInt();
            // The int is cast straight to the enum, so a value outside 0 to 2 becomes an unnamed
            // RewardStatus.
            this.Status = (RewardStatus)data["status"].ToInt();
        }
    }
}

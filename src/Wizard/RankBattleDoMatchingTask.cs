// using Wizard.Scripts.Network.Data.Message.StaticData;  (no such namespace; nothing here used it)

namespace Wizard
{
    /// <summary>
    /// Rank-match matching request for the Rotation, Unlimited or Crossover format, logging an
    /// error for any other. After success it stores the matching data, then syncs winner reward
    /// info. When discovered_reward carries grade_id, the grade and reward message are handed to
    /// the matching detail. When discovered_reward is absent, the locally saved reward grade and
    /// text are reset and the detail's reward info is cleared.
    /// </summary>
    public class RankBattleDoMatchingTask : DoMatchingBase
    {
        public RankBattleDoMatchingTask()
        {
            var format = Data.CurrentFormat;
            switch (format)
            {
                case Format.Rotation: type = ApiType.Type.RankBattleDoMatchingRotation;  break;
                case Format.Unlimited: type = ApiType.Type.RankBattleDoMatchingUnlimited;  break;
                case Format.Crossover: type = ApiType.Type.RankBattleDoMatchingCrossover; break;
                // Other formats only log; type is not set by this constructor.
                default: Debug.LogError("UnknownFormat:" + format); break;
            }

        }

        private const string DATA = "data";
        private const string DISCOVERED_REWAED = "discovered_reward";
        private const string GRADE_ID = "grade_id";
        private const string REWARD_MESSAGE = "reward_message";

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != eERRCODE_SUCCESS) { return result; }
            SettingDoMatchingData();

            if (this.ResponseData[DATA].Keys.Contains(DISCOVERED_REWAED))
            {
                // A discovered_reward without grade_id changes nothing, neither setting nor
                // clearing the reward; reward_message is read without a presence check.
                if (this.ResponseData[DATA][DISCOVERED_REWAED].Keys.Contains(GRADE_ID))
                {
                    var grade = this.ResponseData[DATA][DISCOVERED_REWAED][GRADE_ID];
                    var reward = this.ResponseData[DATA][DISCOVERED_REWAED][REWARD_MESSAGE];
                    Data.DoMatchingDetail.data.SetWinnerRewardInfo(grade.ToInt(), reward.ToString());
                }
            }
            else
            {
                //レスポンスに報酬が含まれていなかった場合は、ローカル保管情報もクリア
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE, 0);
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING, "");
                Data.DoMatchingDetail.data.ClearWinnerRewardInfo();
            }

            return result;
        }
    }
}

using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// What a battle gave in the red ether campaign: the ether of the win, the day's ether before
    /// and after against its cap, the campaign gauge before and after, the missions cleared and
    /// the rewards. Read from the red_ether_campaign block of a battle finish answer.
    /// </summary>
    public class RedEtherCampaignResultData
    {
        public class ClearMissionInfo
        {
            public string _missionName;
            public int _redEtherCount;

            /// <summary>The cleared mission's text as the result shows it.</summary>
            public string MissionText { get { return _missionName; } }

            /// <summary>The red ether the mission gave.</summary>
            public int RedEther { get { return _redEtherCount; } }

            public ClearMissionInfo(JsonData json)
            {
                _missionName = json["mission_name"].ToString();
                _redEtherCount = json["red_ether_count"].ToInt();
            }
        }

        public int BattleRewardEther { get; private set; }
        public int BeforeDailyEther { get; private set; }
        public int AfterDailyEther { get; private set; }
        public int MaxDailyEther { get; private set; }
        public int CanGainBattleWin { get; private set; }
        public float BeforeGaugeValue { get; private set; }
        public float AfterGaugeValue { get; private set; }
        public List<ClearMissionInfo> ClearMissionList { get; private set; } = new List<ClearMissionInfo>();
        public List<ReceivedReward> RewardList { get; private set; } = new List<ReceivedReward>();

        public RedEtherCampaignResultData(JsonData json)
        {
            BattleRewardEther = Int(json, "battle_reward_ether");
            BeforeDailyEther = Int(json, "before_daily_ether");
            AfterDailyEther = Int(json, "after_daily_ether");
            MaxDailyEther = Int(json, "max_daily_ether");
            CanGainBattleWin = Int(json, "can_gain_battle_win");
            int gaugeMax = Int(json, "gauge_max");
            if (gaugeMax > 0)
            {
                BeforeGaugeValue = (float)Int(json, "before_gauge_point") / gaugeMax;
                AfterGaugeValue = (float)Int(json, "after_gauge_point") / gaugeMax;
            }
            JsonData missions;
            if (json.TryGetValue("clear_mission_list", out missions) && missions.IsArray)
            {
                for (int i = 0; i < missions.Count; i++)
                {
                    ClearMissionList.Add(new ClearMissionInfo(missions[i]));
                }
            }
            JsonData rewards;
            if (json.TryGetValue("reward_list", out rewards) && rewards.IsArray)
            {
                for (int i = 0; i < rewards.Count; i++)
                {
                    RewardList.Add(new ReceivedReward(rewards[i]));
                }
            }
        }

        private static int Int(JsonData json, string key)
        {
            return json.ContainsKey(key) ? json[key].ToInt() : 0;
        }
    }
}

/*
 * Holds the red ether campaign lobby values, parsed from the lobby response JSON or filled with
 * fixed literal values by the parameterless constructor. The JSON constructor turns the start and
 * end times into local display strings, reads the counters as ints and builds one reward list.
 * Unachieved missions go into that list first and achieved ones after them, each tagged with its
 * achieved flag. All properties have private setters, so the values are fixed once construction
 * finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Cute;

namespace Wizard {
    /// <summary>レッドエーテルキャンペーンロビーの情報</summary>
    public class RedEtherCampaignLobbyData{
        public List<RedEtherCampaignRewardData> RewardList { get; private set; }
        public int TotalRedEther { get; private set; }
        public int DailyMaxRedEther { get; private set; }
        public int DailyGetRedEther { get; private set; }
        public int RedEtherMissionCount { get; private set; }
        public int RedEtherMissionMax { get; private set; }
        public int BattleGetRedEther { get; private set; }
        public int BattleMaxRedEther { get; private set; }
        public string CampaignStartTime { get; private set; }
        public string CampaignEndTime { get; private set; }
        
        /// <summary>
        /// Json から生成
        /// </summary>
        public RedEtherCampaignLobbyData(JsonData data)
        {
            // The server time is parsed and then converted to a local display string, so these
            // properties hold formatted text ready for the label and not DateTime values.
            CampaignStartTime = System.DateTime.Parse(data["start_time"].ToString()).ToLocal(ConvertTime.FORMAT.TIME_DATE_LONG);
            CampaignEndTime = System.DateTime.Parse(data["end_time"].ToString()).ToLocal(ConvertTime.FORMAT.TIME_DATE_LONG);

            TotalRedEther = data["total_gain_red_ether"].ToInt();
            DailyMaxRedEther = data["max_gain_red_ether"].ToInt();
            // The daily count comes from the key for gains since the date line, so it covers the
            // current day's gains.
            DailyGetRedEther = data["over_dateline_gain_red_ether"].ToInt();
            RedEtherMissionCount = data["over_dateline_gain_red_ether_by_mission"].ToInt();
            RedEtherMissionMax = data["max_gain_red_ether_by_mission"].ToInt();
            BattleGetRedEther = data["over_dateline_gain_red_ether_by_battle"].ToInt();
            BattleMaxRedEther = data["max_gain_red_ether_by_battle"].ToInt();

            RewardList = new List<RedEtherCampaignRewardData>();

            // The unachieved missions are added first with flag false, and achieved ones follow
            // with flag true. The lobby's grid shows them in this order.
            var missionList = data["mission_list"];
            for (int i = 0; i < missionList.Count; i++)
            {
                RewardList.Add(new RedEtherCampaignRewardData(missionList[i], false));
            }

            var missionAchievedList = data["achieved_mission_list_over_dateline"];
            for (int i = 0; i < missionAchievedList.Count; i++)
            {
                RewardList.Add(new RedEtherCampaignRewardData(missionAchievedList[i], true));
            }
        }

        /// <summary>
        /// Fills the object with fixed literal values and no JSON. BattleGetRedEther and
        /// BattleMaxRedEther are not set here and stay 0.
        /// </summary>
        public RedEtherCampaignLobbyData()
        {
            RewardList = new List<RedEtherCampaignRewardData>();

            RewardList.Add(new RedEtherCampaignRewardData(UserGoods.Type.RedEther, 500, false, "Winnter Cup 2023でリタイアせずに1回対戦する(仮)"));
            RewardList.Add(new RedEtherCampaignRewardData(UserGoods.Type.RedEther, 1500, false, "ランクマッチで1勝する(仮)"));
            RewardList.Add(new RedEtherCampaignRewardData(UserGoods.Type.RedEther, 2500, false, "なにかやる"));
            RewardList.Add(new RedEtherCampaignRewardData(UserGoods.Type.RedEther, 5000, true, "いろいろやる"));

            TotalRedEther = 35000;
            DailyMaxRedEther = 3500;
            DailyGetRedEther = 3500;
            RedEtherMissionCount = 1500;
            RedEtherMissionMax = 2000;

            CampaignStartTime = "2023/12/16 12:00";
            CampaignEndTime = "2023/12/26 4:59";
        }
    }
}

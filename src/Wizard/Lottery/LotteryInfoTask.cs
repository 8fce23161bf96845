/*
 * Requests lottery campaign info. SetParameter stores the campaign id as Params, and Parse builds
 * Result only when the base parse returns 1. LotteryInfoData first reads the required campaign
 * fields and the lottery reward list. It then reads the optional double chance, big chance,
 * mission reward and announce id sections. Each mission reward is linked to its mission by mission
 * id.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard.Lottery;

namespace Wizard.Lottery
{
    public class LotteryInfoTask : BaseTask
    {
        public class LotteryInfoTaskParam : BaseParam
        {
            //campaign_id
            public int campaign_id;
        }

        //取得したデータ
        public LotteryInfoData Result { get; private set; }

        //コンストラクタ
        public LotteryInfoTask()
        {
            type = ApiType.Type.LotteryInfo;
        }

        //パラメータ設定
        public void SetParameter(int campaign_id)
        {
            var param = new LotteryInfoTaskParam();
            param.campaign_id = campaign_id;
            // Params must be set before the task is sent, since it carries the campaign id.
            Params = param;
        }

        protected override int Parse()
        {
            int retcode = base.Parse();
            // Any code other than 1 returns at once and leaves Result unchanged.
            if (retcode != 1) return retcode;
            Result = new LotteryInfoData(ResponseData);
            return retcode;
        }

        public class LotteryInfoData
        {
            /// <summary>
            /// LotteryMissionList and MissionRewardList stay null unless append_lottery_reward_list
            /// is present, and BigChanceReward stays null unless both big chance keys are present.
            /// </summary>
            public List<LotteryRewardData> LotteryRewardList;
            public List<LotteryMissionData> LotteryMissionList;
            public List<LotteryRewardData> MissionRewardList;
            public LotteryRewardData BigChanceReward;

            public int CampaignId { get; private set; }
            public string InfoUrl { get; private set; }

            public DateTime StartTime { get; private set; }
            public DateTime OpenTime { get; private set; }
            public DateTime EndTime { get; private set; }
            public DateTime CloseTime { get; private set; }
            /// <summary>
            /// Keeps the default DateTime value when the response has no big chance section.
            /// </summary>
            public DateTime BigChanceOpenTime { get; private set; }   // 初回配布発生日時

            public DoubleChanceData DoubleChanceReward { get; private set; } // ダブルチャンス抽選報酬リスト
            public LotteryMissionData BigChanceMission { get; private set; } // ビッグチャンス条件

            public string BannerFileName { get; private set; }
            public string BackGroundFileName { get; private set; }
            
            public string AnnounceId { get; private set; }

            public LotteryInfoData(JsonData responseData)
            {
                JsonData resultData = responseData["data"];
                CampaignId = resultData["campaign_id"].ToInt();
                InfoUrl = resultData["info_url"].ToString();
                // DateTime.Parse throws FormatException on a string it can't read, so all four
                // time fields must be present and parseable.
                StartTime = DateTime.Parse(resultData["start_time"].ToString());
                OpenTime = DateTime.Parse(resultData["open_time"].ToString());
                EndTime = DateTime.Parse(resultData["end_time"].ToString());
                CloseTime = DateTime.Parse(resultData["close_time"].ToString());

                LotteryRewardList = new List<LotteryRewardData>();

                BannerFileName = resultData["campaign_banner"].ToString();
                BackGroundFileName = resultData["campaign_bg_image"].ToString();

                // lottery_reward_list is required; an empty array gives an empty list.
                JsonData lotteryJson = resultData["lottery_reward_list"];
                for (int i = 0; i < lotteryJson.Count; i++)
                {
                    LotteryRewardData lotteryRewardData = new LotteryRewardData(lotteryJson[i]);
                    LotteryRewardList.Add(lotteryRewardData);
                }

                // ダブルチャンス抽選かの判定
                if (resultData.Keys.Contains("double_chance"))
                {
                    // DoubleChanceReward stays null when double_chance is absent.
                    JsonData dJson = resultData["double_chance"];
                    DoubleChanceReward = new DoubleChanceData(dJson);
                }

                // ビッグチャンス抽選かの判定
                if (resultData.TryGetValue("big_chance", out var bigChance)
                    && resultData.TryGetValue("big_chance_reward", out var bigChanceReward))
                {
                    // ビッグチャンス抽選
                    BigChanceMission = new LotteryMissionData(bigChance
                        , responseData["data_headers"]["servertime"].ToDouble());
                    // Set only when both big_chance and big_chance_reward exist; BigChanceMission
                    // above uses the server time from data_headers, not from data.
                    BigChanceReward = new LotteryRewardData(bigChanceReward);
                    // The open time comes from inside the big_chance object and is parsed as a
                    // date string.
                    BigChanceOpenTime = DateTime.Parse(bigChance["open_time"].ToString());
                }

                if (resultData.TryGetValue("append_lottery_reward_list", out var appendReward) )
                {
                    // リワードと抽選の紐づけ
                    JsonData appendMissions = resultData["append_mission_info_list"];
                    // Maps mission_id to its mission so the rewards below can be linked.
                    // Dictionary.Add throws if two missions share an id.
                    Dictionary<int, LotteryMissionData> missionDictionary = new Dictionary<int, LotteryMissionData>();
                    LotteryMissionList = new List<LotteryMissionData>();
                    for (int i = 0; i < appendMissions.Count; i++)
                    {
                        // Each mission gets the response's server time so its start and end can be
                        // set relative to it.
                        var mission = new LotteryMissionData(appendMissions[i], responseData["data_headers"]["servertime"].ToDouble());
                        LotteryMissionList.Add(mission);
                        missionDictionary.Add(mission.MissionId, mission);
                    }
                    MissionRewardList = new List<LotteryRewardData>();
                    for (int i = 0; i < appendReward.Count; i++)
                    {
                        var rewardData = new LotteryRewardData(appendReward[i]);
                        MissionRewardList.Add(rewardData);
                        // Every appended reward's mission_id must appear in
                        // append_mission_info_list; the indexer throws KeyNotFoundException
                        // otherwise.
                        rewardData.MissionData = missionDictionary[rewardData.MissionId];
                    }
                }

                if (resultData.TryGetValue("announce_id", out var announceId))
                {
                    // AnnounceId stays null when announce_id is absent.
                    AnnounceId = announceId.ToString();
                }
            }
        }
    }
}

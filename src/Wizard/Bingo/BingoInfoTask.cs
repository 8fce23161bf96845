/*
 * Requests the bingo campaign state from the server and turns the response into typed objects. The
 * constructor fixes the API type, SetParameter fills the request params, and the base task's Parse
 * runs first; the override reads the data node only after a success status. When the server
 * reports that a daily login bonus can be given, parsing stops there and Result is left unset.
 * Otherwise squares, per-line rewards, missions and current line rewards are built and gathered
 * into one BingoInfoData stored in Result. A login_bonus node, when present, also fills
 * BingoLoginDrawResult and updates the player's held goods counts.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

    namespace Wizard.Bingo
    {
        public class BingoInfoTask : BaseTask
        {
            public BingoInfoTask()
            {
                type = ApiType.Type.BingoInfo;
            }

            public BingoInfoData Result { get; private set; }
            public bool CanGiveDailyLoginBonus { get; private set; }
            public BingoDrawTask.BingoDrawTaskData BingoLoginDrawResult { get; private set; }

            /// <summary>
            /// Wraps the flag in a new BingoInfoTaskParam and replaces Params, so each call
            /// discards any parameter object set before.
            /// </summary>
            public void SetParameter(bool isDisplayUpdate)
            {
                var param = new BingoInfoTaskParam();
                param.is_display_update = isDisplayUpdate;
                Params = param;
            }

            protected override int Parse()
            {
                // Base parsing yields the status; on any non-success status the data node is never
                // read and no property of this task is assigned.
                var status = base.Parse();
                if (status != (int)GlobalDefine.ApiStatusType.ApiStatusSuccess)
                {
                    return status;
                }

                var jsonData = ResponseData["data"];
                // デイリーログインボーナスが出た場合は以下の情報を持ってないので分岐させる
                CanGiveDailyLoginBonus = jsonData.GetValueOrDefault("can_give_login_bonus", false);
                // Returning here leaves Result and BingoLoginDrawResult unassigned, so a caller
                // has to check CanGiveDailyLoginBonus before reading Result.
                if (CanGiveDailyLoginBonus)
                {
                    return status;
                }

                var campaignId = jsonData["campaign_id"].ToInt();
                var sheetNum = jsonData["sheet_num"].ToInt();
                var bingoTicketNum = jsonData["bingo_ticket_num"].ToInt();
                var maxSquareNum = jsonData["max_square_num"].ToInt();
                var maxSheetNum = jsonData["max_sheet_num"].ToInt();
                var bingoDrawCost = jsonData["bingo_draw_cost"].ToInt();
                var noticeTextId = jsonData["notice_text_id"].ToString();
                // DateTime.Parse uses the current culture and throws on text it cannot read, which
                // aborts the rest of Parse before Result is built.
                var startTime = DateTime.Parse(jsonData["start_time"].ToString());
                var endTime = DateTime.Parse(jsonData["end_time"].ToString());
                var missionEndTime = DateTime.Parse(jsonData["mission_end_time"].ToString());
                var isMissionActivePeriod = jsonData["is_mission_active_period"].ToBoolean();
                var squareDataList = jsonData["square_list"];
                var squareList = new List<SquareData>();
                // The loop starts at index 1, so the entry at index 0 never becomes a SquareData;
                // a list with zero or one entry yields an empty squareList.
                for(var i = 1; i < squareDataList.Count; i++)
                {
                    var squareData = new SquareData(squareDataList[i]);
                    squareList.Add(squareData);
                }

                var rewards = jsonData["all_line_reward_list"];
                var allRewards = new Dictionary<int, List<ReceivedReward >>();
                // Rewards are grouped by the outer index of all_line_reward_list, and a key is
                // only created once a reward exists for it. Example: [[a,b],[],[c]] gives
                // {0:[a,b], 2:[c]}, with no key 1, so readers should not assume the keys are
                // contiguous.
                for ( var i = 0; i < rewards.Count; i ++){
                    var lineRewards = rewards[i];
                    for ( var j = 0; j < lineRewards.Count;j ++)
                    {
                        var reward = ReceivedReward.CreateFromBingoLineReward(rewards[i][j]);
                        if (allRewards.ContainsKey(i))
                        {
                            allRewards[i].Add(reward);
                        }
                        else
                        {
                            allRewards[i] = new List<ReceivedReward>();
                            allRewards[i].Add(reward);
                        }
                    }
                }

                var missionsData = jsonData["mission_list"];
                var missionList = new List<BingoMissionData>();
                for(var i = 0; i < missionsData.Count; i++)
                {
                    var missionData = new BingoMissionData(missionsData[i]);
                    missionList.Add(missionData);
                }

                var currentLineRewardData = jsonData["current_line_reward_list"];
                var currentLineRewardList = new List<CurrentLineRewardInfo>();
                for(var i = 0; i < currentLineRewardData.Count; i++)
                {
                    var currentLineRewardInfo = new CurrentLineRewardInfo(currentLineRewardData[i]);
                    currentLineRewardList.Add(currentLineRewardInfo);
                }

                // ビンゴ開始時にデイリー初回ログインボーナスが出てしまうので
                JsonData loginBonus;
                if(jsonData.TryGetValue("login_bonus",out loginBonus))
                {
                    // The second argument true is passed as is to the draw result parser; the
                    // goods update uses the reward_list inside the same node. Without a
                    // login_bonus node BingoLoginDrawResult keeps its previous value.
                    BingoLoginDrawResult = BingoDrawTask.ParseBingoDrawResult(loginBonus,true);
                    PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(loginBonus["reward_list"]);
                }

                // Arguments are positional, so noticeTextId lands in NotificationId and
                // missionEndTime follows the current line reward list; reordering the constructor
                // parameters means changing this call too.
                Result = new BingoInfoData(campaignId, sheetNum, bingoTicketNum, maxSquareNum, maxSheetNum, bingoDrawCost, startTime, endTime, squareList, allRewards, noticeTextId, missionList, currentLineRewardList, missionEndTime, isMissionActivePeriod);

                return status;
            }

            public struct SquareData
            {
                public int SquareId;
                public int DisplayId;
                public bool IsOpen;
                public int TreasureBoxGradeId;

                public SquareData(JsonData squareJsonData)
                {
                    SquareId = squareJsonData["square_id"].ToInt();
                    DisplayId = squareJsonData["display_id"].ToInt();
                    // Only the exact value of the Open state counts as open; every other number
                    // from the server becomes false.
                    IsOpen = squareJsonData["is_open"].ToInt() == (int)GlobalDefine.BingoSquareState.Open;
                    TreasureBoxGradeId = squareJsonData["treasure_box_grade_id"].ToInt();
                }
            }

            public struct BingoMissionData
            {
                public string MissionTitle { get; private set; }
                public int MissionCurrent { get; private set; }
                public int MissionMax { get; private set; }
                public bool IsCleared{ get; private set; }
                public ReceivedReward Reward{ get; private set; }

                /// <summary>
                /// Progress as a fraction, with a zero maximum mapped to 0 instead of dividing by
                /// zero. Example: 3 of 4 gives 0.75. The value is not clamped, so 5 of 4 gives
                /// 1.25.
                /// </summary>
                public float MissionRatio
                {
                    get
                    {
                        if (MissionMax == 0)
                        {
                            return 0;
                        }
                        return (float)MissionCurrent / MissionMax;
                    }
                }

                public BingoMissionData(JsonData json)
                {
                    MissionTitle = json["mission_name"].ToString();
                    MissionCurrent = json["total_count"].ToInt();
                    MissionMax = json["require_number"].ToInt();
                    IsCleared = json["is_achieved"].ToInt() == (int)GlobalDefine.BingoMissionState.Cleared;
                    // Only the first entry of reward_list is kept; any further rewards for the
                    // mission are ignored.
                    ReceivedReward reward = ReceivedReward.CreateFromBingoMissionReward(json["reward_list"][0]);
                    Reward = reward;
                }
            }

            public struct CurrentLineRewardInfo
            {
                public string LineNum { get; private set; }
                public bool IsCleared{ get; private set; }
                public ReceivedReward Reward{ get; private set; }
                public CurrentLineRewardInfo(JsonData json)
                {
                    // The line number is kept as the string from the JSON, not converted to an
                    // int.
                    LineNum = json["line_num"].ToString();
                    IsCleared = json["is_achieved"].ToInt() == (int) GlobalDefine.BingoMissionState.Cleared;
                    // The whole line entry is handed to the reward factory, not a nested
                    // reward_list element.
                    ReceivedReward reward = ReceivedReward.CreateFromBingoMissionReward(json);
                    Reward = reward;
                }
            }

            /// <summary>
            /// Holds one parsed bingo response. The constructor stores the given lists and
            /// dictionary by reference, so changes made to them afterwards show through these
            /// properties.
            /// </summary>
            public class BingoInfoData
            {
                /// <summary>
                /// Unlike the other members this is a public field, so any holder of the object can
                /// overwrite it.
                /// </summary>
                public int CampaignId;

                public int SheetNum { get; private set; }

                public int BingoTicketNum { get; private set; }

                public int MaxSquareNum { get; private set; }

                public int MaxSheetNum { get; private set; }

                public int BingoDrawCost { get; private set; }

                public List<SquareData> SquareDataList { get; private set; }

                /// <summary>
                /// Keyed by line index as built in Parse; a line without rewards has no key.
                /// </summary>
                public Dictionary<int,List<ReceivedReward> > AllLineRewardsListDic { get; private set; }

                public DateTime StartTime { get; private set; }

                public DateTime EndTime { get; private set; }

                public string NotificationId { get; private set; }

                public List<BingoMissionData> MissionList { get; private set; }

                public List<CurrentLineRewardInfo> CurrentLineRewardList { get; private set; }

                public DateTime MissionEndTime { get; private set; }

                public bool IsMissionActivePeriod { get; private set; }

                public BingoInfoData(int campaignId, int sheetNum, int bingoTicketNum, int maxSquareNum, int maxSheetNum, int bingoDrawCost,
                    DateTime startTime, DateTime endTime, List<SquareData> squareDataList,
                    Dictionary<int, List<ReceivedReward>> allLineRewardsListDic, string notificationId, List<BingoMissionData> missionList,
                    List<CurrentLineRewardInfo> currentLineRewardList, DateTime missionEndTime,
                    bool isMissionActivePeriod)
                {
                    CampaignId = campaignId;
                    SheetNum = sheetNum;
                    BingoTicketNum = bingoTicketNum;
                    MaxSquareNum = maxSquareNum;
                    MaxSheetNum = maxSheetNum; 
                    BingoDrawCost = bingoDrawCost;
                    StartTime = startTime;
                    EndTime = endTime;
                    SquareDataList = squareDataList;
                    AllLineRewardsListDic = allLineRewardsListDic;
                    NotificationId = notificationId;
                    MissionList = missionList;
                    CurrentLineRewardList = currentLineRewardList;
                    MissionEndTime = missionEndTime;
                    IsMissionActivePeriod = isMissionActivePeriod;
                }
            }

            public class BingoInfoTaskParam : BaseParam
            {
                /// <summary>
                /// Read by the request side under this exact name, so the field name should not be
                /// renamed.
                /// </summary>
                public bool is_display_update;
            }
        }
    }

/*
 * Starts a room battle and reads the players' past results and the battle state from the reply.
 * The constructor picks the convention, gathering or open-room API from the RoomConnectController,
 * and SetParameter sends the room id. Parse fills ResultMapPlayer, ResultMapEnemy, BattleID and
 * IsTournamentSettled on the task. It also writes the battle id, the tweet dialog data, the
 * deck-used flag and treasure box info into shared Data. The static helpers turn result JSON keyed
 * by viewer id text into dictionaries, and they are public so room recovery can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using LitJson;
using UnityEngine;
using Wizard.RoomMatch;

namespace Wizard
{
    /// <summary> [Request] OpenRoomInitilizeRoomBattle </summary>
    public class OpenRoomInitilizeRoomBattle : BaseTask
    {
        /// <summary>
        /// Each result entry carries its class id under this key and its battle result under
        /// RESULT_KEY.
        /// </summary>
        private const string CLASS_ID_KEY = "class_id";
        private const string RESULT_KEY = "battle_result";
        
        /// <summary>
        /// Stays false unless the reply has is_settled equal to 1.
        /// </summary>
        public bool IsTournamentSettled { get; private set; }

        /// <summary>
        /// Keyed by the integer form of the reply's object keys; each list holds that key's results
        /// in server order.
        /// </summary>
        public Dictionary<int, List<InitializeRoomBattle.Result>> ResultMapPlayer { get; private set; }
        public Dictionary<int, List<InitializeRoomBattle.Result>> ResultMapEnemy { get; private set; }

        public string BattleID { get; private set; }

        /// <summary> コンストラクタ </summary>
        public OpenRoomInitilizeRoomBattle(RoomConnectController roomConnectController)
        {
            //大会モードの場合はAPIパスを変更
            if (roomConnectController.IsConvention)
            {
                // Convention takes precedence over gathering when both are set.
                type = ApiType.Type.EventRoomInitializeRoomBattle;
                return;
            }

            if (roomConnectController.IsGathering)
            {
                type = ApiType.Type.GatheringRoomInitializeRoomBattle;
                return;
            }
            
            type = ApiType.Type.OpenRoomInitializeRoomBattle;
        }

        /// <summary> パラメータを設定します </summary>
        public void SetParameter(string room_id)
        {
            OpenRoomInitializeRoomBattleTaskParam p = new OpenRoomInitializeRoomBattleTaskParam();

            p.room_id = room_id;
            this.Params = p;
        }

        /// <summary> データを解析 </summary>
        protected override int Parse()
        {
            // The return code is not checked here. The data block is read whenever it exists and
            // is an object, and the code is returned as is.
            int ret = base.Parse();

            if (ResponseData.Keys.Contains("data"))
            {
                LitJson.JsonData param = ResponseData["data"];
                if (param.IsObject)
                {
                    LitJson.JsonData battleId;
                    LitJson.JsonData treasureBoxParam;
                    // The steps below run in order. An InvalidOperationException in any of them
                    // skips the rest of this block but keeps whatever was already assigned.
                    try
                    {
                        ResultMapPlayer = GetResultMap(param, "my_battle_result");
                        ResultMapEnemy = GetResultMap(param, "opponent_battle_result");

                        if (param.TryGetValue("battle_id", out battleId))
                        {
                            BattleID = battleId.ToString();
                            //データマネージャも更新
                            Data.LastRoomBattleId = BattleID;
                        }

                        var lotteryDataInRoom = Data.InitializeRoomBattle.LotteyDataInRoom;
                        {
                            // True only when show_tweet_dialog is present and equals 1.
                            lotteryDataInRoom.IsShowTweetDialog = param.Keys.Contains("show_tweet_dialog") &&
                                                                  param["show_tweet_dialog"].ToInt() ==
                                                                  1;
                            // Set to an empty string rather than null when campaign_banner is
                            // absent.
                            lotteryDataInRoom.BannerNameOnTweetDialog =
                                param.Keys.Contains("campaign_banner")
                                    ? param["campaign_banner"].ToString()
                                    : string.Empty;
						}

                        //デッキ登録回数増えたか.  1 => has changed.  0 => not changed.
                        Data.InitializeRoomBattle.IsUsedDeck = param.Keys.Contains("used_deck") &&
                                                               param["used_deck"].ToInt() == 1;

                        LitJson.JsonData isTournamentSettled;
                        if (param.TryGetValue("is_settled", out isTournamentSettled))
                        {
                            IsTournamentSettled = isTournamentSettled.ToInt() == 1;
                        }
                    }
                    catch (System.InvalidOperationException)
                    {
                        // doing nothing: probably .ToInt() fails, because it is "1" not 1(number, not string)
                    }

                    // This sits outside the try block, so treasure box info is parsed even if
                    // reading the results or flags threw.
                    if (param.TryGetValue("upgrade_treasure_box_info", out treasureBoxParam))
                    {
                        Data.TreasureBoxCp.Parse(treasureBoxParam, ResponseData["data_headers"]);
                    }
                }
            }

            return ret;
        }

        public static Dictionary<int, List<InitializeRoomBattle.Result>> GetResultMap(JsonData data, string parentKey)
        {
            // A missing or empty result section gives an empty dictionary, never null.
            if (!data.Keys.Contains(parentKey))
            {
                return new Dictionary<int, List<InitializeRoomBattle.Result>>();
            }

            var myBattleResultParam = data[parentKey];
            if (myBattleResultParam.Count == 0)
            {
                return new Dictionary<int, List<InitializeRoomBattle.Result>>();
            }

            var dictionary = new Dictionary<int, List<InitializeRoomBattle.Result>>(myBattleResultParam.Count);
            foreach (string key in myBattleResultParam.Keys)
            {
                // Keys must be numeric text; a key such as "abc" makes int.Parse throw
                // FormatException.
                int id = int.Parse(key);
                dictionary[id] = GetResultList(myBattleResultParam[key]);
            }

            return dictionary;
        }

        /// <summary>
        /// Returns exactly one entry, keyed by viewerId. The entry holds that viewer's results when
        /// the section has them and an empty list otherwise.
        /// </summary>
        public static Dictionary<int, List<InitializeRoomBattle.Result>> GetResultMapRoomRecovery(JsonData data, string parentKey, int viewerId) 
        {
            var battleResults = new Dictionary<int, List<InitializeRoomBattle.Result>>();
            if (!data.Keys.Contains(parentKey) || data[parentKey].Count == 0)
            {
                battleResults[viewerId] = new List<InitializeRoomBattle.Result>();
                return battleResults;
            }
            // JSON object keys are strings, so the viewer id is matched by its decimal text; for
            // example, 12345 becomes "12345".
            var viewerIdText = viewerId.ToString();
            var myBattleResultParam = data[parentKey];
            if (!myBattleResultParam.Keys.Contains(viewerIdText))
            {
                battleResults[viewerId] = new List<InitializeRoomBattle.Result>();
                return battleResults;
            }

                battleResults[viewerId] = GetResultList(myBattleResultParam[viewerIdText]);
            return battleResults;
        }
        
        /// <summary>
        /// Returns exactly one entry under key 0, built from the results of whichever key the
        /// section lists first. A missing or empty section gives an empty list.
        /// </summary>
        public static Dictionary<int, List<InitializeRoomBattle.Result>> GetResultMapRoomRecoveryUnknownViewerId(JsonData data, string parentKey) 
        {
            var battleResults = new Dictionary<int, List<InitializeRoomBattle.Result>>();
            if (!data.Keys.Contains(parentKey) || data[parentKey].Count == 0)
            {
                battleResults[0] = new List<InitializeRoomBattle.Result>();
                return battleResults;
            }

            var myBattleResultParam = data[parentKey];
            string key = myBattleResultParam.Keys.First();
            if (!myBattleResultParam.Keys.Contains(key))
            {
                battleResults[0] = new List<InitializeRoomBattle.Result>();
                return battleResults;
            }

            battleResults[0] = GetResultList(myBattleResultParam[key]);
            return battleResults;
        }

        
        /// <summary>
        /// Every entry must have class_id and battle_result, and the result number is cast straight
        /// to EventBattleResult without a range check.
        /// </summary>
        private static List<InitializeRoomBattle.Result> GetResultList(JsonData resultListData)
        {
            List<InitializeRoomBattle.Result> resultList = new List<InitializeRoomBattle.Result>(resultListData.Count);
            foreach (JsonData data in resultListData)
            {
                resultList.Add(new InitializeRoomBattle.Result(data[CLASS_ID_KEY].ToInt(),
                    (EventBattleResult) data[RESULT_KEY].ToInt()));
            }

            return resultList;
        }

        /// <summary> [Send]パラメータ </summary>
        public class OpenRoomInitializeRoomBattleTaskParam : BaseParam
        {
            /// <summary> ルームID </summary>
            public string room_id;
        }
    }
}

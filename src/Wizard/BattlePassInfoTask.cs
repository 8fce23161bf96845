/*
 * Fetches the player's battle pass state and turns the reply into season fields, the normal and
 * premium reward lists, the gauge (point and level) state and the list of premium appeal levels.
 * Parse also stores the server time together with the local realtime clock at that moment, and
 * NowUnixTime uses the pair later to estimate the current server time. BattlePassGaugeInfo works
 * out its gauge and remaining-point values by indexing Data.Load.data.BattlePassLevelInfoList with
 * a level number, so those members need that list loaded and covering the current level and the
 * one after it. BattlePassReward.SetCardData can later attach card display data to a card reward.
 */
using System.Collections.Generic;
using Cute;
using LitJson;
using UnityEngine;
using static Wizard.BattlePass;
using Wizard.UI;
using static UIBase_CardManager;

namespace Wizard
{
    /// <summary> バトルパス情報取得API </summary>
    public class BattlePassInfoTask : BaseTask
    {
        /// <summary> シーズンID </summary>
        public int SeasonId { get; private set; }
        /// <summary> シーズン名 </summary>
        public string SeasonName { get; private set; }
        /// <summary> 最大レベル </summary>
        public int MaxLevel { get; private set; }
        /// <summary> 開始日 </summary>
        public System.DateTime StartDate { get; private set; }
        /// <summary> 終了日 </summary>
        public string EndDate { get; private set; }
        /// <summary> プレミアムパスの購入可否 </summary>
        public bool CanPurchase { get; private set; }
        /// <summary> ゲージ情報 </summary>
        public BattlePassGaugeInfo BattlePassGaugeInfo { get; private set; }
        /// <summary> バトルパス報酬情報 </summary>
        public Dictionary<BattlePassType, BattlePassRewardInfo> BattlePassRewardInfos { get; private set; }
        /// <summary> プレミアムパスにアピール除外情報が存在する配布レベルリスト </summary>
        public List<int> PremiumPassAppealLevel { get; private set; }

        /// <summary>
        /// Server time from data_headers, captured once per Parse.
        /// </summary>
        private long _serverTime;
        /// <summary>
        /// Local realtimeSinceStartup in whole seconds, truncated, taken right after _serverTime so
        /// that the two describe the same moment.
        /// </summary>
        private long _requestTime;
        public BattlePassInfoTask()
        {
            this.type = ApiType.Type.BattlePassInfo;
        }

        /// <summary> 現在の時刻を返還、返還値は更新されません </summary>
        public long NowUnixTime()
        {
            // Adds the seconds that have passed locally since Parse to the server time. With
            // _serverTime 1000, _requestTime 50 and realtimeSinceStartup now 80.7, the result is
            // 1000 - 50 + 80 = 1030. Before Parse both fields are 0, so it returns only the local
            // seconds since startup.
            return this._serverTime - this._requestTime + (long)Time.realtimeSinceStartup;
        }

        /// <summary> データを解析 </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            this._serverTime = ResponseData["data_headers"]["servertime"].ToLong();
            this._requestTime = (long)Time.realtimeSinceStartup;

            var data = ResponseData["data"];

            var seasonInfo = data["season_info"];
            {
                SeasonId = seasonInfo["id"].ToInt();
                SeasonName = seasonInfo["season_name"].ToString();
                MaxLevel = seasonInfo["max_level"].ToInt();
                // StartDate is parsed with DateTime.Parse, so the start_date text must be in a
                // format the current culture accepts or a FormatException is thrown; EndDate is
                // kept as the raw string.
                StartDate = System.DateTime.Parse(seasonInfo["start_date"].ToString());
                EndDate = seasonInfo["end_date"].ToString();
                CanPurchase = seasonInfo["can_purchase"].ToBoolean();
            }

            JsonData battlePassRewardInfo = data["reward_info"];
            {
                List<BattlePassReward> rewardList = new List<BattlePassReward>();
                // Rewards keep the server's order, and both the normal and the premium section are
                // read, each through its reward array.
                foreach (JsonData reward in battlePassRewardInfo["normal"]["reward"])
                {
                    rewardList.Add(new BattlePassReward(reward));
                }

                List<BattlePassReward> premiumRewardList = new List<BattlePassReward>();
                foreach (JsonData reward in battlePassRewardInfo["premium"]["reward"])
                {
                    premiumRewardList.Add(new BattlePassReward(reward));
                }

                // A new dictionary is made on every Parse, and it holds exactly two entries,
                // Normal and Premium.
                BattlePassRewardInfos = new Dictionary<BattlePassType, BattlePassRewardInfo>();
                BattlePassRewardInfos.Add(BattlePassType.Normal, new BattlePassRewardInfo(rewardList));
                BattlePassRewardInfos.Add(BattlePassType.Premium, new BattlePassRewardInfo(premiumRewardList));
            }

            LitJson.JsonData gaugeInfo = data["gauge_info"];
            {
                // The gauge object reads its before-update fields only when the reply includes
                // point_add.
                BattlePassGaugeInfo = new BattlePassGaugeInfo(gaugeInfo);
            }
            // Always non-null after Parse, and empty when premium_appeal_level is absent.
            PremiumPassAppealLevel = new List<int>();
            if (data.Keys.Contains("premium_appeal_level"))
            {
                LitJson.JsonData premiumAppealLevel = data["premium_appeal_level"];
                for (var i = 0; i < premiumAppealLevel.Count; i++)
                {
                    PremiumPassAppealLevel.Add(premiumAppealLevel[i].ToInt());
                }
            }

            return ret;
        }
    }

    /// <summary> バトルパス報酬情報 </summary>
    public class BattlePassRewardInfo
    {
        /// <summary> 配布報酬情報リスト </summary>
        public List<BattlePassReward> RewardList {get; private set;}
        
        /// <summary>
        /// Stores the given list itself, so later changes to that list show through RewardList.
        /// </summary>
        public BattlePassRewardInfo(List<BattlePassReward> rewards)
        {
            RewardList = rewards;
        }
    }

    /// <summary> バトルパスの報酬配布情報クラス </summary>
    public class BattlePassReward
    {
        /// <summary> 報酬配布レベル </summary>
        public int RewardLevel { get; private set; }
        /// <summary> 報酬配布タイプ </summary>
        public int RewardType { get; private set; }
        /// <summary> 報酬ディテールID </summary>
        public long RewardDetailId { get; private set; }
        /// <summary> 報酬数 </summary>
        public int RewardNumber { get; private set; }
        /// <summary> 受取済みかどうか </summary>
        public bool IsReceived { get; private set; }
        /// <summary> UserGoodsデータ / アイコン表示に利用 </summary>
        public UserGoods UserGoodsData { get; private set; }
        /// <summary> アピール除外対象の報酬かどうか </summary>
        public bool IsAppealExclusion { get; private set; }
        /// <summary> 表示用カードデータ </summary>
        public CardObjData CardData { get; private set; }

        /// <summary>
        /// Reads the level, type, detail id, count and received flag, all of which must be present,
        /// then builds a UserGoods by casting the reward type to UserGoods.Type.
        /// is_appeal_exclusion is optional: a missing key defaults to 0, and only the value 1
        /// counts as excluded.
        /// </summary>
        public BattlePassReward(JsonData jsonData)
        {
            RewardLevel = jsonData["reward_level"].ToInt();
            RewardType = jsonData["reward_type"].ToInt();
            RewardDetailId = jsonData["reward_detail_id"].ToLong();
            RewardNumber = jsonData["reward_number"].ToInt();
            IsReceived = jsonData["is_received"].ToBoolean();

            UserGoodsData = new UserGoods((UserGoods.Type)RewardType, RewardDetailId);

            IsAppealExclusion = jsonData.GetValueOrDefault("is_appeal_exclusion", 0) == 1;
        }

        /// <summary> カードデータのセット / 報酬がカードで、IDが一致する場合のみ設定 </summary>
        public void SetCardData(CardObjData cardData)
        {
            // CardData is set only for a card reward whose id matches cardData.ids. Any other call
            // leaves CardData as it was, which is null until a matching card is set.
            if (UserGoodsData.GoodsType != UserGoods.Type.Card)
            {
                return;
            }

            if (UserGoodsData.Id != cardData.ids)
            {
                return;
            }

            CardData = cardData;
        }
    }

    /// <summary> バトルパスの現在レベル情報 </summary>
    public class BattlePassGaugeInfo
    {
        /// <summary> 現在のポイント </summary>
        public int CurrentPoint { get; private set; }
        /// <summary> 現在のレベル </summary>
        public int CurrentLevel { get; private set; }
        /// <summary> 現在のレベルに必要なポイント </summary>
        public BattlePassLevelInfo BattlePassLevelInfo => Data.Load.data.BattlePassLevelInfoList[CurrentLevel];
        /// <summary> 最大PTまで達しているか </summary>
        public bool IsMaxPoint => CurrentPoint >= BattlePassUtility.BattlePassMaxPoint;
        /// <summary> レベル上昇前の現在のPT </summary>
        public int BeforeCurrentPoint { get; private set; }
        /// <summary> レベル上昇前の現在のレベル </summary>
        public int BeforeCurrentLevel { get; private set; }
        /// <summary> レベル上昇前の現在のレベルに必要なポイント </summary>
        public BattlePassLevelInfo BeforeBattlePassLevelInfo => Data.Load.data.BattlePassLevelInfoList[BeforeCurrentLevel];
        /// <summary> 最大PTまで達しているか レベル上昇前のPT</summary>
        public bool IsBeforeMaxPoint => BeforeCurrentPoint >= BattlePassUtility.BattlePassMaxPoint;
        /// <summary> 今回取得したPT </summary>
        public int PointAdd { get; private set; }
        /// <summary> デイリーミッション報酬分PT </summary>
        public int DailryMissionPoint { get; private set; }
        /// <summary> バトルパスミッション報酬分PT </summary>
        public int BattlePassMissionPoint { get; private set; }
        /// <summary> 対戦終了報酬分PT </summary>
        public int BattleResultPoint { get; private set; }
        /// <summary> 今週獲得できるバトルパスポイント </summary>
        public int WeeklyBattlePassPoint { get; private set; }
        /// <summary> 週間上限ポイント </summary>
        public int WeeklyLimitPoint { get; private set; }
        /// <summary> プレミアムパスかどうか </summary>
        public bool IsPremium { get; private set; }

        /// <summary>
        /// current_point and current_level are always read. The before-update values, the point
        /// breakdown, IsPremium and PointAdd are read only when point_add is present; otherwise
        /// they stay 0 or false, so BeforeCurrentLevel is 0 and IsLevelChange is true whenever
        /// CurrentLevel is not 0. The weekly values fall back to 0 when missing.
        /// </summary>
        public BattlePassGaugeInfo(LitJson.JsonData jsonData)
        {
            CurrentPoint = jsonData["current_point"].ToInt();
            CurrentLevel = jsonData["current_level"].ToInt();
            if (jsonData.Keys.Contains("point_add"))
            {
                BeforeCurrentPoint = jsonData["before_current_point"].ToInt();
                // The previous level comes from the key before_target_level, not from a key named
                // like the property.
                BeforeCurrentLevel = jsonData["before_target_level"].ToInt();
                DailryMissionPoint = jsonData["daily_mission_point"].ToInt();
                BattlePassMissionPoint = jsonData["battle_pass_mission_point"].ToInt();
                BattleResultPoint = jsonData["battle_result_point"].ToInt();
                IsPremium = jsonData["is_premium"].ToBoolean();
                PointAdd = jsonData["point_add"].ToInt();
            }
            WeeklyBattlePassPoint = jsonData.GetValueOrDefault("weekly_battle_pass_point", 0);
            WeeklyLimitPoint = jsonData.GetValueOrDefault("weekly_limit_point", 0);
        }

        /// <summary> レベルが上昇したか </summary>
        public bool IsLevelChange => CurrentLevel != BeforeCurrentLevel;

        /// <summary> ゲージの計算 / 現在の表示値取得に使用 </summary>
        public float CurrentGaugeValue()
        {
            // At or above BattlePassUtility.BattlePassMaxPoint the gauge is full, and the level
            // table is not indexed.
            if (IsMaxPoint)
            {
                return 1.0f;
            }
            // Gives the progress within the current level: the points earned beyond this level's
            // RequiredPoint, divided by the span that BattlePassUtility.NextLevelRequiredPoint
            // gives for the level. For example, CurrentPoint 150, RequiredPoint 100 and a span of
            // 200 give 50 / 200 = 0.25.
            return  ((float)(CurrentPoint - BattlePassLevelInfo.RequiredPoint) / (float)BattlePassUtility.NextLevelRequiredPoint(CurrentLevel));
        }
        /// <summary> ゲージの計算 / 更新前の表示値取得に使用 </summary>
        public float BeforeGaugeValue => (float)(BeforeCurrentPoint - BeforeBattlePassLevelInfo.RequiredPoint) / (float)BattlePassUtility.NextLevelRequiredPoint(BeforeCurrentLevel);

        /// <summary> 次のレベルまでの残りのポイントを取得 / 最大時は0を返却 </summary>
        public int NextLevelRequiredPoint => IsMaxPoint ? 0 : Data.Load.data.BattlePassLevelInfoList[CurrentLevel + 1].RequiredPoint - CurrentPoint;

        /// <summary> 次のレベルまでの残りのポイントを取得 / 最大時は0を返却 </summary>
        public int BeforeLevelNextLevelRequiredPoint => IsBeforeMaxPoint ? 0 : Data.Load.data.BattlePassLevelInfoList[BeforeCurrentLevel + 1].RequiredPoint - BeforeCurrentPoint;
    }

    /// <summary> レベルとポイントの情報クラス </summary>
    public class BattlePassLevelInfo
    {
        /// <summary> レベル </summary>
        public int Level { get; private set; }
        /// <summary> 必要ポイント </summary>
        public int RequiredPoint { get; private set; }

        /// <summary>
        /// Both level and required_point must be present in the entry.
        /// </summary>
        public BattlePassLevelInfo(LitJson.JsonData jsonData)
        {
            Level = jsonData["level"].ToInt();
            RequiredPoint = jsonData["required_point"].ToInt();
        }
    }
}

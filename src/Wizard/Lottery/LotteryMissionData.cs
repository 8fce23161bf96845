/*
 * Parses one lottery mission from JSON: its id, reward, progress counts and clear and fail flags.
 * The start and end times arrive as Unix times, are turned into DateTime strings, and are wrapped
 * in RemainTime together with the server time passed in.
 */
using LitJson;

namespace Wizard.Lottery
{
    public class LotteryMissionData
    {
        public int MissionId { get; private set; }            // 抽選用ミッションID

        public string MissionTitle { get; private set; }      // ミッション内容
        public UserGoods.Type UserGoodsType { get; private set; }// 報酬品種
        public int ItemId { get; private set; }               // 報酬品ID
        public int ItemCount { get; private set; }            // 報酬数量
        public RemainTime StartTime { get; private set; }     // ミッション開始時刻
        public RemainTime EndTime { get; private set; }       // ミッション終了時刻
        public int MissionCurrent { get; private set; }       // 現在の撃破数
        public int MissionMax { get; private set; }           // 最大の撃破数
        public bool IsCleared { get; private set; }           // ミッションをクリアしているか
        public bool IsTimeOver { get; private set; }         // ミッション失敗判定

        /// <summary>
        /// Current over max, with 0 returned when max is 0. For example, 3 of 10 gives 0.3. The
        /// result isn't clamped, so a count above max gives more than 1.
        /// </summary>
        public float MissionRatio
        {
            get
            {
                // 0除算防止
                if (MissionMax == 0) return 0f;
                return (float)MissionCurrent / (float)MissionMax;
            }
        }

        public LotteryMissionData(JsonData json, double serverTime)
        {
            MissionId = json["mission_id"].ToInt();           // 抽選用ミッションID
            ItemId = json["reward_detail_id"].ToInt();        // 報酬品ID
            UserGoodsType = (UserGoods.Type)json["reward_type"].ToInt();  // 報酬品種
            ItemCount = json["reward_number"].ToInt();        // 報酬数量
            MissionTitle = json["mission_name"].ToString();   // ミッション内容
            MissionCurrent = json["total_count"].ToInt();     // 現在の倒した数
            MissionMax = json["require_number"].ToInt();      // 最大値
            // Only the value 1 means true; any other number, including 2, reads as false. The next
            // flag follows the same rule.
            IsCleared = json["is_achieved"].ToInt() == 1;     // クリアしたかどうか
            IsTimeOver = json["is_failed"].ToInt() == 1;      // ミッション失敗判定

            // Both times are read with ToInt, converted to DateTime, then passed on as strings
            // with serverTime.
            var timeStartString = ConvertTime.UnixTimeToDateTime(json["start_time"].ToInt()).ToString();
            var timeEndString = ConvertTime.UnixTimeToDateTime(json["end_time"].ToInt()).ToString();
            StartTime = new RemainTime(timeStartString, serverTime);
            EndTime = new RemainTime(timeEndString, serverTime);
        }
    }
}

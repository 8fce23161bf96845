using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
    /// <summary>
    /// The player's result in one master ranking season: the season, its period, the master
    /// points, the rank reached (0 when not ranked) and the master rank held.
    /// </summary>
    public class MyMasterRanking
    {
        public int periodNum;
        /// <summary>The season's id (the ranking APIs' period_id; the season number when the answer gives none).</summary>
        public int periodId;
        public DateTime beginTime;
        public DateTime endTime;
        public int score;
        public int rank;
        public bool isCalculated;
        public int _masterRankId;

        public MyMasterRanking(JsonData json)
        {
            periodNum = json["period_num"].ToInt();
            periodId = json.ContainsKey("period_id") ? json["period_id"].ToInt() : periodNum;
            beginTime = DateTime.Parse(json["begin_time"].ToString());
            endTime = DateTime.Parse(json["end_time"].ToString());
            score = json.ContainsKey("score") ? json["score"].ToInt() : 0;
            rank = json.ContainsKey("rank") && json["rank"] != null ? json["rank"].ToInt() : 0;
            isCalculated = json.ContainsKey("is_calculated") && json["is_calculated"].ToBoolean();
            _masterRankId = json.ContainsKey("master_rank_id") && json["master_rank_id"] != null ? json["master_rank_id"].ToInt() : 0;
        }
    }
}

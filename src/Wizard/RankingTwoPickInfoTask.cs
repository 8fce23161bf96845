/*
 * Requests the Two Pick ranking for one period, sending the period id as period_id, and keeps the
 * result in Data.RankingTwoPickInfo.
 */
namespace Wizard
{
	using System;
	using LitJson;


    /// <summary>
    /// clsRanking/TwoPick 用ランキング取得Task. 
    /// </summary>
    public class RankingTwoPickInfoTask : BaseTask
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="periodId">ランキングリクエストする月</param>
        public RankingTwoPickInfoTask(int periodId)
        {
            this.type = ApiType.Type.RankingTwoPickInfo;
            this.Params = new Param(periodId);
        }

        protected override int Parse()
        {
            int returnCode = base.Parse();
            var data = this.ResponseData["data"];
            // A successful reply with a data node becomes a MonthlyRanking. Anything else stores
            // null, which overwrites the previous ranking.
            Data.RankingTwoPickInfo = returnCode == ReturnCode.OK && data != null ? new Scripts.Network.Data.TaskData.Ranking.MonthlyRanking(data) : null;

            return returnCode;
        }

        /// <summary>
        /// リクエストパラメーター.
        /// </summary>
        private class Param : BaseParam
        {
            public int period_id;

            public Param(int periodId)
            {
                this.period_id = periodId;
            }
        }
    }
}

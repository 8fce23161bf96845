/*
 * Fetches ranking history for the 2pick and sealed modes, turning each element of the response's
 * two_pick and sealed arrays into a ChallangeMasterRankingInfo in server order.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// 挑戦者ランキング情報のタスク
	/// </summary>
	public class ChallangeRankingTask : BaseTask
	{
		/// <summary>
		/// 2pick ランキング情報
		/// </summary>
		public List<ChallangeMasterRankingInfo> RankingList2Pick { get; private set; }

		/// <summary>
		/// シールド ランキング情報
		/// </summary>
		public List<ChallangeMasterRankingInfo> RankingListSealed { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ChallangeRankingTask()
		{
			this.type = ApiType.Type.ChallangeRankingHistory;
		}
		
		/// <summary>
		/// サーバーからのレスポンスをパースする
		/// </summary>
		/// <returns>パース結果(正常か)</returns>
		protected override int Parse()
		{
			var ret = base.Parse();
			if (ret != ReturnCodeDef.Success)
			{
				return ret;
			}
            // Both lists are rebuilt on every successful parse, replacing earlier results; if the
            // base parse fails they stay as they were, which is null before the first success.
            RankingList2Pick = new List<ChallangeMasterRankingInfo>();
            RankingListSealed = new List<ChallangeMasterRankingInfo>();
            var twopicks = ResponseData["data"]["two_pick"];
            for (int i = 0; i < twopicks.Count; i++) {
                RankingList2Pick.Add(new ChallangeMasterRankingInfo(twopicks[i]));
            }
            // An empty sealed array gives an empty list rather than null.
            var sealeds = ResponseData["data"]["sealed"];
            for (int i = 0; i < sealeds.Count; i++) {
                RankingListSealed.Add(new ChallangeMasterRankingInfo(sealeds[i]));
            }
            return ret;
		}
	}
}

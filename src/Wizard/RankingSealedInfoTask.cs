/*
 * Requests the Sealed ranking for one period and stores it in Data.RankingSealedInfo.
 */
namespace Wizard
{
	using System;
	using LitJson;

	/// <summary>
	/// clsRanking/Sealed 用ランキング取得Task. 
	/// </summary>
	public class RankingSealedInfoTask : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="periodId">ランキングリクエストする月</param>
		public RankingSealedInfoTask(int periodId)
		{
			this.type = ApiType.Type.RankingSealedInfo;
			this.Params = new Param(periodId);
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			var data = this.ResponseData["data"];
			// Null replaces any earlier ranking when the call fails or has no data node.
			Data.RankingSealedInfo = returnCode == ReturnCode.OK && data != null ?
				new Scripts.Network.Data.TaskData.Ranking.MonthlyRanking(data) : null;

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

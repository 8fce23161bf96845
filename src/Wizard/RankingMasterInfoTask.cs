/*
 * Requests the monthly title ranking for one format and period. The constructor maps the format to
 * a format-specific API type and sends the period id. Parse stores the result in
 * Data.RankingMasterInfo under the same format.
 */
namespace Wizard
{
	using System;
	using LitJson;

	/// <summary>
	/// 称号ランキング情報取得Task
	/// </summary>
	public class RankingMasterInfoTask : BaseTask
	{
		/// <summary>
		/// ランキングのフォーマット指定（引数渡しにより指定）
		/// </summary>
		private Format _format = Format.Max;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="format">ランキングをリクエストするフォーマット</param>
		/// <param name="periodId">ランキングリクエストする月</param>
		public RankingMasterInfoTask(Format format, int periodId)
		{
			// The format is kept so Parse can store the result under the key that was requested.
			_format = format;

			switch (format)
			{
				case Format.Rotation:
					this.type = ApiType.Type.RankingMasterInfoRotation;
					break;

				case Format.Unlimited:
					this.type = ApiType.Type.RankingMasterInfoUnlimited;
					break;

				case Format.Crossover:
					this.type = ApiType.Type.RankingMasterInfoCrossover;
					break;

				default:
					Debug.LogError("UnknownFormat:" + format.ToString());
					break;
			}

			this.Params = new Param(periodId);
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			var data = this.ResponseData["data"];
			// A failed call or a missing data node stores null, so no stale ranking stays under
			// this format.
			bool isSuccess = returnCode == ReturnCode.OK && data != null;
			Data.RankingMasterInfo[_format] =
				isSuccess ? new Scripts.Network.Data.TaskData.Ranking.MonthlyRanking(data) : null;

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

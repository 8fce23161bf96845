/*
 * Requests the rank match ranking for one class, format and period. The constructor picks the
 * format-specific API and sends the period and class ids. Parse stores the ranking in
 * Data.RankingRankMatchClassInfo under the requested format.
 */
namespace Wizard
{
	using System;
	using LitJson;

	/// <summary>
	/// clsRanking/RankMatch 用クラス選択ごとランキング取得Task. 
	/// </summary>
	public class RankingRankMatchClassInfoTask : BaseTask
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
		/// <param name="classId">ランキングリクエストするクラスID（1:ドラゴン　等）</param>
		public RankingRankMatchClassInfoTask(Format format, int periodId, int classId)
		{
			// The requested format is stored so Parse can file the result under the same key.
			_format = format;

			switch (format)
			{
				case Format.Rotation:
					this.type = ApiType.Type.RankingRankMatchClassInfoRotation;
					break;

				case Format.Unlimited:
					this.type = ApiType.Type.RankingRankMatchClassInfoUnlimited;
					break;

				case Format.Crossover:
					this.type = ApiType.Type.RankingRankMatchClassInfoCrossover;
					break;
			}

			// Both ids go into the request body: for example, period 5 and class 1 send period_id
			// 5 and class_id 1.
			this.Params = new Param(periodId, classId);
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			var data = this.ResponseData["data"];
			bool isSuccess = returnCode == ReturnCode.OK && data != null;
			// Null is stored on failure or on a missing data node, so old data for this format is
			// cleared.
			Data.RankingRankMatchClassInfo[_format] =
				isSuccess ? new Scripts.Network.Data.TaskData.Ranking.MonthlyRanking(data) : null;

			return returnCode;
		}

		/// <summary>
		/// リクエストパラメーター.
		/// </summary>
		public class Param : BaseParam
		{
			public int period_id;
			public int class_id;

			public Param(int periodId, int classId)
			{
				this.period_id = periodId;
				this.class_id = classId;
			}
		}
	}
}

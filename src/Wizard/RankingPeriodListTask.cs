/*
 * Fetches the list of ranking periods into Data.RankingPeriodList. A failed call or a missing data
 * node sets it to null.
 */
namespace Wizard
{
	using System;
	using LitJson;

	/// <summary>
	/// ランキング情報取得Task
	/// </summary>
	public class RankingPeriodListTask : BaseTask
	{
		public RankingPeriodListTask()
		{
			this.type = ApiType.Type.RankingPeriodList;
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			var data = this.ResponseData["data"];
			Data.RankingPeriodList = returnCode == ReturnCode.OK && data != null ? 
													new Scripts.Network.Data.TableData.Ranking.RankingPeriodList(data) :
													null;
			return returnCode;
		}
	}
}

/*
 * Fetches the details of one battle for viewing by viewer and battle id. It stores them in
 * Data.ReplayBattleInfo on success.
 */
namespace Wizard
{
	/// <summary>
	/// 観戦詳細リクエスト.
	/// </summary>
	public class ReplayDetailTask : BaseTask
	{
		public ReplayDetailTask()
		{
			this.type = ApiType.Type.ReplayDetail;
		}

		/// <summary>
		/// パラメータを設定する.
		/// </summary>
		/// <param name="viewerId">視聴者</param>
		/// <param name="battleId">バトルID</param>
		public void SetParameter(int viewerId, long battleId)
		{
			var param = new ReplayDetailTaskParam();

			param.viewer_id = viewerId;
			param.battle_id = battleId;

			this.Params = param;
		}

		protected override int Parse()
		{
			var result = base.Parse();

			if (result != ReturnCode.OK)
			{
				return result;
			}

			// Only a successful reply replaces the stored battle info.
			Data.ReplayBattleInfo = new ReplayDetailInfo(this.ResponseData["data"]);

			return result;
		}

		/// <summary>
		/// 送信用パラメータ.
		/// </summary>
		public class ReplayDetailTaskParam : BaseParam
		{
			public int viewer_id = 0;							//相手のユーザーID
			public long battle_id = 0;
		}
	}
}

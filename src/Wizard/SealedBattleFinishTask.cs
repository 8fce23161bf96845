namespace Wizard
{
	/// <summary>
	/// The end of a sealed arena battle (arena_sealed_battle/finish): its result is an arena
	/// result, kept in Data.ArenaBattleFinish as the two-pick arena's is.
	/// </summary>
	public class SealedBattleFinishTask : FinishTaskBase
	{
		public SealedBattleFinishTask()
		{
			type = ApiType.Type.ArenaSealedBattleFinish;
			// Cleared first, so a failed request leaves no earlier result.
			Data.ArenaBattleFinish = null;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (IsEffectiveErrorCode(result))
			{
				return result;
			}
			Data.ArenaBattleFinish = new Scripts.Network.Data.TaskData.Arena.Finish();
			if (!IsResponseDataExist(ResponseData))
			{
				return result;
			}
			new BattleFinishResponsProcessing().Processing(ResponseData, Data.ArenaBattleFinish.data);
			return result;
		}
	}
}

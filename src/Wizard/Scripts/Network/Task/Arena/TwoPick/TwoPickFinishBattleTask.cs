/*
 * Two-pick battle-finish request whose API type follows TwoPickFormat in the same way as the
 * matching task. It clears Wizard.Data.ArenaBattleFinish when constructed and rebuilds it in
 * Parse.
 */
using Wizard.Scripts.Network.Data.TaskData.Arena;
// using Wizard.Scripts.Network.Task.Finish; (no such namespace in the project)

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
	// 2PickモードFinishBattleタスク.
	public class TwoPickFinishBattleTask : FinishTaskBase
	{
		public TwoPickFinishBattleTask() : base()
		{
			type = ApiType.Type.ArenaTwoPickFinishBattle;

			if (GameMgr.GetIns().GetDataMgr().TwoPickFormat == TwoPickFormat.Chaos)
				type = ApiType.Type.ArenaTwoPickChaosFinishBattle;
			if (GameMgr.GetIns().GetDataMgr().TwoPickFormat == TwoPickFormat.Cube)
				type = ApiType.Type.ArenaTwoPickCubeFinishBattle;

			// Clearing it here means an error result leaves null instead of the previous battle's
			// result.
			Wizard.Data.ArenaBattleFinish = null;
		}

		protected override int Parse()
		{
			int result = base.Parse();

			if (IsEffectiveErrorCode(result))
			{
				return result;
			}

			// The object is created before the response-data check, so a result with no response
			// data still leaves an empty Finish object.
			Wizard.Data.ArenaBattleFinish = new Network.Data.TaskData.Arena.Finish();

			if (!IsResponseDataExist(ResponseData))
			{
				return result;
			}

			new BattleFinishResponsProcessing().Processing(ResponseData, Wizard.Data.ArenaBattleFinish.data);

			return result;
		}
	}
}

using Cute;

namespace Wizard
{
	/// <summary>
	/// Sends the end of a network battle: the finish parameters that BattleFinishSendBase hands
	/// in, and the shared checks that every finish task's Parse makes.
	/// </summary>
	public class FinishTaskBase : BaseTask
	{
		public FinishTaskBase()
		{
			type = ApiType.Type.FreeMatchFinishRotation;
		}

		/// <summary>
		/// Builds the parameters and sets them as this task's Params.
		/// </summary>
		public void SettingFinishBattleParameter(int class_id, int total_turn, int evolve_count, int enemy_evolve_count, int battle_result, int is_retire)
		{
			Params = CreateBattleFinishParam(class_id, total_turn, evolve_count, enemy_evolve_count, battle_result, is_retire);
		}

		protected virtual BattleFinishParam CreateBattleFinishParam(int class_id, int total_turn, int evolve_count, int enemy_evolve_count, int battle_result, int is_retire)
		{
			BattleFinishParam param = new BattleFinishParam();
			param.class_id = class_id;
			param.total_turn = total_turn;
			param.evolve_count = evolve_count;
			param.enemy_evolve_count = enemy_evolve_count;
			param.battle_result = battle_result;
			param.is_retire = is_retire;
			return param;
		}

		/// <summary>
		/// A code stops the parse when it is not success and the task was not told to accept it;
		/// accepted codes still build a result.
		/// </summary>
		protected bool IsEffectiveErrorCode(int code)
		{
			return code != 1 && !IsSkippedResultCode(code);
		}
	}
}

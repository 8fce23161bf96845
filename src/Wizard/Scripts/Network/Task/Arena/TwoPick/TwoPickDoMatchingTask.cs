/*
 * Two-pick matching request. Its API type is chosen from the current TwoPickFormat when the task
 * is constructed. Its Parse fills the matching data through the base helper, then records or
 * clears the winner-reward grade and message.
 */
using LitJson;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
	public class TwoPickDoMatchingTask : DoMatchingBase
	{
		private const string DATA = "data";

	    private const string DISCOVERED_REWAED = "discovered_reward";

	    private const string GRADE_ID = "grade_id";

	    private const string REWARD_MESSAGE = "reward_message";

		public TwoPickDoMatchingTask() : base()
		{
			type = ApiType.Type.ArenaTwoPickDoMatching;

			// Chaos and Cube replace the default type; any other format keeps
			// ArenaTwoPickDoMatching. The format is read once here, at construction, not when the
			// request is sent.
			if (GameMgr.GetIns().GetDataMgr().TwoPickFormat == TwoPickFormat.Chaos)
				type = ApiType.Type.ArenaTwoPickChaosDoMatching;
			if (GameMgr.GetIns().GetDataMgr().TwoPickFormat == TwoPickFormat.Cube)
				type = ApiType.Type.ArenaTwoPickCubeDoMatching;
		}

		protected override int Parse()
		{
			int result = base.Parse();

			if (result != ReturnCodeDef.Success)
			{
				return result;
			}

			SettingDoMatchingData();

			if (ResponseData[DATA].Keys.Contains(DISCOVERED_REWAED))
			{
				// If discovered_reward is present but has no grade_id, nothing is set or cleared.
				if (ResponseData[DATA][DISCOVERED_REWAED].Keys.Contains(GRADE_ID))
				{
					JsonData grade_id = ResponseData[DATA][DISCOVERED_REWAED][GRADE_ID];

					JsonData reward_message = ResponseData[DATA][DISCOVERED_REWAED][REWARD_MESSAGE];

					Wizard.Data.DoMatchingDetail.data.SetWinnerRewardInfo(grade_id.ToInt(), reward_message.ToString());
				}
			}
			else
			{
				// With no discovered_reward, the grade is reset to 0 and the message to an empty
				// string, both in PlayerPrefs and in the matching detail.
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE, 0);
				PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING, "");

				Wizard.Data.DoMatchingDetail.data.ClearWinnerRewardInfo();
			}

			return result;
		}
	}
}

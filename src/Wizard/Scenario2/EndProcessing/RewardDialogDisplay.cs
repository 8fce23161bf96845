/*
 * Plays a decide sound and runs a result animation when the finished story has story-clear or
 * mission rewards. The animation agent depends on whether the story contains a battle.
 */
using System.Collections;
using Wizard.Story;

namespace Wizard.Scenario2.EndProcessing
{
	public class RewardDialogDisplay : IEndProcessing
	{
		public IEnumerator ExecuteCoroutine(EndProcessingParameter parameter)
		{
			if (parameter.StoryInfo.ExistsBattle)
			{
				yield return DisplayCoroutine_ExistsBattle(parameter);
			}
			else
			{
				yield return DisplayCoroutine_NoBattle(parameter);
			}
		}

		static IEnumerator DisplayCoroutine_ExistsBattle(EndProcessingParameter parameter)
		{
			SelectedStoryInfo storyInfo = parameter.StoryInfo;
			// With a battle, the screen is shown only when the skip-result setting is not NONE,
			// the battle was actually fought, and this is the second half; any other combination
			// ends without showing anything.
			if (GameMgr.GetIns().GetDataMgr().SkipStorySpecialBattleResult == DataMgr.SpecialBattleResultType.NONE || !storyInfo.IsDoBattle || !storyInfo.IsSecondHalf) yield break;
			
			if (ExistsRewards)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				yield return new NoResultStoryResultAnimationAgent().RunUI(new BattleResultUIController());
			}
		}

		static IEnumerator DisplayCoroutine_NoBattle(EndProcessingParameter parameter)
		{
			if (ExistsRewards)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				yield return new NoBattleStoryResultAnimationAgent().RunUI(new BattleResultUIController());
			}
		}

		/// <summary>
		/// Either non-empty list, story-clear rewards or mission rewards, is enough to show the
		/// screen.
		/// </summary>
		private static bool ExistsRewards => ExistsStoryRewards || ExistsMissionRewards;
		private static bool ExistsStoryRewards => Data.StoryFinish.data.StoryClearRewards.Count > 0;
		private static bool ExistsMissionRewards => Data.StoryFinish.data.AchievedInfo._rewards.Count > 0;
	}
}

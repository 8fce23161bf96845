/*
 * Shows the reward result screen after a story scenario ends, when the story-finish data holds
 * story rewards or mission rewards. Tutorials show nothing. Stories with and without battles have
 * different conditions and use different animation agents, but both paths play the same confirm
 * sound and run the same result UI controller.
 */
using System.Collections;
using static Wizard.Data;
using Wizard.Story;

namespace Wizard.ScenarioEndProcessing
{
    public class StoryRewardDisplay : EndProcessingBase
    {
        public override IEnumerator ExecuteCoroutine(EndProcessingParameter param)
        {
            SelectedStoryInfo storyInfo = param.StoryInfo;
            if (storyInfo.IsTutorialCategory)
            {
                yield break;
            }

            if (storyInfo.ExistsBattle)
            {
                yield return DisplayCoroutine_ExistsBattle(param);
            }
            else
            {
                yield return DisplayCoroutine_NoBattle(param);
            }
        }

        IEnumerator DisplayCoroutine_ExistsBattle(EndProcessingParameter param)
        {
            SelectedStoryInfo storyInfo = param.StoryInfo;
            // For battle stories, the screen is shown only when the battle-skip result is not None
            // and both IsDoBattle and IsSecondHalf are set.
            if (param.IsSkippedBattleResult == BattleSkipResult.None
            || !storyInfo.IsDoBattle || !storyInfo.IsSecondHalf)
            {
                yield break;
            }

            // Either kind of reward is enough to show the screen. With no rewards, nothing is
            // played or shown.
            if (HasStoryReward || HasMissionReward)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                var agent = new NoResultStoryResultAnimationAgent();
                yield return agent.RunUI(new BattleResultUIController(), null, isCheckReceiveReward: true);
            }
        }

        IEnumerator DisplayCoroutine_NoBattle(EndProcessingParameter param)
        {
            // A retired story, or one that ended with no result, gets no reward screen.
            if (param.ScenarioEndType == ScenarioEndType.Retired || param.ScenarioResult == ScenarioResultType.None)
            {
                yield break;
            }

            if (HasStoryReward || HasMissionReward)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                var agent = new NoBattleStoryResultAnimationAgent();
                yield return agent.RunUI(new BattleResultUIController(), null, isCheckReceiveReward: true);
            }
        }

        /// <summary>
        /// Both checks read the response held in Data.StoryFinish.data and count its reward lists.
        /// </summary>
        static bool HasStoryReward => Data.StoryFinish.data.StoryClearRewards.Count > 0;
        static bool HasMissionReward => Data.StoryFinish.data.AchievedInfo._rewards.Count > 0;
    }
}

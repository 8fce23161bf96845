using System.Collections;

public partial class NoResultStoryResultAnimationAgent
{
    /// <summary>
    /// The reward display the story's end steps start. With isCheckReceiveReward it shows
    /// nothing when the finished story gave no story-clear or mission reward.
    /// </summary>
    public IEnumerator RunUI(BattleResultUIController battleResultControl, INextSceneSelector nextSceneSelector = null, bool isWin = false, bool isCheckReceiveReward = false)
    {
        if (isCheckReceiveReward && !StoryRewards.Exist())
        {
            yield break;
        }
        yield return RunUI(battleResultControl, nextSceneSelector, isWin);
    }
}

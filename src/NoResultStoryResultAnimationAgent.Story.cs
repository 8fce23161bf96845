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
        // Through the base type: a plain call binds to this overload again (an override is no candidate), an endless recursion.
        yield return ((ResultAnimationAgent)this).RunUI(battleResultControl, nextSceneSelector, isWin);
    }
}

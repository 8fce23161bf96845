/// <summary>
/// Whether the last story finish answer (Data.StoryFinish) gave rewards to show.
/// </summary>
public static class StoryRewards
{
    public static bool Exist()
    {
        var data = Wizard.Data.StoryFinish.data;
        if (data == null)
        {
            return false;
        }
        return data.StoryClearRewards.Count > 0 || (data.AchievedInfo != null && data.AchievedInfo._rewards.Count > 0);
    }
}

/*
 * Pairs the response header data with a nested list of the user's achievements.
 */
using System.Collections.Generic;
using Wizard;

public class AchievementInfo : HeaderData
{
    public AchievementInfoDetail data;
}
public class AchievementInfoDetail
{
    public List<UserAchievement> user_achievement_list;
}

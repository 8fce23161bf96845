/*
 * Exposes the arena battle's finish results by reading them from the shared static holder
 * Wizard.Data.ArenaBattleFinish.data, which code outside this class fills; Report sends nothing
 * itself. IsEnd only checks that the holder is non-null, while IsDataExist also needs IsProcessed,
 * so callers should wait on IsDataExist before reading results.
 */
using LitJson;
using System.Collections.Generic;
using Wizard;
using Wizard.Lottery;

public class ArenaResultReporter : IBattleResultReporter
{
    public bool IsEnd { get { return Wizard.Data.ArenaBattleFinish.data != null; } }

    public int ClassExp { get { return GetClassExp(); } }
    public List<UserAchievement> UserAchievement { get { return GetUserAchievementList(); } }
    public List<UserMission> UserMission { get { return GetUserMissionList(); } }
    /// <summary>
    /// This and the other data getters dereference the holder with no null check, so reading them
    /// before IsEnd is true throws a NullReferenceException.
    /// </summary>
    public List<ReceivedReward> MissionRewards { get { return Wizard.Data.ArenaBattleFinish.data._missionRewards; } }
    public List<ReceivedReward> VictoryRewards { get { return Wizard.Data.ArenaBattleFinish.data._victoryRewards; } }
    /// <summary>
    /// Returns an empty lottery object rather than null, unlike HomeDialogData below, which is
    /// always null.
    /// </summary>
    public LotteryApplyData LotteryData { get { return LotteryApplyData.EmptyData(); } }

    public bool IsDataExist { get { return (Wizard.Data.ArenaBattleFinish.data != null) && Wizard.Data.ArenaBattleFinish.data.IsProcessed; } }

    public MyPageHomeDialogData HomeDialogData { get { return null; } }

    public void Report(bool isWin)
    {
        // Nothing Have To Do
    }

    public void Destroy()
    {        
    }

    public JsonData GetFinishResponseData()
    {
		return Wizard.Data.ArenaBattleFinish.data._responseData;
	}

    public List<UserAchievement> GetUserAchievementList()
    {
        return Wizard.Data.ArenaBattleFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Wizard.Data.ArenaBattleFinish.data.achieved_mission_list;
    }

    public int GetClassExp()
    {
        return Wizard.Data.ArenaBattleFinish.data.get_class_chara_experience;
    }
}

/*
 * Exposes free match finish results from the static holder Wizard.Data.FreeMatchFinish.data,
 * filled by code outside this class; Report sends nothing. IsEnd only needs the holder to be set,
 * IsDataExist also needs IsProcessed, and the getters dereference the holder unchecked, so they
 * throw if read while it is null.
 */
using LitJson;
using System.Collections.Generic;
using Wizard;
using Wizard.Lottery;

public class FreeMatchResultReporter : IBattleResultReporter
{
    public bool IsEnd { get { return Wizard.Data.FreeMatchFinish.data != null; } }

    public int ClassExp { get { return GetClassExp(); } }
    public List<UserAchievement> UserAchievement { get { return GetUserAchievementList(); } }
    public List<UserMission> UserMission { get { return GetUserMissionList(); } }
    public List<ReceivedReward> MissionRewards { get { return Wizard.Data.FreeMatchFinish.data._missionRewards; } }
    public List<ReceivedReward> VictoryRewards { get { return null; } }
    /// <summary>
    /// Lottery is always an empty object here, while VictoryRewards and HomeDialogData are null, so
    /// consumers must handle both forms of no data.
    /// </summary>
    public LotteryApplyData LotteryData { get { return LotteryApplyData.EmptyData(); } }

    public MyPageHomeDialogData HomeDialogData { get { return null; } }

    public bool IsDataExist { get { return (Wizard.Data.FreeMatchFinish.data != null) && Wizard.Data.FreeMatchFinish.data.IsProcessed; } }

    public void Report(bool isWin)
    {
        // Nothing Have To Do
    }

    public void Destroy()
    {        
    }

    public JsonData GetFinishResponseData()
    {
		return Wizard.Data.FreeMatchFinish.data._responseData;
	}

    public List<UserAchievement> GetUserAchievementList()
    {
        return Wizard.Data.FreeMatchFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Wizard.Data.FreeMatchFinish.data.achieved_mission_list;
    }

    public int GetClassExp()
    {
        return Wizard.Data.FreeMatchFinish.data.get_class_chara_experience;
    }
}

/*
 * Exposes colosseum battle finish results from the static holder
 * Wizard.Data.ColosseumBattleFinish.data, filled by code outside this class; Report sends nothing.
 * IsEnd becomes true once the holder is set, but IsDataExist also requires IsProcessed. Every data
 * getter dereferences the holder unchecked, so reading one before the holder is set throws.
 */
using LitJson;
using System.Collections.Generic;
using Wizard;
using Wizard.Lottery;

public class ColosseumResultReporter : IBattleResultReporter
{
    public bool IsEnd { get { return Wizard.Data.ColosseumBattleFinish.data != null; } }

    public int ClassExp { get { return GetClassExp(); } }
    public List<UserAchievement> UserAchievement { get { return GetUserAchievementList(); } }
    public List<UserMission> UserMission { get { return GetUserMissionList(); } }
    public List<ReceivedReward> MissionRewards { get { return Wizard.Data.ColosseumBattleFinish.data._missionRewards; } }
    /// <summary>
    /// Victory rewards are never reported here, so callers must accept null.
    /// </summary>
    public List<ReceivedReward> VictoryRewards { get { return null; } }
    public LotteryApplyData LotteryData
    {
        // Unlike the arena and free match reporters, the lottery data is read from the result's
        // AchievedInfo, which is also dereferenced without a null check.
        get { return Wizard.Data.ColosseumBattleFinish.data.AchievedInfo._lotteryData; }
    }

    public bool IsDataExist { get { return (Wizard.Data.ColosseumBattleFinish.data != null) && Wizard.Data.ColosseumBattleFinish.data.IsProcessed; } }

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
		return Wizard.Data.ColosseumBattleFinish.data._responseData;
	}

    public List<UserAchievement> GetUserAchievementList()
    {
        return Wizard.Data.ColosseumBattleFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Wizard.Data.ColosseumBattleFinish.data.achieved_mission_list;
    }

    public int GetClassExp()
    {
        return Wizard.Data.ColosseumBattleFinish.data.get_class_chara_experience;
    }

}

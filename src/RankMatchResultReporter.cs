using LitJson;
using System.Collections.Generic;
using Wizard;
using Wizard.Lottery;

/// <summary>
/// Rank match results come from the finish data already stored (RankBattleFinishTask); Report
/// sends nothing.
/// </summary>
public class RankMatchResultReporter : IBattleResultReporter
{
    /// <summary>
    /// Ended once the finish's answer is read: the task puts an empty detail in place when it is
    /// made (RankBattleFinishTask), so the data alone does not mean the answer came.
    /// </summary>
    public bool IsEnd { get { return Wizard.Data.RankMatchFinish.data != null && Wizard.Data.RankMatchFinish.data.IsProcessed; } }

    public int ClassExp { get { return Wizard.Data.RankMatchFinish.data.get_class_chara_experience; } }
    public List<UserAchievement> UserAchievement { get { return Wizard.Data.RankMatchFinish.data.achieved_achievement_list; } }
    public List<UserMission> UserMission { get { return Wizard.Data.RankMatchFinish.data.achieved_mission_list; } }
    public List<ReceivedReward> MissionRewards { get { return Wizard.Data.RankMatchFinish.data._missionRewards; } }
    public List<ReceivedReward> VictoryRewards { get { return null; } }

    /// <summary>The lottery entry the finish applied, or an empty one.</summary>
    public LotteryApplyData LotteryData
    {
        get { return Wizard.Data.RankMatchFinish.data.AchievedInfo._lotteryData ?? LotteryApplyData.EmptyData(); }
    }

    /// <summary>The home dialog (rank up and the like) the finish answer carried.</summary>
    public MyPageHomeDialogData HomeDialogData { get { return Wizard.Data.RankMatchFinish.data.HomeDialogData; } }

    public bool IsDataExist { get { return (Wizard.Data.RankMatchFinish.data != null) && Wizard.Data.RankMatchFinish.data.IsProcessed; } }

    public void Report(bool isWin)
    {
        // The finish was sent when the battle ended; the answer is already in RankMatchFinish.
    }

    public void Destroy()
    {
    }

    public JsonData GetFinishResponseData()
    {
        return Wizard.Data.RankMatchFinish.data._responseData;
    }
}

using LitJson;
using System.Collections.Generic;
using Wizard;
using Wizard.Lottery;

/// <summary>
/// Room match (and replay) results come from the finish data the room's finish task stored;
/// Report sends nothing.
/// </summary>
public class RoomMatchResultReporter : IBattleResultReporter
{
    public bool IsEnd { get { return Wizard.Data.RoomMatchFinish.data != null; } }

    public int ClassExp { get { return Wizard.Data.RoomMatchFinish.data.get_class_chara_experience; } }
    public List<UserAchievement> UserAchievement { get { return Wizard.Data.RoomMatchFinish.data.achieved_achievement_list; } }
    public List<UserMission> UserMission { get { return Wizard.Data.RoomMatchFinish.data.achieved_mission_list; } }
    public List<ReceivedReward> MissionRewards { get { return Wizard.Data.RoomMatchFinish.data._missionRewards; } }
    public List<ReceivedReward> VictoryRewards { get { return null; } }
    public LotteryApplyData LotteryData { get { return LotteryApplyData.EmptyData(); } }

    public MyPageHomeDialogData HomeDialogData { get { return null; } }

    public bool IsDataExist { get { return (Wizard.Data.RoomMatchFinish.data != null) && Wizard.Data.RoomMatchFinish.data.IsProcessed; } }

    public void Report(bool isWin)
    {
        // The room's finish task sent the result when the battle ended.
    }

    public void Destroy()
    {
    }

    public JsonData GetFinishResponseData()
    {
        return Wizard.Data.RoomMatchFinish.data._responseData;
    }
}

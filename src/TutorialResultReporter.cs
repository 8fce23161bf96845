using LitJson;
using System.Collections.Generic;
using Wizard;
using Wizard.Lottery;

/// <summary>
/// The result of the tutorial's battles, which the title's scene switch keeps while the
/// tutorial goes on. The tutorial's results bring no rewards, missions or experience to report:
/// the result is only kept (won or lost) and the reporter is done at once.
/// </summary>
public class TutorialResultReporter : IBattleResultReporter
{
    private readonly List<UserAchievement> m_achievements = new List<UserAchievement>();
    private readonly List<UserMission> m_missions = new List<UserMission>();
    private readonly List<ReceivedReward> m_rewards = new List<ReceivedReward>();

    /// <summary>Whether the tutorial battle was won (set by Report).</summary>
    public bool IsWin { get; private set; }

    public bool IsEnd { get { return true; } }
    public int ClassExp { get { return 0; } }
    public List<UserAchievement> UserAchievement { get { return m_achievements; } }
    public List<UserMission> UserMission { get { return m_missions; } }
    public List<ReceivedReward> MissionRewards { get { return m_rewards; } }
    public List<ReceivedReward> VictoryRewards { get { return m_rewards; } }
    public LotteryApplyData LotteryData { get { return LotteryApplyData.EmptyData(); } }
    public MyPageHomeDialogData HomeDialogData { get { return null; } }

    /// <summary>No finish answer comes for a tutorial battle.</summary>
    public bool IsDataExist { get { return false; } }

    public void Report(bool isWin)
    {
        IsWin = isWin;
    }

    public void Destroy()
    {
    }

    public JsonData GetFinishResponseData()
    {
        return null;
    }
}

using LitJson;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Lottery;

/// <summary>
/// The result of the tutorial's battles: as the tutorial's steps are, it is reported with the
/// tutorial update, whose step becomes the next chapter's (won or lost, the tutorial goes on; a
/// replayed chapter moves nothing). The tutorial's results bring no rewards, missions or
/// experience.
/// </summary>
public class TutorialResultReporter : IBattleResultReporter
{
    /// <summary>The tutorial's chapters are ten steps apart (1, 11, 21, 31; 41: the last one done).</summary>
    private const int STEPS_PER_CHAPTER = 10;

    private readonly List<UserAchievement> m_achievements = new List<UserAchievement>();
    private readonly List<UserMission> m_missions = new List<UserMission>();
    private readonly List<ReceivedReward> m_rewards = new List<ReceivedReward>();
    private readonly GameObject m_reportEndAgentObj;
    private readonly PracticeReportEndAgent m_reportEndAgent;
    private TutorialUpdateTask m_task;

    public TutorialResultReporter()
    {
        m_reportEndAgentObj = new GameObject();
        m_reportEndAgent = m_reportEndAgentObj.AddComponent<PracticeReportEndAgent>();
    }

    /// <summary>Whether the tutorial battle was won (set by Report).</summary>
    public bool IsWin { get; private set; }

    public bool IsEnd { get { return m_reportEndAgent.IsEnd; } }
    public int ClassExp { get { return 0; } }
    public List<UserAchievement> UserAchievement { get { return m_achievements; } }
    public List<UserMission> UserMission { get { return m_missions; } }
    public List<ReceivedReward> MissionRewards { get { return m_rewards; } }
    public List<ReceivedReward> VictoryRewards { get { return m_rewards; } }
    public LotteryApplyData LotteryData { get { return LotteryApplyData.EmptyData(); } }
    public MyPageHomeDialogData HomeDialogData { get { return null; } }

    /// <summary>The tutorial update was answered (a replay reports nothing).</summary>
    public bool IsDataExist { get { return m_task == null ? IsEnd : m_task.IsResultSuccess; } }

    public void Report(bool isWin)
    {
        IsWin = isWin;
        var storyInfo = Wizard.Data.SelectedStoryInfo;
        if (storyInfo.IsTutorialReplay)
        {
            m_reportEndAgent.Finished();
            return;
        }
        m_task = new TutorialUpdateTask();
        m_task.SetParameter(storyInfo.ChapterData.TutorialStep + STEPS_PER_CHAPTER, false);
        m_reportEndAgent.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(m_task,
            (Cute.NetworkTask.ResultCode resultCode) => m_reportEndAgent.Finished(),
            Wizard.BaseTask.OnRequestFailed,
            Wizard.BaseTask.OnFailedErrorCode));
    }

    public void Destroy()
    {
        Object.Destroy(m_reportEndAgentObj);
    }

    public JsonData GetFinishResponseData()
    {
        return m_task != null ? m_task.ResponseData : null;
    }
}

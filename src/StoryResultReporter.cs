using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Lottery;

/// <summary>
/// Sends the end of a story chapter's battle (won or lost) and reads the chapter's rewards back
/// from the story finish data.
/// </summary>
public class StoryResultReporter : IBattleResultReporter
{
    private readonly GameObject m_reportEndAgentObj;
    private readonly PracticeReportEndAgent m_reportEndAgent;
    private int m_classExpBefore;
    private StoryFinishTask m_task;

    public bool IsEnd
    {
        get { return m_reportEndAgent.IsEnd; }
    }

    /// <summary>The class experience the chapter gave: the experience after it less the one before.</summary>
    public int ClassExp
    {
        get { return Math.Max(0, Wizard.Data.StoryFinish.data.class_chara_experience - m_classExpBefore); }
    }

    public List<UserAchievement> UserAchievement { get { return Wizard.Data.StoryFinish.data.AchievedInfo._achievements; } }
    public List<UserMission> UserMission { get { return Wizard.Data.StoryFinish.data.AchievedInfo._missions; } }
    public List<ReceivedReward> MissionRewards { get { return Wizard.Data.StoryFinish.data.Rewards; } }

    /// <summary>None: the chapter's clear rewards are the story rewards the result shows under Story_0029 (StoryResultAnimationAgent's ShowRewardDialog with addStoryReward).</summary>
    public List<ReceivedReward> VictoryRewards { get { return null; } }

    public LotteryApplyData LotteryData
    {
        get { return Wizard.Data.StoryFinish.data.AchievedInfo._lotteryData ?? LotteryApplyData.EmptyData(); }
    }

    public MyPageHomeDialogData HomeDialogData { get { return null; } }

    public bool IsDataExist { get { return Wizard.Data.StoryFinish.data != null; } }

    public StoryResultReporter()
    {
        m_reportEndAgentObj = new GameObject();
        m_reportEndAgent = m_reportEndAgentObj.AddComponent<PracticeReportEndAgent>();
    }

    public void Report(bool isWin)
    {
        m_classExpBefore = GameMgr.GetIns().GetDataMgr().GetPlayerCharaData().GetClassCharaExp();

        var task = new StoryFinishTask(Wizard.Data.SelectedStoryInfo);
        m_task = task;
        // A won battle clears the chapter; the battle never picks the other ending.
        task.SetParameterNoBattle(isWin, false, string.Empty);
        m_reportEndAgent.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task,
            (Cute.NetworkTask.ResultCode resultCode) =>
            {
                m_reportEndAgent.Finished();
            },
            Wizard.BaseTask.OnRequestFailed,
            Wizard.BaseTask.OnFailedErrorCode));
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(m_reportEndAgentObj);
    }

    /// <summary>The story finish answer (null until it arrived).</summary>
    public JsonData GetFinishResponseData()
    {
        return m_task != null ? m_task.ResponseData : null;
    }
}

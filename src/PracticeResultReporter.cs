/*
 * Reports a practice battle's outcome and battle statistics to the server, then exposes the result
 * from Wizard.Data.PracticeFinish.data. A hidden GameObject with a PracticeReportEndAgent hosts
 * the network coroutine and holds the IsEnd flag, which the result callback of Report sets.
 * Destroy removes that object.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Lottery;

public class PracticeResultReporter : IBattleResultReporter
{
    private readonly GameObject m_reportEndAgentObj;
    private readonly PracticeReportEndAgent m_reportEndAgent;

    public bool IsEnd
    {
        get { return m_reportEndAgent.IsEnd; }
    }

    public int ClassExp { get { return GetClassExp(); } }
    public List<UserAchievement> UserAchievement { get { return GetUserAchievementList(); } }
    public List<UserMission> UserMission { get { return GetUserMissionList(); } }
    public List<ReceivedReward> MissionRewards { get { return GetRewardsList(); } }
    public List<ReceivedReward> VictoryRewards { get { return null; } }

    public LotteryApplyData LotteryData
    {
        get { return Wizard.Data.PracticeFinish.data.AchievedInfo._lotteryData; }
    }

    public MyPageHomeDialogData HomeDialogData { get { return null; } }
    public bool IsDataExist { get { return true; } }

    public PracticeResultReporter()
    {
        m_reportEndAgentObj = new GameObject();
        m_reportEndAgent = m_reportEndAgentObj.AddComponent<PracticeReportEndAgent>();
    }

    public void Report(bool isWin)
    {
        // The finish task takes the outcome as an integer: true becomes 1, false becomes 0.
        int is_win = isWin ? 1 : 0;

        StartFinishPractice(is_win, () =>
        {
            m_reportEndAgent.Finished();
        });
    }

    public void StartFinishPractice(int is_win, Action callback)
    {
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        Cute.NetworkManager nm = Cute.Toolbox.NetworkManager;
        Wizard.PracticeFinishTask task = new Wizard.PracticeFinishTask();

        
        // The integer is turned back into a bool for the check log, so 1 logs as a win.
        LocalLog.RecordCheckLog(LocalLog.RecordType.CERBERUS, is_win == 1);
        // Evolution count and turn are read from the live battle player when this runs, so Report
        // must be called while the battle manager still holds the finished battle's state.
        task.SetParameter(dataMgr.GetSelectDeckId(),
            is_win,
            BattleManagerBase.GetIns().BattlePlayer._cumulativeEvolutionCount,
            BattleManagerBase.GetIns().BattlePlayer.Turn,
            dataMgr.GetEnemyClassId(),
            dataMgr.m_EnemyAIDifficulty,
            dataMgr.GetSelectDeckFormat(),
            dataMgr.GetPlayerClassId());


        m_reportEndAgent.StartCoroutine
        (
            nm.Connect(task,
            (Cute.NetworkTask.ResultCode ResultCode) =>
            {
                // This callback is the only place IsEnd becomes true; failures go to the shared
                // BaseTask handlers.
                callback.Call();
            },
            Wizard.BaseTask.OnRequestFailed,
            Wizard.BaseTask.OnFailedErrorCode)
        );
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(m_reportEndAgentObj);
    }

    public JsonData GetFinishResponseData()
    {
		return Wizard.Data.PracticeFinish.data._responseData;
	}

    public List<UserAchievement> GetUserAchievementList()
    {
        return Wizard.Data.PracticeFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Wizard.Data.PracticeFinish.data.achieved_mission_list;
    }

    public List<ReceivedReward> GetRewardsList()
    {
        return Wizard.Data.PracticeFinish.data.Rewards;
    }

    public int GetClassExp()
    {
        return Wizard.Data.PracticeFinish.data.get_class_chara_experience;
    }
}

/// <summary>
/// One-way completion flag hosted on a MonoBehaviour so the reporter has an object to run
/// coroutines on.
/// </summary>
public class PracticeReportEndAgent : MonoBehaviour
{
    public bool IsEnd { get; private set; }
    public void Finished() { IsEnd = true; }
}

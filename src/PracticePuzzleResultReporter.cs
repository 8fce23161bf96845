/*
 * Reports a practice puzzle battle's outcome to the server and exposes the finish data held in
 * Wizard.Data.PracticePuzzleFinishData. The constructor creates a bare GameObject carrying a
 * PracticePuzzleReportEndAgent, which hosts the network coroutine and holds the IsEnd flag. Report
 * builds a PracticePuzzleBattleFinish task, runs it on that agent and sets the flag from the
 * result callback. Destroy removes the GameObject, which in Unity also stops the coroutine if it
 * is still running.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Lottery;

public class PracticePuzzleResultReporter : IBattleResultReporter
{
    private readonly GameObject _reportEndAgentObj;
    private readonly PracticePuzzleReportEndAgent _reportEndAgent;

    public bool IsEnd
    {   
        get { return _reportEndAgent.IsEnd; }
    }

    public int RankExp { get { return GetRankExp(); } }
    public int AfterRankExp { get { return GetAfterRankExp(); } }
    public int ClassExp { get { return GetClassExp(); } }
    public int WinCount { get { return GetWinCount(); } }
    /// <summary>
    /// The rank values and the win count are fixed at zero for this mode.
    /// </summary>
    public int RankExpBonus { get { return GetRankExpBonus(); } }    
    public List<UserAchievement> UserAchievement { get { return GetUserAchievementList(); } }
    public List<UserMission> UserMission { get { return GetUserMissionList(); } }
    public List<ReceivedReward> MissionRewards { get { return GetRewardsList(); } }
    public List<ReceivedReward> VictoryRewards { get { return null; } }

    public LotteryApplyData LotteryData
    {
        get { return Wizard.Data.PracticePuzzleFinishData.AchievedInfo._lotteryData; }
    }

    public MyPageHomeDialogData HomeDialogData { get { return null; } }
    /// <summary>
    /// Always true, so callers rely on IsEnd alone to know the request has completed.
    /// </summary>
    public bool IsDataExist { get { return true; } }

    public PracticePuzzleResultReporter()
    {
        _reportEndAgentObj = new GameObject();
        _reportEndAgent = _reportEndAgentObj.AddComponent<PracticePuzzleReportEndAgent>();
    }

    public void Report(bool isWin)
    {
        StartFinishPractice(isWin, () => 
        {
            _reportEndAgent.Finished();
        });
    }

    public void StartFinishPractice(bool isWin, Action callback)
    {
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        Cute.NetworkManager nm = Cute.Toolbox.NetworkManager;
        PracticePuzzleBattleFinish task = new PracticePuzzleBattleFinish();

        // The check log is written before the request is sent, so it is recorded even if the
        // request later fails.
        LocalLog.RecordCheckLog(LocalLog.RecordType.CERBERUS, isWin);
        // The cast assumes the active battle manager is a PuzzleBattleManager; in any other battle
        // it yields null and this line throws.
        task.SetParameter(dataMgr.PuzzleQuestId, (BattleManagerBase.GetIns() as PuzzleBattleManager).RetryCount, isWin);

        _reportEndAgent.StartCoroutine
        (
            nm.Connect(task,
            (Cute.NetworkTask.ResultCode ResultCode) =>
            {
                // IsEnd turns true only through this callback; the failure paths use the shared
                // BaseTask handlers, which do not touch the agent here.
                callback.Call();
            },
            Wizard.BaseTask.OnRequestFailed,
            Wizard.BaseTask.OnFailedErrorCode)
        );
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(_reportEndAgentObj);
    }

    public JsonData GetFinishResponseData()
    {
		return Wizard.Data.PracticePuzzleFinishData._responseData;
	}

    public List<UserAchievement> GetUserAchievementList()
    {
        return Wizard.Data.PracticePuzzleFinishData.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Wizard.Data.PracticePuzzleFinishData.achieved_mission_list;
    }

    public List<ReceivedReward> GetRewardsList()
    {
        return Wizard.Data.PracticePuzzleFinishData.Rewards;
    }

    public int GetRankExp()
    {
        return 0;
    }

    public int GetAfterRankExp()
    {
        return 0;
    }

    public int GetClassExp()
    {
        return Wizard.Data.PracticePuzzleFinishData.get_class_chara_experience;
    }

    public int GetWinCount()
    {
        return 0;
    }

    public int GetRankExpBonus()
    {
        return 0;
    }
}

/// <summary>
/// Holds the completion flag on a MonoBehaviour so the reporter has something to run coroutines on;
/// the flag is one-way and never resets.
/// </summary>
public class PracticePuzzleReportEndAgent : MonoBehaviour
{
    public bool IsEnd { get; private set; }
    public void Finished() { IsEnd = true; }
}

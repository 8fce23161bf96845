/*
 * Reports a quest battle's outcome to the server, choosing the request type from the battle being
 * played, and then exposes the stored result in Wizard.Data.QuestFinish.data. A hidden GameObject
 * with a QuestReportEndAgent runs the network coroutine and holds the IsEnd flag, which only the
 * request's result callback sets. Destroy removes the GameObject and with it any running request
 * coroutine. All data getters read QuestFinish, whichever of the four tasks was sent.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Lottery;

public class QuestResultReporter : IBattleResultReporter
{
    private readonly GameObject _reportEndAgentObj;
    private readonly QuestReportEndAgent _reportEndAgent;

    public bool IsEnd
    {
        get { return _reportEndAgent.IsEnd; }
    }

    public int ClassExp { get { return GetClassExp(); } }
    public List<UserAchievement> UserAchievement { get { return GetUserAchievementList(); } }
    public List<UserMission> UserMission { get { return GetUserMissionList(); } }
    public List<ReceivedReward> MissionRewards { get { return GetRewardsList(); } }
    public List<ReceivedReward> VictoryRewards { get { return null; } }

    public LotteryApplyData LotteryData
    {
        get { return Wizard.Data.QuestFinish.data.AchievedInfo._lotteryData; }
    }

    public MyPageHomeDialogData HomeDialogData { get { return null; } }
    /// <summary>
    /// Always true; completion is signalled only through IsEnd.
    /// </summary>
    public bool IsDataExist { get { return true; } }


    public QuestResultReporter()
    {
        _reportEndAgentObj = new GameObject();
        _reportEndAgent = _reportEndAgentObj.AddComponent<QuestReportEndAgent>();
    }

    public void Report(bool isWin)
    {
        StartFinishQuest(isWin, () =>
        {
            _reportEndAgent.Finished();
        });
    }

    public void StartFinishQuest(bool isWin, Action callback)
    {
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        BattleManagerBase battleManagerBase = BattleManagerBase.GetIns();

        LocalLog.RecordCheckLog(LocalLog.RecordType.CERBERUS, isWin);
        // Builds a skill option from the content string and evaluates it against the local
        // player's pair and class, yielding the integer later read under mission_info; the puzzle
        // branch does not send it.
        SkillOptionValue value = new SkillOptionValue(
            SkillCreator.ParseContentInfos("mission_info={me.main_place.class.turn}")
        );
        SkillCollectionBase.SetupOptionValue(
            value, battleManagerBase.GetBattlePlayerPair(true), battleManagerBase.GetBattlePlayer(true).Class, null, null, false
        );

        Wizard.BaseTask task = null;
        // The puzzle check comes first, so a puzzle battle takes this branch whatever m_BattleType
        // says; the later branches are chosen by battle type, with the plain quest as fallback.
        if (BattleManagerBase.GetIns().IsPuzzleMgr)
        {
            // Only the stage id and the outcome are sent for puzzles; no deck, turn or mission
            // data.
            int stageId = (BattleManagerBase.GetIns() as PuzzleBattleManager).PuzzleQuestData.Id;

            task = new Wizard.QuestFinishTask(true);
            (task as Wizard.QuestFinishTask).SetParameterForPuzzle(stageId, isWin);
        }
        else if (dataMgr.m_BattleType == DataMgr.BattleType.BossRushQuest)
        {
            // Boss rush is the only branch that also sends the player's current and maximum life,
            // read from the class at the time of the call.
            task = new Wizard.BossRushFinishTask();
            (task as Wizard.BossRushFinishTask).SetParameter(
                    BattleManagerBase.GetIns().BattlePlayer.Class.Life,
                    BattleManagerBase.GetIns().BattlePlayer.Class.MaxLife,
                    dataMgr.BossRushBattleData.QuestStageId,
                    dataMgr.GetSelectDeckId(),
                    isWin,
                    dataMgr.GetSelectDeckFormat(),
                    dataMgr.IsLastSelectDeckAttributeType(DeckAttributeType.BuildDeck),
                    dataMgr.IsLastSelectDeckAttributeType(DeckAttributeType.TrialDeck),
                    battleManagerBase.IsFirst,
                    value.GetInt(SkillFilterCreator.ContentKeyword.mission_info)
                    );
        }
        else if (dataMgr.m_BattleType == DataMgr.BattleType.SecretBossQuest)
        {
            // The secret boss reads its stage id from the same BossRushBattleData as the boss rush
            // branch, but sends no life values.
            task = new Wizard.BossRushHiddenBattleFinishTask();
            (task as Wizard.BossRushHiddenBattleFinishTask).SetParameter(
                                dataMgr.BossRushBattleData.QuestStageId,
                                dataMgr.GetSelectDeckId(),
                                isWin,
                                dataMgr.GetSelectDeckFormat(),
                                dataMgr.IsLastSelectDeckAttributeType(DeckAttributeType.BuildDeck),
                                dataMgr.IsLastSelectDeckAttributeType(DeckAttributeType.TrialDeck),
                                battleManagerBase.IsFirst,
                                value.GetInt(SkillFilterCreator.ContentKeyword.mission_info)
                                );
        }
        else
        {
            // Constructed with false where the puzzle branch passes true, and given the stage id
            // from QuestBattleData rather than BossRushBattleData.
            task = new Wizard.QuestFinishTask(false);
            (task as Wizard.QuestFinishTask).SetParameter(
                    dataMgr.QuestBattleData.QuestStageId,
                    dataMgr.GetSelectDeckId(),
                    isWin,
                    dataMgr.GetSelectDeckFormat(),
                    dataMgr.IsLastSelectDeckAttributeType(DeckAttributeType.BuildDeck),
                    dataMgr.IsLastSelectDeckAttributeType(DeckAttributeType.TrialDeck),
                    battleManagerBase.IsFirst,
                    value.GetInt(SkillFilterCreator.ContentKeyword.mission_info)
                    );
        }

        // Every branch leaves task non-null, so the connect call always has a request; the
        // coroutine runs on the agent, so it ends when Destroy removes the agent's object.
        _reportEndAgent.StartCoroutine
        (
            Cute.Toolbox.NetworkManager.Connect(task,
            (Cute.NetworkTask.ResultCode ResultCode) =>
            {
                // IsEnd becomes true only here; failures go to the shared BaseTask handlers.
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
		return Wizard.Data.QuestFinish.data._responseData;
	}

    public List<UserAchievement> GetUserAchievementList()
    {
        return Wizard.Data.QuestFinish.data.achieved_achievement_list;
    }

    public List<UserMission> GetUserMissionList()
    {
        return Wizard.Data.QuestFinish.data.achieved_mission_list;
    }

    public List<ReceivedReward> GetRewardsList()
    {
        return Wizard.Data.QuestFinish.data.Rewards;
    }

    public int GetClassExp()
    {
        return Wizard.Data.QuestFinish.data.get_class_chara_experience;
    }
}

/// <summary>
/// Completion flag on a MonoBehaviour host; it is set once and never cleared.
/// </summary>
public class QuestReportEndAgent : MonoBehaviour
{
    public bool IsEnd { get; private set; }
    public void Finished() { IsEnd = true; }
}

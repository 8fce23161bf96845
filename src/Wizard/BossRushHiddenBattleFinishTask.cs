/*
 * Reports the end of the hidden boss-rush battle and, on success, fills the shared
 * Data.QuestFinish.data. SetParameter takes class ids from the data manager, the evolution count
 * from the battle player and the recovery data, loading it from recovery_single.json if none is
 * held. Parse clears the special battle settings before anything else and passes failures to the
 * recovery-file cleanup. It reads most result keys only when they are present, defaulting points
 * to 0 and skipping absent mission lists. Unlike the regular boss-rush finish, it reads no life or
 * turn records.
 */
using System;
using System.Collections.Generic;

using LitJson;

using Wizard.Battle;
using Wizard.Battle.Recovery;
// using Wizard.BattleQuestDatas; (no such namespace in the project)

namespace Wizard
{
  public class BossRushHiddenBattleFinishTask : BaseTask
  {
    public class BossRushHiddenBattleFinishTaskParam : BaseParam
    {
      public bool   is_win;
      public int    deck_no;
      public int    deck_format;
      public int    class_id;
      public int    enemy_class_id;
      public int    total_turn;
      public int    turn_state;
      public int    evolve_count;

      public Dictionary<string, int> mission;
      public string recovery_data;
      public string[] prosessing_time_data;

      public bool is_prebuild_deck;
      public bool is_trial_deck;

      public int challenge_count_num;
    }

    public BossRushHiddenBattleFinishTask()
    {
      type = ApiType.Type.BossRushHiddenBattleFinish;
    }
    public void SetParameter(
      int    quest_stage_id
    , int    deck_no
    , bool   is_win
    , Format format
    , bool   isPreBuildDeck
    , bool   isTrialDeck
    , bool isFirst
    , int totalTurn
    )
    {
      BattleManagerBase battleManager = BattleManagerBase.GetIns();
      DataMgr           dataMgr       = GameMgr.GetIns().GetDataMgr();

      BossRushHiddenBattleFinishTaskParam param = new BossRushHiddenBattleFinishTaskParam();
      param.is_win                   = is_win;
      param.deck_no                  = deck_no;
      param.deck_format              = Data.FormatConvertApi(format);
      param.class_id                 = dataMgr.GetPlayerClassId();
      param.enemy_class_id           = dataMgr.GetEnemyClassId();
      param.total_turn               = totalTurn;
      param.turn_state               = isFirst ? 0 : 1;
      // Cumulative evolution count of the battle player at the moment SetParameter runs.
      param.evolve_count             = battleManager.BattlePlayer._cumulativeEvolutionCount;
      param.is_prebuild_deck         = isPreBuildDeck;
      param.is_trial_deck            = isTrialDeck;
      // challenge_count_num repeats deck_no, the same count the clear deck list uses as the deck
      // ID.
      param.challenge_count_num      = deck_no;
      {
        var playerTeam  = battleManager.GetBattlePlayerPair(true);
        var playerClass = battleManager.GetBattlePlayer(true).Class;

        // When no recovery data is held yet, it is read from the stored recovery file before
        // ToJson is called on it.
        if (dataMgr.RecoveryData == null)
        {
          dataMgr.SetRecoveryData(RecoveryOperationInfo.ReadRecoveryFile(OperationRecorderBase.RecordDirectoryPath + "recovery_single.json"));
        }

        param.recovery_data = dataMgr.RecoveryData.ToJson();
        param.mission = dataMgr.MissionNecessaryInformation.GetMissionNecessaryInfo(playerTeam, playerClass);
      }

      Params = param;
    }
    protected override int Parse()
    {
      // Cleared before base.Parse, so failed requests also drop the settings.
      GameMgr.GetIns().GetDataMgr().ClearSpecialBattleSettingInfo();

      int ret = base.Parse();
      if (ret != ReturnCodeDef.Success)
      {
        DeleteRecoveryFileIfBattleAlreadyEnded(ret);
        return ret;
      }

      Data.QuestFinish.data = new QuestFinishDetail();
      Data.QuestFinish.data._responseData = ResponseData;
      JsonData data_obj = ResponseData["data"];

      Data.QuestFinish.data.get_class_chara_experience            = data_obj["get_class_experience"].ToInt();
      Data.QuestFinish.data.class_chara_experience                = data_obj["class_experience"].ToInt();
      Data.QuestFinish.data.class_chara_level                     = data_obj["class_level"].ToInt();
      // Missing current_point or add_point keys read as 0.
      Data.QuestFinish.data.CurrentPoint                          = data_obj.Keys.Contains("current_point")?data_obj["current_point"].ToInt():0;
      Data.QuestFinish.data.AddPoint                              = data_obj.Keys.Contains("add_point")?data_obj["add_point"].ToInt():0;
      Data.QuestFinish.data.CommonMissionClearInfoList            = new List<QuestFinishDetail.MissionClearInfo>();

      // Both clear_mission_list and common_mission must exist, otherwise the list stays empty.
      // Each entry is read for its name and point.
      if ( data_obj.Keys.Contains("clear_mission_list") && data_obj["clear_mission_list"].Keys.Contains("common_mission"))
      {
        JsonData missionClearList = data_obj["clear_mission_list"]["common_mission"];
        for (int i = 0; i < missionClearList.Count; i++)
        {
          Data.QuestFinish.data.CommonMissionClearInfoList.Add(
            new QuestFinishDetail.MissionClearInfo(
              missionClearList[i]["name"].ToString(),
              missionClearList[i]["point"].ToInt()
            )
          );
        }
      }

      Data.QuestFinish.data.CharacterMissionClearInfoList = new List<QuestFinishDetail.MissionClearInfo>();
      // Same rule for character missions: without both keys the list stays empty.
      if ( data_obj.Keys.Contains("clear_mission_list") && data_obj["clear_mission_list"].Keys.Contains("character_mission") )
      {
        JsonData missionClearList = data_obj["clear_mission_list"]["character_mission"];
        for (int i = 0; i < missionClearList.Count; i++)
        {
          Data.QuestFinish.data.CharacterMissionClearInfoList.Add(
            new QuestFinishDetail.MissionClearInfo(
              missionClearList[i]["name"].ToString(),
              missionClearList[i]["point"].ToInt()
            )
          );
        }
      }
      // AddPoint is reduced by both mission totals. For example, add_point 300 with totals of 50
      // and 30 leaves 220.
      Data.QuestFinish.data.AddPoint = Data.QuestFinish.data.AddPoint - Data.QuestFinish.data.GetTotalCommonMissionClearPoint() - Data.QuestFinish.data.GetTotalCharacterMissionClearPoint();

      Data.QuestFinish.data.NecessaryPointList = new List<int>();
      // Without point_reward_list the list holds only the trailing -1. Thresholds 100 and 250 give
      // 100, 150 and -1.
      if ( data_obj.Keys.Contains("point_reward_list"))
      {
        int prePoint = 0;
        for (int i = 0; i < data_obj["point_reward_list"].Count; i++)
        {
          int point = data_obj["point_reward_list"][i]["point"].ToInt();
          Data.QuestFinish.data.NecessaryPointList.Add(point - prePoint);
          prePoint = point;
        }
      }
      Data.QuestFinish.data.NecessaryPointList.Add(-1);

      // Unlike the keys above, achieved_info and reward_list are indexed directly without a
      // presence check.
      JsonData achievedInfo = ResponseData["data"]["achieved_info"];
      Data.QuestFinish.data.AchievedInfo.Read(achievedInfo);

      Data.QuestFinish.data.HomeDialogData = new MyPageHomeDialogData(data_obj, "battle_dialog_list");
      PlayerStaticData.UpdateHaveUserGoodsNumByJsonData( data_obj["reward_list"] );

      if (data_obj.Keys.Contains("hidden_boss_reward_list")) {
        JsonData rewardList = data_obj["hidden_boss_reward_list"];
      }


      return ret;
    }
  }
}

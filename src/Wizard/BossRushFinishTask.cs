/*
 * Builds the request that reports the end of a boss-rush battle and, on success, fills the shared
 * Data.QuestFinish.data with the result screen values. SetParameter reads life, turn, deck and
 * mission info from the battle and data managers, and loads the saved recovery data if none is
 * held yet. Parse clears the special battle settings first and passes failures to the
 * recovery-file cleanup. Otherwise it reads points, lives and turn records and derives the
 * new-record flag. That derivation uses the win flag stored by SetParameter, so SetParameter must
 * run before Parse.
 */
using System;
using System.Collections.Generic;

using LitJson;
using Wizard.Battle;
using Wizard.Battle.Recovery;
// using Wizard.BattleMission; (no such namespace in the project)

namespace Wizard
{
  public class BossRushFinishTask : BaseTask
  {
    public class BossRushFinishTaskParam : BaseParam
    {
      public int    current_life;
      public int    max_life;
      public int    quest_stage_id;
      public int    deck_no;
      public bool   is_win;
      public int    deck_format;
      public bool   is_prebuild_deck;
      public bool   is_trial_deck;
      public int    total_turn;
      public int    turn_state;
      public Dictionary<string, int> mission;
      public string recovery_data;
      public string[] prosessing_time_data;
    }

    /// <summary>
    /// Win flag copied in SetParameter so Parse can use it when deciding the shortest-turn display
    /// and new-record flags.
    /// </summary>
    private bool _isWin;
    public BossRushFinishTask()
    {
      type = ApiType.Type.BossRushFinish;
    }

    public void SetParameter(
      int    currentLife
    , int    maxLife
    , int    quest_stage_id
    , int    deck_no
    , bool   is_win
    , Format format
    , bool   isPreBuildDeck
    , bool   isTrialDeck
    , bool isFirst
    , int totalTurn
    )
    {
			_isWin = is_win;
      BossRushFinishTaskParam param = new BossRushFinishTaskParam();

      // Negative lives are clamped to 0 before sending.
      param.current_life             = Math.Max(0, currentLife);
      param.max_life                 = Math.Max(0, maxLife);
      param.quest_stage_id           = quest_stage_id;
      param.deck_no                  = deck_no;
      param.is_win                   = is_win;
      param.deck_format              = Data.FormatConvertApi(format);
      param.is_prebuild_deck         = isPreBuildDeck;
      param.is_trial_deck            = isTrialDeck;
      // turn_state is 0 when the player went first and 1 otherwise.
      param.turn_state               = isFirst ? 0 : 1;
      param.total_turn               = totalTurn;
      BattleManagerBase battleManager = BattleManagerBase.GetIns();
      DataMgr           dataMgr       = GameMgr.GetIns().GetDataMgr();
      {
        var playerTeam = battleManager.GetBattlePlayerPair(true);
        var playerClass = battleManager.GetBattlePlayer(true).Class;

        // When no recovery data is held yet, it is read from recovery_single.json in the record
        // directory before ToJson is called on it below.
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
      // Runs before base.Parse, so the special battle settings are cleared even when the request
      // fails.
      GameMgr.GetIns().GetDataMgr().ClearSpecialBattleSettingInfo();

      int ret = base.Parse();
      // Any result other than 1 is passed to the recovery-file cleanup and returned unchanged.
      if ( ret != 1 ) {

        DeleteRecoveryFileIfBattleAlreadyEnded(ret);
        return ret;
      }
      // A fresh QuestFinishDetail replaces whatever the previous finish left in the shared slot.
      Data.QuestFinish.data = new QuestFinishDetail();
      Data.QuestFinish.data._responseData = ResponseData;
      JsonData data_obj = ResponseData["data"];

      if ( type == ApiType.Type.QuestPuzzleFinish ) {
        Data.QuestFinish.data.PuzzleQuestInfo = new PuzzleQuestInfo(data_obj);
      }
      Data.QuestFinish.data.get_class_chara_experience = data_obj["get_class_experience"].ToInt();
      Data.QuestFinish.data.class_chara_experience = data_obj["class_experience"].ToInt();
      Data.QuestFinish.data.class_chara_level = data_obj["class_level"].ToInt();
      Data.QuestFinish.data.CurrentPoint = data_obj["current_point"].ToInt();
      Data.QuestFinish.data.AddPoint = data_obj["add_point"].ToInt();
      Data.QuestFinish.data.ClassBonusPoint = data_obj["class_bonus_point"].ToInt();
      Data.QuestFinish.data.FormatBonusPoint = data_obj["format_bonus_point"].ToInt();
      Data.QuestFinish.data.CommonMissionClearInfoList = new List<QuestFinishDetail.MissionClearInfo>();
      Data.QuestFinish.data.CharacterMissionClearInfoList = new List<QuestFinishDetail.MissionClearInfo>();
      Data.QuestFinish.data.WinBonusPoint = data_obj.GetValueOrDefault("win_bonus_point", 0);
      Data.QuestFinish.data.WinCount = data_obj.GetValueOrDefault("win_count", 0);
      Data.QuestFinish.data.WinCountForWinBonusPoint = data_obj.GetValueOrDefault("required_win_count_for_win_bonus_point", 0);
      Data.QuestFinish.data.WinBonusPointStatus = (QuestFinishDetail.WinBonusStatus)(data_obj.GetValueOrDefault("win_bonus_point_status", 0));
      Data.QuestFinish.data.NecessaryPointList = new List<int>();
      // NecessaryPointList holds the gaps between cumulative reward thresholds: points 100, 250
      // and 500 give 100, 150 and 250.
      int prePoint = 0;
      for (int i = 0; i < data_obj["point_reward_list"].Count; i++) {
        int point = data_obj["point_reward_list"][i]["point"].ToInt();
        Data.QuestFinish.data.NecessaryPointList.Add(point - prePoint);
        prePoint = point;
      }
      #region BossRush共通
      Data.QuestFinish.data.CurrentLife = data_obj["current_life"].ToInt();
      Data.QuestFinish.data.MaxLife = data_obj["max_life"].ToInt();

      // A -1 entry always follows the gaps, even when point_reward_list is empty.
      Data.QuestFinish.data.NecessaryPointList.Add(-1);
      Data.QuestFinish.data.IsSpecialResult = data_obj.GetValueOrDefault("is_special_result", false);
      Data.QuestFinish.data.IsSpecialEffect = data_obj.GetValueOrDefault("is_special_effect", false);

      // Both turn counts are capped at 9999, and a missing key reads as 0.
      const int MAX_TURN = 9999;

      Data.QuestFinish.data.BossRushShortestTurn = Math.Min(data_obj.GetValueOrDefault("shortest_clear_turns", 0), MAX_TURN);
      Data.QuestFinish.data.BossRushTotalTurn    = Math.Min(data_obj.GetValueOrDefault("total_turns", 0), MAX_TURN);
			// A win always enables the shortest-turn display, while a loss enables it only when a
			// nonzero shortest record came back.
			if(_isWin){
				Data.QuestFinish.data.IsEnableBossRushShortestTurn = true;
			}
			else{
				Data.QuestFinish.data.IsEnableBossRushShortestTurn = Data.QuestFinish.data.BossRushShortestTurn != 0;
			}
      // Worked cases: a win with stored shortest 12 and total 9 sets the record flag and shortest
      // 9. A win with shortest 0 sets the flag. A win with total 15 against shortest 12 leaves
      // both unchanged.
      if (Data.QuestFinish.data.BossRushShortestTurn == 0 && _isWin)
      {
        Data.QuestFinish.data.IsBossRushNewRecord   = true;
      }
			else 
      if (_isWin && Data.QuestFinish.data.BossRushTotalTurn < Data.QuestFinish.data.BossRushShortestTurn)
      {
        Data.QuestFinish.data.IsBossRushNewRecord = true;
        Data.QuestFinish.data.BossRushShortestTurn = Data.QuestFinish.data.BossRushTotalTurn;
      }

      // Fills an empty shortest record from the total even after a loss. For example, a loss with
      // shortest 0 and total 8 gives shortest 8, while IsEnableBossRushShortestTurn stays false as
      // set above.
      if (Data.QuestFinish.data.BossRushTotalTurn > 0 && Data.QuestFinish.data.BossRushShortestTurn == 0)
      {
        Data.QuestFinish.data.BossRushShortestTurn = Data.QuestFinish.data.BossRushTotalTurn;
      }
			#endregion

      JsonData achievedInfo = ResponseData["data"]["achieved_info"];
      Data.QuestFinish.data.AchievedInfo.Read(achievedInfo);

      // Dialogs come from battle_dialog_list, and reward_list updates the player's held goods
      // counts.
      Data.QuestFinish.data.HomeDialogData = new MyPageHomeDialogData(data_obj, "battle_dialog_list");
      PlayerStaticData.UpdateHaveUserGoodsNumByJsonData( ResponseData["data"]["reward_list"] );

      return ret;
    }
  }
}

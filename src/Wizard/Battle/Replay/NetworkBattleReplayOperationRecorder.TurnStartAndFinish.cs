/*
 * Builds the JSON records for a network battle replay and writes them to disk when the battle
 * ends. Event methods append entries to _currentOperationJsonData. RecordCurrentOperationJsonData
 * can first append snapshots of both players' state, then wraps the pending entries into one array
 * in _operationJsonDataList and resets the per-operation state. RecordTurnStartInfo adds a
 * separate snapshot of both sides to _turnStartJsonDataList. BattleFinishWriteJsonData runs once
 * at the end: for some result codes it deletes the replay directory, otherwise it writes the setup
 * data, operations, turn-start snapshots and battle log as four encrypted files. The nested
 * classes hold data for log entries, in-play effects, buffs and battle-info filters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
// using WizardPrm; (no such namespace; nothing here used it)
using Wizard.Battle.UI;
using LitJson;
using Wizard.Battle.Utility;
// using Utility; (no such namespace; nothing here used it)
using ModestTree;
using UniRx;
// using WizardShared.WizardPlayer; (no such namespace; nothing here used it)
using Gear;
// using Wizard.Player; (no such namespace; nothing here used it)
// using WizardShared.Util; (no such namespace; nothing here used it)
using Cute;

namespace Wizard.Battle.Replay
{
  public partial class NetworkBattleReplayOperationRecorder
  {
    // ターンスタート時などに記録する。
    public void RecordTurnStartInfo(BattlePlayerBase player, BattlePlayerBase enemy)
    {
      LitJson.JsonData writeJsonData = new LitJson.JsonData();

      writeJsonData["49"] = new LitJson.JsonData();
      // The player and enemy objects use different builders, but both then get the same
      // hidden-zone arrays and card total added.
      LitJson.JsonData playerJsonData = CreatePlayerCheckData(player);
      SetUndisplayedCardData(playerJsonData, player);
      playerJsonData["62"] = player.cardTotalNum;
      writeJsonData["49"] = playerJsonData;

      writeJsonData["50"] = new LitJson.JsonData();
      LitJson.JsonData enemyJsonData = CreateEnemyCheckData(enemy);
      SetUndisplayedCardData(enemyJsonData, enemy);
      enemyJsonData["62"] = enemy.cardTotalNum;
      writeJsonData["50"] = enemyJsonData;
      writeJsonData["70"] = CreateAttachedCardData(player, enemy, false);
      // The pair is built in the opposite order for each side, so each side's battle info is built
      // from its own point of view, using that side's filter list.
      writeJsonData["73"] = CreateBattleInfo(new BattlePlayerReadOnlyInfoPair(player, enemy), player.Class, _playerBattleInfoFilterList);
      writeJsonData["74"] = CreateBattleInfo(new BattlePlayerReadOnlyInfoPair(enemy, player), enemy.Class, _enemyBattleInfoFilterList);
      writeJsonData["75"] = CreateClassInfo(player, true, true);
      writeJsonData["76"] = CreateClassInfo(enemy, false, true);
      writeJsonData["77"] = CreateMyRotationBonusInfoList(player, enemy);

      // Avatar-format battles add two extra keys. Readers of this snapshot must accept objects
      // with or without "78" and "79".
      if(Data.CurrentFormat == Format.Avatar)
      {
        LitJson.JsonData playerAvatarBattleInfoJsonData = new LitJson.JsonData();
        playerAvatarBattleInfoJsonData.SetJsonType(JsonType.Object);
        CreateAvatarBattleDescInfo(playerAvatarBattleInfoJsonData, player, true, true);
        writeJsonData["78"] = playerAvatarBattleInfoJsonData;
        LitJson.JsonData enemyAvatarBattleInfoJsonData = new LitJson.JsonData();
        enemyAvatarBattleInfoJsonData.SetJsonType(JsonType.Object);
        CreateAvatarBattleDescInfo(enemyAvatarBattleInfoJsonData, enemy, false, true);
        writeJsonData["79"] = enemyAvatarBattleInfoJsonData;
      }
      writeJsonData["106"] = enemy.Turn;

      // Stores how many battle log entries exist when this snapshot is taken, so the snapshot can
      // later be matched to a position in the battle log. For example, if 12 entries exist, the
      // value is 12, which is the index of the next entry.
      writeJsonData["80"] = _battleLogJsonDataList.Count;

      // Snapshots are only appended. Their order in replay_turn_start.json is the order of these
      // calls.
      _turnStartJsonDataList.Add(writeJsonData);
    }
    /// <summary>
    /// Fills nine zone arrays on the given side's object, one key per zone. Only the reserved-card
    /// zone passes the reserved flag.
    /// </summary>
    private void SetUndisplayedCardData(LitJson.JsonData jsonData, BattlePlayerBase player)
    {
      CreateUndisplayedCardData(jsonData, player.CemeteryList, "53");
      CreateUndisplayedCardData(jsonData, player.NecromanceZoneList, "54");
      CreateUndisplayedCardData(jsonData, player.BanishList, "55");
      CreateUndisplayedCardData(jsonData, player.FusionIngredientList, "56");
      CreateUndisplayedCardData(jsonData, player.GetOnList, "57");
      CreateUndisplayedCardData(jsonData, player.UniteList, "58");
      CreateUndisplayedCardData(jsonData, player.ReservedCardList, "59", true);
      CreateUndisplayedCardData(jsonData, player.BlackHole, "60");
      CreateUndisplayedCardData(jsonData, player.ChoiceBraveCardList, "61");
    }
    private void CreateUndisplayedCardData(LitJson.JsonData jsonData, List<BattleCardBase> targets, string key, bool isReservedCard = false)
    {
      // Every key is set, even for an empty zone, so an empty list gives an empty JSON array
      // rather than a missing key.
      jsonData[key] = new LitJson.JsonData();
      jsonData[key].SetJsonType(JsonType.Array);
      for(int i = 0 ; i < targets.Count ; i++)
      {
        // The reserved flag switches two CreateCardInfo arguments in opposite directions: the
        // fifth is true only for non-reserved cards, the seventh only for reserved ones.
        jsonData[key].Add(CreateCardInfo(targets[i], false, true, false, !isReservedCard, true, isReservedCard));
      }
    }
    /// <summary>
    /// Collects the cards that own buffs on cards currently in hand or in play. Only cards for
    /// which RecordSkillDescriptionValueListText returns true are added to the result. The
    /// turn-start snapshot passes isUpdate as false.
    /// </summary>
    private LitJson.JsonData CreateAttachedCardData(BattlePlayerBase player, BattlePlayerBase enemy, bool isUpdate = true)
    {
      LitJson.JsonData attachedCardJsonArray = new LitJson.JsonData();
      attachedCardJsonArray.SetJsonType(JsonType.Array);
      // IsRecordingBuffDetail is set on both players and on each owner card only while their data
      // is read. It is turned off again before returning, and each card's flag is turned off right
      // after its own entry.
      player.IsRecordingBuffDetail = true;
      enemy.IsRecordingBuffDetail = true;
      // The filter checks the buffed card's zone, not the owner's. Distinct removes repeats, so a
      // card that buffs three cards appears once.
      List<BattleCardBase> buffedCardList = _buffAndCardList.Where(b => ((b.BuffedCard.IsInHand || b.BuffedCard.IsInplay))).SelectMany(b => b.BuffOwnerCardList).Distinct().ToList();
      for (int i = 0 ; i < buffedCardList.Count ; i++)
      {
        LitJson.JsonData cardJsonData = new LitJson.JsonData();
        cardJsonData["1"] = buffedCardList[i].Index;
        cardJsonData["2"] = buffedCardList[i].IsPlayer ? 1 : 0;
        cardJsonData["0"] = buffedCardList[i].BaseParameter.BaseCardId;
        cardJsonData["119"] = buffedCardList[i].MetamorphoseCount;
        buffedCardList[i].IsRecordingBuffDetail = true;
        // The entry is filled before this check, but it is added only when the call returns true.
        // Otherwise it is dropped.
        if (RecordSkillDescriptionValueListText(buffedCardList[i], cardJsonData, isUpdate))
        {
          attachedCardJsonArray.Add(cardJsonData);
        }
        buffedCardList[i].IsRecordingBuffDetail = false;
        
      }
      player.IsRecordingBuffDetail = false;
      enemy.IsRecordingBuffDetail = false;
      return attachedCardJsonArray;
    }
    public void RecordEmotion(ClassCharaPrm.EmotionType emoteType, bool isSelf)
    {
      // Only these eight emotion types are recorded. Any other value returns without touching the
      // pending entries.
      if ((emoteType == ClassCharaPrm.EmotionType.GREET) ||
      (emoteType == ClassCharaPrm.EmotionType.THANK) ||
      (emoteType == ClassCharaPrm.EmotionType.APOLOGY) ||
      (emoteType == ClassCharaPrm.EmotionType.PRAISE) ||
      (emoteType == ClassCharaPrm.EmotionType.SURPRISE) ||
      (emoteType == ClassCharaPrm.EmotionType.CONFUSE) ||
      (emoteType == ClassCharaPrm.EmotionType.WORRY) ||
      (emoteType == ClassCharaPrm.EmotionType.PROVOCATION))
      {
        LitJson.JsonData growingTextJsonData = new LitJson.JsonData();
        growingTextJsonData["0"] = 83;
        growingTextJsonData["105"] = (int)emoteType;
        growingTextJsonData["1"] = isSelf ? 1 : 0;
        _currentOperationJsonData.Add(growingTextJsonData);
        // Flushes at once without state snapshots. Any entries already pending are bundled into
        // the same operation as this emote.
        RecordCurrentOperationJsonData(false);
      }
    }

    /// <summary>
    /// Like the special win and lose recorders, this adds an entry with the card's side and name
    /// and lets SetEffectData add effect fields. It does not flush, so the entry waits for the next
    /// RecordCurrentOperationJsonData call.
    /// </summary>
    public void RecordAttachShortageDeckWin(BattleCardBase card)
    {
      LitJson.JsonData updateEffectJsonData = new LitJson.JsonData();
      updateEffectJsonData["0"] = 84;
      updateEffectJsonData["1"] = card.IsPlayer ? 1 : 0;
      updateEffectJsonData["37"] = card.GetName();
      SetEffectData(updateEffectJsonData);
      _currentOperationJsonData.Add(updateEffectJsonData);
    }
    // バトル終了時や勝敗時にEffectを更新させる用のイベント
    public void RecordShortageDeck(BattlePlayerBase player)
    {
      LitJson.JsonData updateEffectJsonData = new LitJson.JsonData();
      // One method records both outcomes. The code is 85 when the player's IsShortageDeckWin is
      // set and 86 otherwise. No SetEffectData call is made here.
      updateEffectJsonData["0"] = player.IsShortageDeckWin ? 85 : 86;
      updateEffectJsonData["1"] = player.IsPlayer ? 1 : 0;
      _currentOperationJsonData.Add(updateEffectJsonData);
    }
    public void RecordSpecialWin(BattleCardBase card)
    {
      LitJson.JsonData updateEffectJsonData = new LitJson.JsonData();
      updateEffectJsonData["0"] = 87;
      updateEffectJsonData["1"] = card.IsPlayer ? 1 : 0;
      updateEffectJsonData["37"] = card.GetName();
      SetEffectData(updateEffectJsonData);
      _currentOperationJsonData.Add(updateEffectJsonData);
    }
    public void RecordSpecialLose(BattleCardBase card)
    {
      LitJson.JsonData updateEffectJsonData = new LitJson.JsonData();
      updateEffectJsonData["0"] = 88;
      updateEffectJsonData["1"] = card.IsPlayer ? 1 : 0;
      updateEffectJsonData["37"] = card.GetName();
      SetEffectData(updateEffectJsonData);
      _currentOperationJsonData.Add(updateEffectJsonData);
    }
    /// <summary>
    /// Adds the final operation before the files are saved. It records a last status-panel,
    /// battle-info and class-UI refresh, then the result entry, and flushes it as its own
    /// operation.
    /// </summary>
    private void RecordBattleFinish(bool isWin)
    {
      NetworkBattleManagerBase networkBattleManager = BattleManagerBase.GetIns() as NetworkBattleManagerBase;
      // 最後だけ同じデータでもEffectいじり終わったあとですよって意味で記録したい
      if (RecordStatusPanel(networkBattleManager.BattlePlayer, networkBattleManager.BattleEnemy))
      {
        RecordBattleInfo(networkBattleManager.BattlePlayer, networkBattleManager.BattleEnemy);
        RecordClassInformationUi(networkBattleManager.BattlePlayer, networkBattleManager.BattleEnemy, _isAfterTurnEndFinish,
          false);
      }
      LitJson.JsonData operationNumberJsonData = new LitJson.JsonData();
      operationNumberJsonData["0"] = 89;
      operationNumberJsonData["81"] = isWin ? 1 : 0;
      // Each side's death flag is stored separately from isWin, so a replay can show that both
      // sides died.
      operationNumberJsonData["82"] = networkBattleManager.BattlePlayer.Class.IsDead ? 1 : 0;
      operationNumberJsonData["83"] = networkBattleManager.BattleEnemy.Class.IsDead ? 1 : 0;
      operationNumberJsonData["84"] = (int)networkBattleManager.GetFinishTypeByStatus();
      operationNumberJsonData["85"] = (int)networkBattleManager.JudgeResultReceiveCode;

      _currentOperationJsonData.Add(operationNumberJsonData);
      // Effects are not re-recorded here, because the refresh above already covered them.
      RecordCurrentOperationJsonData(false);
    }
    /// <summary>
    /// Closes the current operation. When recordEffect is true, the state recorders first append
    /// their entries, in this order, so the snapshots belong to the same operation. isTurnEnd is
    /// passed only to the class-information recorder.
    /// </summary>
    public void RecordCurrentOperationJsonData(bool recordEffect = true, bool isTurnEnd = false)
    {
      if (recordEffect)
      {
        BattleManagerBase battleManagerBase = BattleManagerBase.GetIns();
        RecordMyRotationBonusInfo(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy);

        if(Data.CurrentFormat == Format.Avatar)
        {
          RecordAvatarBattleDescInfo(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy);
        }
        RecordPlayability(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy);
        RecordChoiceBraveButton(battleManagerBase.BattlePlayer);

        // インプレイスキルエフェクト記録
        RecordInplaySkillEffect(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy);

        // 記録中の操作に対する、切りの良いイベント発生時のデッキ情報の記録
        RecordDeckInfo(battleManagerBase.BattlePlayer);

        // バフ状態の記録
        RecordAttachedCardInfo(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy);

        // 合体情報の記録
        if(_latestCompFusionData!=null || _isReturnEnemyCard)
        {
          RecordFusionCardInfo();
        }

        RecordStatusPanel(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy);

        // バトルパネル情報の記録
        RecordBattleInfo(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy);
        // ClassInformationを強制更新する
        RecordClassInformationUi(battleManagerBase.BattlePlayer, battleManagerBase.BattleEnemy, isTurnEnd,
          false);
      }

      // ここまででthis._currentOperationJsonDataがその操作に対する記録なので、
      LitJson.JsonData currentInfo = new LitJson.JsonData();
      currentInfo.SetJsonType(JsonType.Array);
      // Copies the pending entries into a new array before the list is cleared. The array keeps
      // references to the entry objects, so clearing the list does not empty the recorded
      // operation.
      for (int i = 0; i < this._currentOperationJsonData.Count; i++)
      {
        currentInfo.Add(this._currentOperationJsonData[i]);
      }
      // Each element of _operationJsonDataList is one operation's array of entries, and
      // replay_network.json stores them in this order.
      _operationJsonDataList.Add(currentInfo);

      // 記録し終わったのでリセット
      _currentOperationJsonData.Clear();
      // These flags and cached data belong to a single operation. They are cleared only after the
      // recorders above have read them, so the next operation starts clean.
      _playerChangeResonance = false;
      _enemyChangeResonance = false;
      _isImmediate = false;
      _isCompSelect = false;
      _isReturnEnemyCard = false;
      _isTurnStart = false;
      _isUpdatePlayerMyRotationBonus = false;
      _isUpdateEnemyMyRotationBonus = false;
      _latestCompSelectData = null;
      _latestCompFusionData = null;

      _latestEvolveData = null;
      _latestSkillEvolveData = null;

      // 発動中スキルのリスト
      _processingSkillStartData.Clear();
      _skillStartDataDuaringLeaveCard.Clear();
      _latestAddToHandCardInfoList.Clear();
      _addToHandCardIndex.Clear();
      _latestSummonedCardList.Clear();
    }

    /// <summary>
    /// Searches only the pending entries of the current operation. It returns the most recent one
    /// that has a "0" code not in the excluded set, and null when none matches. For example, if the
    /// pending codes are 83 and then 57, the 83 entry is returned. Entries without a "0" key are
    /// skipped.
    /// </summary>
    public LitJson.JsonData GetLatestJsonData()
    {
      var operationNumber = "0";
      return _currentOperationJsonData.LastOrDefault(
        j => 
              j.Keys.Contains(operationNumber) && 
              j[operationNumber].ToInt() != 57 &&
              j[operationNumber].ToInt() != 67 &&
              j[operationNumber].ToInt() != 78 &&
              j[operationNumber].ToInt() != 79 &&
              j[operationNumber].ToInt() != 80 &&
              j[operationNumber].ToInt() != 64 &&
              !(j[operationNumber].ToInt() == 62));
    }

    // バトル終了後に記録したものを書き込むための func
    // バトル終了時に呼ぶ
    public void BattleFinishWriteJsonData(bool isWin)
    {
      // The result-code check runs only when the manager is a NetworkBattleManagerBase. For any
      // other manager type the save always goes ahead.
      NetworkBattleManagerBase networkBattleManagerBase = BattleManagerBase.GetIns() as NetworkBattleManagerBase;
      if(networkBattleManagerBase != null)
      {
        NetworkBattleReceiver.RESULT_CODE resultCode = networkBattleManagerBase.JudgeResultReceiveCode;
        // Result codes 0 through 2, MaxTurnLose and Error end the save here: the directory is
        // deleted and nothing is written or renamed.
        if(((int)resultCode >= 0 && (int)resultCode <= 2) ||
          resultCode==NetworkBattleReceiver.RESULT_CODE.MaxTurnLose ||
          resultCode==NetworkBattleReceiver.RESULT_CODE.Error)
        {
          new DirectoryInfo(_filePath).Delete();
          return;
        }
      }
      // Renaming comes before any WriteJson call, because each file path is built from _filePath.
      RenameDirectoryToBattleId();
      // 終わったのを記録しておく
      RecordBattleFinish(isWin);
      // 保存の直前に必要な情報を記録しておく
      RecordBattleInfo();

      // The setup object gets its last fields here and is written first. Its turn start index list
      // and pre-load list are copied into fresh JSON arrays.
      _setupJsonData["is_win"] = isWin ? 1 : 0;
      // ターンスタート時点情報のIndex記録用
      LitJson.JsonData turnStartIndexJsonArray = new LitJson.JsonData();
      turnStartIndexJsonArray.SetJsonType(JsonType.Array);
      for (int i = 0; i < _turnStartIndexList.Count; i++)
      {
        turnStartIndexJsonArray.Add(_turnStartIndexList[i]);
      }
      _setupJsonData["turn_start_index_list"] = turnStartIndexJsonArray;

      // pre-load用データ
      LitJson.JsonData preLoadResourceArray = new LitJson.JsonData();
      preLoadResourceArray.SetJsonType(JsonType.Array);
      for (int i = 0; i < _preLoadResourceList.Count; i++)
      {
        preLoadResourceArray.Add(_preLoadResourceList[i]);
      }
      _setupJsonData["pre_load_resource_list"] = preLoadResourceArray;
      // Setup情報の保存
      WriteJson(_setupJsonData, "replay_info.json");

      // 操作情報の保存
      LitJson.JsonData jsonData = new LitJson.JsonData();
      jsonData.SetJsonType(JsonType.Array);
      // Wraps the saved operations in one outer array, so the file holds an array of operations,
      // each itself an array of entries.
      for (int i = 0; i < this._operationJsonDataList.Count; i++)
      {
        jsonData.Add(this._operationJsonDataList[i]);
      }
      WriteJson(jsonData, "replay_network.json");

      // ターンスタート時情報の保存
      LitJson.JsonData turnStartJsonArray = new LitJson.JsonData();
      turnStartJsonArray.SetJsonType(JsonType.Array);
      for (int i = 0; i < this._turnStartJsonDataList.Count; i++)
      {
        turnStartJsonArray.Add(this._turnStartJsonDataList[i]);
      }
      WriteJson(turnStartJsonArray, "replay_turn_start.json");

      // バトルログ用の保存
      LitJson.JsonData battleLogJsonArray = new LitJson.JsonData();
      battleLogJsonArray.SetJsonType(JsonType.Array);
      for (int i = 0; i < this._battleLogJsonDataList.Count; i++)
      {
        battleLogJsonArray.Add(this._battleLogJsonDataList[i]);
      }
      WriteJson(battleLogJsonArray, "replay_battle_log.json");
    }
    /// <summary>
    /// The name is joined directly to _filePath, so _filePath is expected to end with a directory
    /// separator. Each file holds the encrypted JSON text, not plain JSON.
    /// </summary>
    private void WriteJson(LitJson.JsonData jsonData, string filePath)
    {
      try
      {
        using (StreamWriter sw = new StreamWriter(_filePath + filePath))
        {
          sw.Write(CryptAES.encryptForNode(jsonData.ToJson()));
        }
      }
      catch
      {
        LocalLog.AccumulateTraceLog("File Unauthorized to Access:" + _filePath + filePath);
      }
    }
    /// <summary>
    /// Holds the arguments for one battle log record. Optional counts default to -1, and
    /// RandomArray defaults to null.
    /// </summary>
    public class RecordBattleLogParameter
    {
      public BattleCardBase Card;
      public bool IsSelf;
      public bool IsPlayerSideTurn;
      public int Turn;
      public LogType Type;
      public string RightValueText;
      public int CardWithCount;
      public NewReplayBattleMgr.BattleLogItemType LogItemType;
      public BattleLogItem.CardTextureOption TextureOption;
      public bool IsMinus;
      public bool IsNecromance;
      public int[] RandomArray;
      public bool IsDrain;
      public bool IsDrainBattle;
      public bool IsDeadByDamage;
      public int MulliganChangedCount;
      public RecordBattleLogParameter(BattleCardBase card, bool isSelf, bool isPlayerSideTurn, int turn, LogType type, string rightValueText,
        NewReplayBattleMgr.BattleLogItemType logItemType, BattleLogItem.CardTextureOption textureOption, bool isMinus = false, bool isNecromance = false,
        int cardWithCount = -1, int[] randomArray = null, bool isDrain = false, bool isDrainBattle = false, bool isDeadByDamage = false, int mulliganCount = -1)
      {
        Card = card;
        IsSelf = isSelf;
        IsPlayerSideTurn = isPlayerSideTurn;
        Turn = turn;
        Type = type;
        RightValueText = rightValueText;
        CardWithCount = cardWithCount;
        LogItemType = logItemType;
        TextureOption = textureOption;
        IsMinus = isMinus;
        IsNecromance = isNecromance;
        RandomArray = randomArray;
        IsDrain = isDrain;
        IsDrainBattle = isDrainBattle;
        IsDeadByDamage = isDeadByDamage;
        // The constructor parameter mulliganCount is stored as MulliganChangedCount.
        MulliganChangedCount = mulliganCount;
      }
    }

    // 配置効果解除判定用。
    private class InplayCardEffectData
    {
      /// <summary>
      /// Fills every property from the card when it is created. Calling UpdateData later refreshes
      /// the same object in place.
      /// </summary>
      public InplayCardEffectData(BattleCardBase card)
      {
        UpdateData(card);
      }
      public void UpdateData(BattleCardBase card)
      {
        Index = card.Index;
        IsSelf = card.IsPlayer;
        // A new empty list is made on every update, so effect IDs gathered before the update are
        // discarded.
        InplaySkillEffectList = new List<int>();
        InductionNumber = card.GetInductionLabelNumber();
        Attackable = card.Attackable;
        IsCanAttackClass = card.IsCantAttackClass;
      }
      public int Index { get; private set; }
      public bool IsSelf { get; private set; }
      public List<int> InplaySkillEffectList { get;  private set;}= new List<int>();
      public int InductionNumber {get; private set;}
      public bool Attackable {get; private set;}
      public bool IsCanAttackClass {get; private set;}
    }

    // バフ効果記録用。
    private class BuffAndCard
    {
      /// <summary>
      /// Keeps the passed owner list itself, not a copy, so AddBuffOwner also grows the caller's
      /// list.
      /// </summary>
      public BuffAndCard(BattleCardBase buffedCard, List<BattleCardBase> buffOwnerCardList)
      {
        BuffedCard = buffedCard;
        BuffOwnerCardList = buffOwnerCardList;
      }

      /// <summary>
      /// Merges owners without duplicates. For example, adding cards B and C to an existing list
      /// holding A and B gives A, B, C.
      /// </summary>
      public void AddBuffOwner(List<BattleCardBase> buffOwnerCardList)
      {
        for (int i = 0; i < buffOwnerCardList.Count; i++)
        {
          if(!BuffOwnerCardList.Contains(buffOwnerCardList[i]))
          {
            BuffOwnerCardList.Add(buffOwnerCardList[i]);
          }
        }
      }

      public BattleCardBase BuffedCard;
      public List<BattleCardBase> BuffOwnerCardList;
    }
    // リプレイバトル表示処理改修に伴い、バトル情報の表示処理のフィルター
    private class BattleInfoFilter
    {
      /// <summary>
      /// Plain data holder. Its fields are set by the code that creates it, and nothing here
      /// validates them.
      /// </summary>
      public string Priority;
      public ConditionSkillFilterCollection ConditionFilter;
      public ApplySkillTargetFilterCollection TargetFilter;
      public SkillConditionCheckerOption CheckerOption;
      public SkillOptionValue EmptyOption;
      public SkillOptionValue OptionValue;
    }
  }
}

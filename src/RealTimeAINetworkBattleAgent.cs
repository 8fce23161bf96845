/*
 * Runs an AI network battle on top of RealTimeNetworkAgent: it registers itself with ToolboxGame,
 * persists across scenes, and accepts every message without playback checks. Matching URIs go
 * straight into PlayReceiveData, which parses the message and logs its URI. Below Room status the
 * message goes to the matching callback; afterwards it goes to the battle manager's receiver.
 * StopNetworkBattle marks the agent Disconnected first, then stops coroutines, the gate and the
 * managers.
 */
using Cute;
// using Cute.Net;  (no such namespace; nothing here used it)
using static Cute.NetworkTask;

using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Recovery;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
// using Wizard.Server;  (no such namespace; nothing here used it)
// using static Wizard.Define;  (no such type; nothing here used it)
// using static Wizard.ServerMaintenance;  (no such type; nothing here used it)
using CardInfo = GameMgr.UseCardDetailInfo;
using CardInfoList = System.Collections.Generic.List<GameMgr.UseCardDetailInfo>;
using Data = Wizard.Data;

public class RealTimeAINetworkBattleAgent : RealTimeNetworkAgent
{
  protected override void Awake()
  {
    base.Awake();

    // Registers this instance as the game's real-time battle agent; DontDestroyOnLoad keeps it
    // alive when the battle scene is replaced.
    ToolboxGame.SetRealTimeNetworkBattle(this);

    DontDestroyOnLoad(gameObject);
  }
  protected override void InitializePlayerNetworkStatus()
  {
    base.InitializePlayerNetworkStatus();
    OpponentNetworkStatus = new NetworkStatus();
  }
  protected override void InitializeGungnir()
  {
    base.InitializeGungnir();
  }
  public override bool IsPlayReceiveDataOk(string uri = null, bool isWatchCheck = false)
  {
    // Every message is treated as playable, with no status, effect or echo checks.
    return true;
  }
  /// <summary>
  /// Empty override: nothing is played from the message stock by this class.
  /// </summary>
  protected override void PlayReceiveData()
  {
  }
  protected override void ProcessingRecivedData(Dictionary<string, object> receivedMessage)
  {
    // Matching URIs bypass the base handling and are parsed at once; every other URI follows the
    // base path.
    if (IsMatchingURI(receivedMessage[RECEIVE_URI].ToString()))
    {
      PlayReceiveData(receivedMessage);
    }
    else
    {
      base.ProcessingRecivedData(receivedMessage);
    }
  }
  protected override void OnDestroy()
  {
    OnMatchingReceiveUri = null;
    OnEmit = null;
    base.OnDestroy();
  }
  public int GetSelfClassId()
  {
    return GameMgr.GetIns().GetDataMgr().GetPlayerClassId();
  }
  protected override void ShowMaintenanceError()
  {
    // Maintenance errors are shown only once a room exists; while still matching (status below
    // Room) they are suppressed.
    if (CurrentMatchingStatus >= MatchingStatus.Room)
    {
      base.ShowMaintenanceError();
    }
  }

  /// <summary>
  /// 回復終了メソッド
  /// </summary>
  public override void EndRecovery()
  {
    // The flag is set after base recovery ends and is not cleared by this method, so a failed
    // recovery keeps the finish task from being sent.
    base.EndRecovery();

    //  回復失敗ならばやらない
    if (RecoveryManagerBase.failedRecoveryFlag)
      _failedRecoveryToNotSendFinishTask = true;
  }
  /// <summary>
  /// 回復で使われる情報取得メソッド
  /// </summary>
  public override void GetRecoveryInfo(out string battleId, out int maxSequenceNumber, out int currentSequenceNumber, out int turnState_)
  {
    // The base fills all four outputs; only the turn state is then replaced with the one in the
    // network user info.
    base.GetRecoveryInfo(out battleId, out maxSequenceNumber, out currentSequenceNumber, out turnState_);
    //  ターン状態を取得
    turnState_ = GameMgr.GetIns().GetNetworkUserInfoData().TurnState;
  }
  /// <summary>
  /// 回復用のデータ録画開始メソッド
  /// </summary>
  public override void StartRecoveryRecording()
  {

  }
  /// <summary>
  /// バトル終了遷移
  /// </summary>
  protected override void FinishResultSuccses(ResultCode result)
  {
    // The guard makes the result transition run once, even if the result arrives again.
    if (_isFinishResultSuccses)
    {
      return;
    }
    _isFinishResultSuccses = true;
    AINetworkBattleManager aiNetworkBattleManager = BattleManagerBase.GetIns() as AINetworkBattleManager;


    // ハデスチェック
    bool myWin = (aiNetworkBattleManager.BattleResultType == BattleManagerBase.BATTLE_RESULT_TYPE.WIN);
    // Compared strictly with WIN, so any other result type logs false.
    LocalLog.RecordCheckLog(LocalLog.RecordType.HADES, myWin);


    UIManager.GetInstance().dialogAllClear();
    aiNetworkBattleManager.FinishBattleEffect(false);
    DestroyObj(DESTROY_OBJECT_LOG.BattleResult);
  }
  public override void StopNetworkBattle(bool isNotCloseWindow = false)
  {
    //// @ 接続状態情報削除
    SetCurrentMatchingStatus(MatchingStatus.Disconnected);

    // @ さよなら処理開始を記録
    LocalLog.AccumulateLastTraceLog("StopNetworkBattle");


    //  全てのコルーチンを止める
    StopAllCoroutines();
    // Status is already Disconnected and coroutines are stopped before the base shutdown runs, so
    // a message parsed meanwhile returns early in PlayReceiveData.
    base.StopNetworkBattle(isNotCloseWindow);

    //  外部遮断用ゲートを閉じる(受信遮断)
    _gungnir.Stop();

    //// @ Manager.Destroys
    ManagerClose();

    if (!isNotCloseWindow)
    {
      UIManager.GetInstance().dialogAllClear();
    }

    // 観戦側の場合に回復待機画面が抜けない場合があるため強制退出
    if (BattleManagerBase.GetIns() != null)
    {
      BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView.OffNotHideAndNotCreate();
      ((IBattlePlayerView)BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView).HideAlertDialogue();
    }
  }
  public override bool PlayReceiveData(Dictionary<string, object> synchronizeData)
  {
    base.PlayReceiveData(synchronizeData);

    // Stays None if parsing fails before it is set, and None is not logged.
    NetworkBattleDefine.NetworkBattleURI receivedUri = NetworkBattleDefine.NetworkBattleURI.None;

    bool isError = false;

    // ■動作
    // 1.受信データの解析
    try
    {
      SetNetworkInfo(synchronizeData, ref receivedUri);
    }
    catch (Exception e)
    {
      LocalLog.AccumulateTraceLog("AbnormalData :" + e);
      // A malformed message is logged and reported as handled (true) rather than as a failure.
      isError = true;
    }

    // @ 受信直接情報記録(スプーラー向け)
    switch (receivedUri)
    {
      // @ 記録スキップ
      case NetworkBattleDefine.NetworkBattleURI.None:   // 未記録
        break;
      // @ 記録保存
      default:
        LocalLog.AccumulateLastTraceLog("PlayReceiveData:" + receivedUri);
        // @ 記録はエラーとは無関係
        break;
    }

    // 評価
    if (isError) { return true; }

    //  キック受信
    if (CurrentMatchingStatus == MatchingStatus.Disconnected)
      return true;

    // 2.受信データをキャッシュ
    bool successFlag = true;

    //  マッチング
    if (CurrentMatchingStatus < MatchingStatus.Room)
    {
      // @ リアルタイムマッチング通信判定タスクに送信する
      OnMatchingReceiveUri.Call(receivedUri, synchronizeData);
    }
    else if (Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), receivedUri))
    {
      // Without a battle manager the message is ignored and the result stays true.
      if (_networkBattleManager != null)
      {
        //  AIの場合のシーケンス番号管理

        successFlag = _networkBattleManager.GetNetworkBattleReceiver().ReceivedMessage(receivedUri, IsDataHaveSequenceNumber(synchronizeData), synchronizeData);
      }
    }

    return successFlag;
  }




}

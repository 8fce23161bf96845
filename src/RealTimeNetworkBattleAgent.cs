/*
 * Manages a real-time battle against a remote opponent on top of RealTimeNetworkAgent. It wires
 * the gate's alive, disconnect, offline and timeout events into OpponentNetworkStatus. During
 * RoomReady and Room, base playback runs. Later, only defined battle URIs with a live battle
 * manager play, and any other front message is discarded. PlayReceiveData parses each message and
 * feeds matching URIs to the matching callback, updating the sequence number on Matched. Battle
 * URIs go to the manager's receiver. StopNetworkBattle marks the agent Disconnected, stops
 * coroutines and the gate, and tears down the manager's effects and receiving.
 */
using Cute;
// using Cute.Lib;  (no such namespace; nothing here used it)
// using Cute.Lib.Extend;  (no such namespace; nothing here used it)
// using Cute.Net;  (no such namespace; nothing here used it)
using static Cute.NetworkTask;

using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Recovery;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
// using Wizard.Master; (no such namespace; nothing here used it)
// using Wizard.Profiler;  (no such namespace; nothing here used it)
// using Wizard.Scene;  (no such namespace; nothing here used it)
// using Wizard.Server;  (no such namespace; nothing here used it)
// using static Wizard.Define;  (no such type; nothing here used it)
// using static Wizard.ServerMaintenance;  (no such type; nothing here used it)
using CardInfo = GameMgr.UseCardDetailInfo;
using CardInfoList = System.Collections.Generic.List<GameMgr.UseCardDetailInfo>;
using Data = Wizard.Data;

public class RealTimeNetworkBattleAgent : RealTimeNetworkAgent
{
  protected override void Awake()
  {
    base.Awake();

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
    // Subscribes the handlers of the OpponentNetworkStatus instance present now; if that field is
    // replaced later, the gate keeps calling the old instance.
    _gungnir.OnOpponentAlive += OpponentNetworkStatus.ToKeepAlive;
    _gungnir.OnOpponentDisconnect += OpponentNetworkStatus.ToDisconnect;
    _gungnir.OnOpponentOffLine += OpponentNetworkStatus.ToOffLine;
    _gungnir.OnOpponentTimeOut += OpponentNetworkStatus.ToTimeOut;
  }
  public override bool IsPlayReceiveDataOk(string uri = null, bool isWatchCheck = false)
  {
    // A watch check skips the matching-status gates and goes straight to the battle manager
    // checks.
    if (!isWatchCheck)
    {
      //  督促を受けられない状態での回復指示受信を防止
      if (CurrentMatchingStatus == MatchingStatus.Disconnected)
        return false;

      if (CurrentMatchingStatus < MatchingStatus.RoomReady)
        return false;
    }

    if (_networkBattleManager != null)
    {
      //  演出再生中ならキック
      if (!_networkBattleManager.VfxMgr.IsEnd) return false;

      // 相手出力待ちによって止まっているならキック
      if (!GameMgr.GetIns().IsWatchBattle &&
        _networkBattleManager.IsEchoWait()) return false;
    }

    // 大元のチェッカーに渡す
    return base.IsPlayReceiveDataOk(uri);
  }
  protected override void PlayReceiveData()
  {
    // While the room is being prepared or formed, the base stock playback applies unchanged.
    if (CurrentMatchingStatus == MatchingStatus.RoomReady ||
      CurrentMatchingStatus == MatchingStatus.Room)
    {
      base.PlayReceiveData();
      return;
    }

    var data = stockReceiveMessageMgr.GetFrontData();
    if (data != null)
    {
      string receivedURI = "";
      receivedURI = data[RECEIVE_URI].ToString();
      // IsDefined with a string checks it against the enum member names, so the URI string must
      // spell a member name exactly.
      if (Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), receivedURI))
      {
        if (_networkBattleManager != null)
        {
          // シーケンス番号を送信し終え、次に送られてくる情報も
          //  Judge/TurnStartパケットから一致したものであるので
          //  シーケンス番号の送信もやっても大丈夫な状態になっているはず
          if (receivedURI == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.Judge]
            || receivedURI == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.TurnStart])
          {
            // Receiving Judge or TurnStart turns the gate's action-sequence sending off (false)
            // before the base plays the message.
            SetGungnirSendActionSequence(false);
          }
          base.PlayReceiveData();
          return;
        }        
      }
      // Reached for an undefined URI or when no battle manager exists; the front message is
      // removed from the stock without being played.
      stockReceiveMessageMgr.RemoveSelectData(data);
    }
  }
  protected override void ProcessingRecivedData(Dictionary<string, object> receivedMessage)
  {
    if (IsMatchingURI(receivedMessage[RECEIVE_URI].ToString()))
    {
      PlayReceiveData(receivedMessage);
    }
    else
    {
      base.ProcessingRecivedData(receivedMessage);
    }
  }

  public override bool PlayReceiveData(Dictionary<string, object> synchronizeData)
  {
    base.PlayReceiveData(synchronizeData);

    NetworkBattleDefine.NetworkBattleURI receivedUri = NetworkBattleDefine.NetworkBattleURI.None;

    bool isError = false;

    // ■動作
    // 1.受信データの解析
    try {
      // Fills receivedUri from the message; any exception is logged and the message is reported as
      // handled (true).
      SetNetworkInfo(synchronizeData, ref receivedUri);
    }
    catch (Exception e)
    {
      LocalLog.AccumulateTraceLog("AbnormalData :" + e);
      isError = true;
    }

    // @ 受信直接情報記録(スプーラー向け)
    switch (receivedUri)
    {
      // @ 記録スキップ
      case NetworkBattleDefine.NetworkBattleURI.None:   // 未記録
      case NetworkBattleDefine.NetworkBattleURI.Watch:  // 情報量が膨大であるため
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

      // A Matched message also updates the received sequence number, after the matching callback
      // has seen it.
      if (receivedUri == NetworkBattleDefine.NetworkBattleURI.Matched)
        UpdateReciveSeqNumber(synchronizeData, true);
    }
    else if (Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), receivedUri))
    {
      if (_networkBattleManager != null)
      {
        // Defined battle URIs go to the manager's receiver with a flag telling whether the message
        // carries a sequence number. The receiver's result becomes the return value; without a
        // manager the result stays true.
        successFlag = _networkBattleManager.GetNetworkBattleReceiver().ReceivedMessage(receivedUri, IsDataHaveSequenceNumber(synchronizeData), synchronizeData);
      }
    }

    return successFlag;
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

  //goタイトルダイアログ
  public void CreateGoTitleDialog()
  {
    // Builds a close dialog with a back-to-title button at panel depth 5000, with its fade button
    // disabled.
    DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
    dialog.SetSize(DialogBase.Size.M);
    dialog.SetTitleLabel(Wizard.Data.SystemText.Get("System_0003"));
    dialog.SetText(Wizard.Data.SystemText.Get("System_0005"));
    dialog.AddButton(DialogBase.ButtonType.BackToTitle, true);
    dialog.SetPanelDepth(5000);
    dialog.SetFadeButtonEnabled(false);
  }

  protected override void ShowMaintenanceError()
  {
    // Maintenance errors are suppressed while still matching, below Room.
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
    // Sets the skip-finish flag when recovery failed; this method never clears it.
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
    // Keeps the base's battle id and sequence numbers but replaces the turn state with the network
    // user info's value.
    base.GetRecoveryInfo(out battleId, out maxSequenceNumber, out currentSequenceNumber, out turnState_);
    //  ターン状態を取得
    turnState_ = GameMgr.GetIns().GetNetworkUserInfoData().TurnState;
  }

  public override void StopNetworkBattle(bool isNotCloseWindow = false)
  {
    //// @ 接続状態情報削除
    SetCurrentMatchingStatus(MatchingStatus.Disconnected);

    // @ さよなら処理開始を記録
    LocalLog.AccumulateLastTraceLog("StopNetworkBattle");


    //  全てのコルーチンを止める
    StopAllCoroutines();
    // Disconnected is set before the base shutdown, so PlayReceiveData ignores anything received
    // while the status stays Disconnected.
    base.StopNetworkBattle(isNotCloseWindow);

    //  外部遮断用ゲートを閉じる(受信遮断)
    _gungnir.Stop();

    //  描画を削除
    if (_networkBattleManager != null)
    {
      // Blocks card touches immediately, then stops the manager's interval checker, clears its
      // effects and stops its receiving, all before ManagerClose.
      _networkBattleManager.VfxMgr.RegisterImmediateVfx<CanNotTouchCardVfx>(new CanNotTouchCardVfx(true, false));
      _networkBattleManager.BattleFinishToStopIntervalChecker();
      _networkBattleManager.BattleFinishToEffectClear();
      _networkBattleManager.ReceiveStop();
    }

    //// @ Manager.Destroys
    ManagerClose();

    if (!isNotCloseWindow)
    {
      UIManager.GetInstance().dialogAllClear();
    }

    // 観戦側の場合に回復待機画面が抜けない場合があるため強制退出
    if (BattleManagerBase.GetIns() != null)
    {
      // Forces the player view out of its not-hide state and hides its alert dialogue.
      BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView.OffNotHideAndNotCreate();
      ((IBattlePlayerView)BattleManagerBase.GetIns().BattlePlayer.PlayerBattleView).HideAlertDialogue();
    }
  }
}

/*
 * Watches whether the room's real-time connection is alive for both players. StartAlive subscribes
 * to the RealTimeNetworkAgent's events and starts a per-frame coroutine. Every own alive or ack
 * resets a timestamp: after 16 s without one the self-disconnect indicator shows, and at 180 s the
 * player is forced out of the room. Opponent disconnect and offline events show the opponent
 * indicator and alive events hide it; on the first opponent timeout an owner, or any tournament
 * player, force-kicks and stops checking, and a visitor force-closes. _isAliveCheck guards
 * StartAlive and StopAlive, so repeating either is a no-op.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;


namespace Wizard.RoomMatch
{
    public class RoomConnectChecker
    { 
        //<summary>対戦部屋の生存確認の処理クラス</summary>

        private RoomBase _roomUI;
        /// <summary>
        /// Supplies the position mode and own controller on timeout, while OpponentAliveCallback
        /// reads the static RoomBase.ConnectController instead.
        /// </summary>
        private RoomConnectController _roomConnectController;
        
        private bool _isAliveCheck = false; //部屋の生存確認を行なっているかどうかを保持
        public bool IsDispOpponentDisconnect { get; private set; }
        public bool IsSelfDisconnect { get; private set; }
        public bool IsOpponentTimeout { get; private set; }

        private Coroutine _aliveSelfCheckCoroutine = null;
        /// <summary>
        /// Both times are in seconds and are compared with NetworkUtility.GetTimeSpanSecond of
        /// _emitSelfAliveTimer.
        /// </summary>
        private const int OFFLINE_TIME = 16;//対戦部屋の生存確認 生存確認に失敗するまでの時間
        private const int DISCONNECT_TIME_DEFAULT = 180;
        /// <summary>
        /// Ticks of the last own alive or ack; StartAlive sets it to now, so the 16 s window counts
        /// from the start of checking.
        /// </summary>
        private long _emitSelfAliveTimer = 0;

        /// <param name="roomUI">対戦部屋の表示処理管理</param>
        /// <param name="room">対戦部屋の生存確認の処理管理</param>
        public RoomConnectChecker(RoomBase roomUI, RoomConnectController room)
        {
            this._roomUI = roomUI;
            this._roomConnectController = room;
        }

        /// <summary>
        /// 対戦部屋の生存確認開始
        /// 生存確認失敗時のコールバックもここで登録する。
        /// 生存確認失敗時は各クライアントごとにお互いを切断させる
        /// </summary>
        public void StartAlive()
        {
            //対戦部屋の生存確認が始まっていなければ
            if (!_isAliveCheck)
            {
				// Clears flags left from an earlier run so the indicators start hidden.
				IsSelfDisconnect = false;
				IsDispOpponentDisconnect = false;

                _isAliveCheck = true;
                IsOpponentTimeout = false;
                // Removing every handler before adding keeps each one registered at most once,
                // even if an earlier run left some attached.
                RoomStopAliveCheck();
                var now = TimeUtil.GetAbsoluteTime();
                _emitSelfAliveTimer = now.Ticks;

                RealTimeNetworkAgent toolboxGameInstance = ToolboxGame.RealTimeNetworkAgent;
                toolboxGameInstance.OnAck += OnAckReceived;
                // alive、ackを受信できたら生存確認の時間を更新する
                toolboxGameInstance.PlayerNetworkStatus.OnAlive += UpdateSelfAliveTimer;

                // Runs on the BattleCoroutine instance; the handle is kept so StopAlive can stop
                // it.
                _aliveSelfCheckCoroutine = BattleCoroutine.GetInstance().StartCoroutine(CheckSelfDisconnect());
                toolboxGameInstance.OpponentNetworkStatus.OnAlive += OpponentAliveCallback;
                toolboxGameInstance.OpponentNetworkStatus.OnDisconnect += OpponentDisconnectCallback;
                // Offline is handled the same as disconnect: both only show the opponent indicator
                // and never end the room.
                toolboxGameInstance.OpponentNetworkStatus.OnOffLine += OpponentDisconnectCallback;
                toolboxGameInstance.OpponentNetworkStatus.OnTimeOut += OpponentTimeOutCallback;
            }
        }

        private void OnAckReceived(Dictionary<string, object> data)
        {
            UpdateSelfAliveTimer();
        }

        private System.Collections.IEnumerator SelfDisconnectExitCoroutine()
        {
            // The forced exit waits until RoomDialog.PermissionDialogCreate is true.
            yield return new WaitWhile(() => !RoomConnectController.RoomDialog.PermissionDialogCreate);

            _roomUI.DisconnectForceExitRoom();
        }

        /// <summary>
        /// 対戦部屋の生存確認停止
        /// 生存確認失敗時のコールバックも外す
        /// </summary>
        public void StopAlive()
        {
            //対戦部屋の生存確認が始まっていたら
            if (_isAliveCheck)
            {
                _isAliveCheck = false;
                if (_aliveSelfCheckCoroutine != null)
                {
                    BattleCoroutine.GetInstance().StopCoroutine(_aliveSelfCheckCoroutine);
                    _aliveSelfCheckCoroutine = null;
                }

                // Unsubscribing stops late events from changing indicators; the flags keep their
                // last values.
                RoomStopAliveCheck();
            }
        }

        private void OpponentAliveCallback()
        {
            IsDispOpponentDisconnect = false;
            _roomUI.SetOpponentAliveCheckDisp(false);

            //コールバックに寄ってはこの処理が常時入り
            if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Room)
            {
                var ownPlayer = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;

                if (ownPlayer != null)
                {
                    //Aliveを受信することで復帰したかどうかはOwnCtrl側で実装。
                    ownPlayer.OnReceiveAlive();
                    // Checking resumes only when it was stopped and the own controller recorded a
                    // forced close; the flag is cleared afterwards, so a second alive does not
                    // restart it.
                    if(!_isAliveCheck && ownPlayer.IsDoneForceClose)
                    {
                        StartAlive();
                        ownPlayer.IsDoneForceClose = false;
                    }
                }
            }
        }
        private void OpponentDisconnectCallback()
        {
            IsDispOpponentDisconnect = true;
            _roomUI.SetOpponentAliveCheckDisp(true);
        }

        private void OpponentTimeOutCallback()
        {
            //まだタイムアウトを検出していなければ
            if (!IsOpponentTimeout)
            {
                IsDispOpponentDisconnect = true;
                IsOpponentTimeout = true;
                // In a tournament the owner path runs whatever the position mode.
                if(_roomUI.IsTournament)
                {
                    _roomConnectController.OwnCtrl.ForceKickRoom();
                    StopAlive();
                    return;
                }
                //自分がownerだったら部屋を削除する
                switch (_roomConnectController.PositionModeValue)
                {
                    case RoomConnectController.PositionMode.OWNER:
                        _roomConnectController.OwnCtrl.ForceKickRoom();
                        StopAlive();
                        break;

                    //自分がvisitorだったら部屋を退出する
                    case RoomConnectController.PositionMode.VISITOR:
                        // Unlike the owner path this does not call StopAlive, so the handlers and
                        // the self check keep running.
                        _roomConnectController.OwnCtrl.ForceCloseRoom();
                        break;

                    default:
                        break;
                }
            }
        }

        private System.Collections.IEnumerator CheckSelfDisconnect()
        {
            //180秒が経過する前にコルーチンを止められなかった場合に切断時に退室したい
            while (DISCONNECT_TIME_DEFAULT - NetworkUtility.GetTimeSpanSecond(_emitSelfAliveTimer) > 0)
            {
                if (NetworkUtility.GetTimeSpanSecond(_emitSelfAliveTimer) > OFFLINE_TIME)
                {
                    IsSelfDisconnect = true;
                    // Only the flag is cleared here; the opponent indicator's display is left as
                    // it is.
                    IsDispOpponentDisconnect = false;
                    _roomUI.SetPlayerAliveCheckDisp(true);
                }

                yield return null;
            }

            // Started on _roomUI rather than BattleCoroutine, so StopAlive cannot cancel this exit
            // once it has begun.
            _roomUI.StartCoroutine(SelfDisconnectExitCoroutine());
        }

        /// <summary>
        /// Called by the own OnAlive event and by every ack; it restarts both the 16 s and 180 s
        /// windows and hides the self indicator.
        /// </summary>
        private void UpdateSelfAliveTimer()
        {
            var now = TimeUtil.GetAbsoluteTime();
            _emitSelfAliveTimer = now.Ticks;
            IsSelfDisconnect = false;
            _roomUI.SetPlayerAliveCheckDisp(false);

            LocalLog.AddGungnirLog($"UpdateSelfAliveTimer ");
        }

        private void RoomStopAliveCheck()
        {
            var toolboxGameInstance = ToolboxGame.RealTimeNetworkAgent;
            toolboxGameInstance.OnAck -= OnAckReceived;
            toolboxGameInstance.PlayerNetworkStatus.OnAlive -= UpdateSelfAliveTimer;
            toolboxGameInstance.OpponentNetworkStatus.OnAlive -= OpponentAliveCallback;
            toolboxGameInstance.OpponentNetworkStatus.OnDisconnect -= OpponentDisconnectCallback;
            toolboxGameInstance.OpponentNetworkStatus.OnOffLine -= OpponentDisconnectCallback;
            toolboxGameInstance.OpponentNetworkStatus.OnTimeOut -= OpponentTimeOutCallback;
        }

        /// <summary>
        /// Changes only the flag; the indicator shown by SetOpponentAliveCheckDisp is not updated
        /// here.
        /// </summary>
        public void SetDispOpponentDisconnect(bool isEnabled)
        {
            IsDispOpponentDisconnect = isEnabled;
        }
    }
}

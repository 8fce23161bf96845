/*
 * Rebuilds a network battle after a reconnect and hands control back to live play. In a
 * player-versus-player battle, watch payloads are stocked by sequence number. StockDataPlayer
 * feeds them one per frame to the battle receiver, tracking the last meaningful URI, its sender
 * and the time span of the current turn. CompleteRecovery then uses that state and the judged
 * result to resend turn, judge or echo messages and to restart timers. In an AI battle,
 * AIStockDataPlayer replays a saved mulligan and command list instead, and AICallRecoveryFinish
 * queues the closing vfx; both paths end by unlocking input and ending recovery on the network
 * agent.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Cute;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Operation;
using Wizard.Battle.Mulligan;
using Wizard.Battle.Phase;
using Wizard.Battle.View;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Replay begins inside the constructor, so the handler is active as soon as it is built;
    /// OnBattleReceived keeps adding stocked data while that coroutine polls each frame.
    /// </summary>
    public class RecoveryDataHandler
    {
        /// <summary>
        /// Highest seq seen in any watch payload, raised whenever a larger value arrives, even for
        /// entries the stock manager declines to stock.
        /// </summary>
        public int receivedMaxSequenceNum { get; protected set; }
        public event System.Action OnCompleteRecovery;
        /// <summary>
        /// Buffers watch entries keyed by their "seq" value; StockDataPlayer pulls them strictly in
        /// order, one past SequenceAlreadyNumber, and removes each once handled.
        /// </summary>
        protected StockReceiveMgr stockReceiveMessageMgr = new StockReceiveMgr(SEQ_KEY);

        /// <summary>
        /// URIs here are never executed during replay: StockDataPlayer only records them as replay
        /// info, and they cannot become _hasSequenceUri, so a trailing chat stamp or touch does not
        /// change how CompleteRecovery resumes.
        /// </summary>
        private readonly List<NetworkBattleDefine.NetworkBattleURI> RecoveryExceptUriList = new List<NetworkBattleDefine.NetworkBattleURI>()
        {
            NetworkBattleDefine.NetworkBattleURI.ChatStamp,
            NetworkBattleDefine.NetworkBattleURI.Touch,
            NetworkBattleDefine.NetworkBattleURI.TurnEndReady,
            NetworkBattleDefine.NetworkBattleURI.SelectSkill,
            NetworkBattleDefine.NetworkBattleURI.SlideObject,
            NetworkBattleDefine.NetworkBattleURI.SelectObject,
        };


        protected bool isEmitEnterRoom;         // プレイ中に相手を逃走させる用
        protected const string DATA_PARAM_VID = "vid";
        protected const string DATA_PARAM_URI = "uri";
        protected const string DATA_PARAM_TIME = "time";


        protected NetworkBattleManagerBase _networkBattleMgr;

        // バトル中の順序
        protected UnityEngine.Coroutine _coroutineInBattle;

        // 2回目の回復データが残っていて、３回目を作成しようとした場合
        // ２回目で最後に受信した終了の行動はなにか
        private NetworkBattleDefine.NetworkBattleURI _hasSequenceUri;
        /// <summary>
        /// Result code from the most recent JudgeResult message; zero is treated as no winner, so
        /// such a JudgeResult is not kept as _hasSequenceUri and does not trigger the battle-finish
        /// path in CompleteRecovery.
        /// </summary>
        private int _hasSequenceResult;
        /// <summary>
        /// True when the message stored in _hasSequenceUri came from this player's viewer id;
        /// CompleteRecovery uses it to decide which side must resend the interrupted step.
        /// </summary>
        private bool _isPlayerSend;
        /// <summary>
        /// Reassigned on every opponent message during replay, so it reflects the agent's
        /// disconnect flag or whether the latest opponent message was OppoDisconnect.
        /// </summary>
        private bool _isOpponentDisconnect = false;
        /// <summary>
        /// Single pending ack timeout; StartTimeOut stops any earlier one first, so at most one
        /// runs. TIMEOUT_TIME below is in seconds.
        /// </summary>
        private UnityEngine.Coroutine _timeOutCoroutine;
        private const int TIMEOUT_TIME = 10;


        // プレイ時にデータを使用する変数群ここから-------------------------------
        private bool isFirstTimeSet;                      // _firstTimeが初めて設定された時はtrue
        /// <summary>
        /// Start of the span used to work out how long the current turn has already run; set once
        /// from the first timed message before the mulligan ends, then moved on each TurnStart or
        /// Ready.
        /// </summary>
        private DateTime _firstTime;
        /// <summary>
        /// Time of the newest timed message replayed; paired with _firstTime in OpenRecovery and in
        /// the 80 second check of CompleteRecovery.
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// Seconds already used in the current turn, subtracted from the turn timer in
        /// OpenRecovery; stays 0 when no timed message set _firstTime.
        /// </summary>
        private float _pastTime;
        private DateTime _battleStartDate;
        /// <summary>
        /// Parsed recovery_network.json; it stays null in the AI path, and
        /// RecoveryCreateRegisterAction then replays no operations.
        /// </summary>
        private JsonData jsonObject;
        private System.Action OnFinishRecoveryLogSync;
        /// <summary>
        /// True while the player's latest own gameplay message is TurnStart, meaning no action has
        /// been taken yet this turn; passed to SetTimeDecrementFlag.
        /// </summary>
        private bool isTurnStartWithNoAction;
        /// <summary>
        /// Input lock shown while recorded operations replay; created at most once and ended and
        /// cleared by the closing vfx.
        /// </summary>
        private CanNotTouchCardVfx _canNotTouchCardVfx;
        private const float FUSION_WAIT_TIME = 0.3f;

        private const string RECOVERY_KEY = "operations";
        private const string OPERATION_KEY = "operation";
        private const string SEQ_KEY = "seq";
        private const string PLAY_KEY = "play";
        private const string BOOL_KEY = "bool";
        private const string INDEX_KEY = "index";
        private const string SKILL_TARGET_KEY = "skill_target";
        private const string TARGET_KEY = "target";
        private const string ATTACK_KEY = "attack";
        private const string EVOLVE_KEY = "evolve";
        private const string MULLIGAN_KEY = "mulligan";
        private const string MULLIGAN_ABANDON = "abandoned_cards";
        private const string TURN_END_KEY = "turn_end";
        private const string IS_BURIAL_RITE_KEY = "is_burial_rite";

        public const string IS_CHOICE_BRAVE_KEY = "is_choice_brave";
        private const string START_CHOICE_KEY = "start_choice";
        private const string START_SELECT_KEY = "start_select";
        public const string START_FUSION_KEY = "start_fusion";
        private const string SELECT_KEY = "select";
        public const string SELECT_FUSION_KEY = "select_fusion";
        private const string CANCEL_SELECT_KEY = "cancel_select";
        private const string CANCEL_CHOICE_KEY = "cancel_choice";
        public const string CANCEL_FUSION_KEY = "cancel_fusion";
        private const string COMP_CHOICE_KEY = "comp_choice";
        private const string COMP_SELECT_KEY = "comp_select";
        public const string COMP_FUSION = "comp_fusion";


        /// <summary>
        /// Position in the operation list replayed by StockRecoveryPlayer; because it is a field,
        /// it keeps its value across runs instead of restarting at 0.
        /// </summary>
        private int playIndex;

        /// <summary>
        /// Card prefixes collected from abandoned_cards entries in the recovery file, registered as
        /// discards when a mulligan operation is replayed; entries are appended and not cleared
        /// here.
        /// </summary>
        private readonly List<object> _mulliganList = new List<object>();
        // プレイ時にデータを使用する変数群ここまで-------------------------------


        public RecoveryDataHandler(NetworkBattleManagerBase networkbattleManager, Action onFinishRecoveringData, Action onFinishRecoveryLogSync, RecoveryOperationInfo aiBattleRecoveryData = null)
        {
            // Stored before branching because both setup paths and the closing callbacks call it.
            OnFinishRecoveryLogSync = onFinishRecoveryLogSync;

            // AI battles use the in-memory operation info; without it the failure dialog opens and
            // no coroutine starts, leaving _networkBattleMgr unset.
            if (GameMgr.GetIns().IsAINetwork)
            {
                if (aiBattleRecoveryData == null)
                {
                    // 再開失敗
                    RecoveryManagerBase.OpenRecoveryFailedDialog();
                    return;
                }

                AISetup(networkbattleManager, onFinishRecoveringData, aiBattleRecoveryData);
            }
            else
            {
                // Other battles read the operations file in the recorder's directory; if it is
                // missing, the failure dialog opens and nothing is replayed.
                string filePath = OperationRecorderBase.RecordDirectoryPath + "recovery_network.json";
                if (File.Exists(filePath))
                {
                    jsonObject = RecoveryOperationInfo.ReadRecoveryFile(filePath);
                    Setup(networkbattleManager, onFinishRecoveringData);
                }
                else
                {
                    // 再開失敗
                    RecoveryManagerBase.OpenRecoveryFailedDialog();
                }
            }
        }

        private void Setup(NetworkBattleManagerBase networkbattleManager, Action onFinishRecoveringData)
        {
            _networkBattleMgr = networkbattleManager;

            // Hosted on BattleCoroutine so that Stop can end it from CompleteRecovery once replay
            // is done.
            _coroutineInBattle = BattleCoroutine.GetInstance().StartCoroutine(StockDataPlayer(onFinishRecoveringData));
        }

        private void AISetup(NetworkBattleManagerBase networkbattleManager, Action onFinishRecoveringData, RecoveryOperationInfo aiBattleRecoveryData)
        {
            _networkBattleMgr = networkbattleManager;

            _coroutineInBattle = BattleCoroutine.GetInstance().StartCoroutine(AIStockDataPlayer(onFinishRecoveringData, aiBattleRecoveryData));
        }

        /// <summary>
        /// Stops only the battle replay coroutine; timeouts and the operation replay coroutine run
        /// on UIManager and are left running.
        /// </summary>
        public virtual void Stop()
        {
            BattleCoroutine.GetInstance().StopCoroutine(_coroutineInBattle);
        }

        /// <summary>
        /// Only payloads whose uri is "Watch" are parsed; anything else in the shared play list, or
        /// a list with no uri, is ignored.
        /// </summary>
        public void OnBattleReceived()
        {
            Dictionary<string, object> received = Data.BattleRecoveryInfo.play_list;

            if (received == null || !received.ContainsKey(DATA_PARAM_URI))
            {
                return;
            }

            var uri = received[DATA_PARAM_URI].ToString();
            if (uri != "Watch")
            {
                return;
            }

            ParseBattleWatchData(received);
        }


        /// <summary>
        /// Walks the playlist array, raising receivedMaxSequenceNum and handing each entry to the
        /// stock manager if CheckStockData accepts it. Entries may arrive in any order, because
        /// StockDataPlayer enforces the order later. A missing or non-list playlist does nothing.
        /// </summary>
        private void ParseBattleWatchData(Dictionary<string, object> received)
        {
            if (received.TryGetValue("playlist", out object playlist))
            {
                var playlistArr = playlist as List<object>;
                if (playlistArr != null)
                {
                    for (int i = 0; i < playlistArr.Count; i++)
                    {
                        var playArray = playlistArr[i] as Dictionary<string, object>;

                        // int.Parse throws if seq is not numeric, and a non-dictionary entry fails
                        // on the indexer, so one bad entry stops the rest of the parse.
                        int seq = int.Parse(playArray[SEQ_KEY].ToString());

                        if (receivedMaxSequenceNum < seq)
                        {
                            receivedMaxSequenceNum = int.Parse(playArray[SEQ_KEY].ToString());
                        }

                        if (stockReceiveMessageMgr.CheckStockData(playArray))
                        {
                            stockReceiveMessageMgr.StockData(playArray);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Highest stocked seq; when SequenceAlreadyNumber equals it, every stocked message has
        /// been replayed.
        /// </summary>
        public int GetWatchSequenceNum()
        {
            return stockReceiveMessageMgr.GetMaxSequenceNumber();
        }

        /// <summary>
        /// Seq of the last message applied or skipped by StockDataPlayer.
        /// </summary>
        public int GetCurrentSequenceNumber()
        {
            return stockReceiveMessageMgr.SequenceAlreadyNumber;
        }

        /// <summary>
        /// Runs once per frame until stopped, and each pass applies at most one message: the one
        /// whose seq is SequenceAlreadyNumber + 1. If that seq has not been stocked yet, the pass
        /// just yields, so a gap stalls replay until the missing entry arrives. For example, with 5
        /// applied and only 7 stocked, nothing runs until 6 is stocked.
        /// </summary>
        protected IEnumerator StockDataPlayer(Action onFinishRecoveringData)
        {
            while (true)
            {
                // Waits while the network agent exists but is not ready to play received data;
                // with no agent, the check is skipped.
                if (ToolboxGame.RealTimeNetworkAgent && !ToolboxGame.RealTimeNetworkAgent.IsPlayReceiveDataOk(null))
                {
                    yield return null;
                    continue;
                }

                // Once every stocked message is applied, the excluded URIs are checked against the
                // latest replay info and recovery finishes with an ack wait, unlike the finish on
                // TurnEndFinal, BattleFinish or Retire further down.
                if (stockReceiveMessageMgr.SequenceAlreadyNumber == GetWatchSequenceNum())
                {
                    _networkBattleMgr.GetNetworkBattleReceiver().CheckLatestReplayInfoInRecoveryExceptUriList();
                    CallRecoveryFinish(onFinishRecoveringData, true);
                }


                var frontData = stockReceiveMessageMgr.FindData(stockReceiveMessageMgr.SequenceAlreadyNumber + 1);

                if (frontData != null)
                {
                    bool isPlayer = isOwner(frontData[DATA_PARAM_VID].ToString());

                    var uri = frontData[DATA_PARAM_URI].ToString();

                    // Unknown URI names are consumed without running, and because continue skips
                    // the yield, the next message is tried in the same frame.
                    if (!Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), uri))
                    {
                        NextStockReceive(frontData);
                        continue;
                    }

                    var tmpUri = (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), uri);

                    // Only these four URIs advance the agent's action sequence during replay; the
                    // trace log then records the new count next to the URI.
                    if (tmpUri == NetworkBattleDefine.NetworkBattleURI.PlayActions
                        || tmpUri == NetworkBattleDefine.NetworkBattleURI.TurnStart
                        || tmpUri == NetworkBattleDefine.NetworkBattleURI.TurnEndActions
                        || tmpUri == NetworkBattleDefine.NetworkBattleURI.Echo
                    )
                    {
                        // システムログ送信時にActionSeqを読み込むので先に書きこむ
                        ToolboxGame.RealTimeNetworkAgent.AddActionSequence();
                        LocalLog.AccumulateLastTraceLog("uri:" + tmpUri + " ActionSeq:" + ToolboxGame.RealTimeNetworkAgent.GetActionSequenceCount() + " Recovery");
                    }

                    // The start date comes from the battleStartDate parameter read as DateTime
                    // ticks when present, otherwise from the message's time field read as Unix
                    // microseconds; OpenRecovery later passes it to StartPreparedStartTimer.
                    if (tmpUri == NetworkBattleDefine.NetworkBattleURI.BattleStart)
                    {
                        // 開始時間を記録 //一番最初の初期化時に行った方がいい　開始時間も時間制限の時に使われるので後に持ってくると影響がでるかも
                        DateTime culcTime = frontData.ContainsKey(NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.battleStartDate]) ?
                            new DateTime(long.Parse(frontData[NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.battleStartDate]].ToString())) :
                            GetCulculateWaitTime(double.Parse(frontData[DATA_PARAM_TIME].ToString()));
                        _battleStartDate = culcTime;
                        ToolboxGame.RealTimeNetworkAgent.SetIsBattleStart(true);
                    }


                    // バトル終了した後に声進化したバグ修正
                    if (tmpUri == NetworkBattleDefine.NetworkBattleURI.JudgeResult)
                    {
                        // Stored before the switch below so the JudgeResult case sees the result
                        // code of this same message.
                        _hasSequenceResult = int.Parse(frontData[NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.result]].ToString());
                    }

                    // Timing and no-action tracking see every known URI, including excluded ones,
                    // before it is executed or recorded.
                    RecordLogTime(frontData, tmpUri);
                    CheckNoAction(isPlayer, tmpUri);

                    if (!isPlayer)
                    {
                        _isOpponentDisconnect = ToolboxGame.RealTimeNetworkAgent.IsOpponentDisconnected || (tmpUri == NetworkBattleDefine.NetworkBattleURI.OppoDisconnect);
                    }

                    // Everything not in the exception list runs through the receiver with the
                    // recovery flag set. OppoDisconnect, RecoveryStart and RecoveryEnd still run
                    // but leave _hasSequenceUri and _isPlayerSend unchanged, so the last gameplay
                    // step decides how play resumes.
                    if (!RecoveryExceptUriList.Contains(tmpUri))
                    {
                        // 実行
                        switch (tmpUri)
                        {
                            case NetworkBattleDefine.NetworkBattleURI.OppoDisconnect:
                            case NetworkBattleDefine.NetworkBattleURI.RecoveryStart:
                            case NetworkBattleDefine.NetworkBattleURI.RecoveryEnd:
                                break;
                            case NetworkBattleDefine.NetworkBattleURI.JudgeResult:
                                // 勝敗ありの時だけ登録
                                if (_hasSequenceResult != 0)
                                {
                                    _hasSequenceUri = tmpUri;
                                    _isPlayerSend = isPlayer;
                                }
                                break;
                            default:
                                _hasSequenceUri = tmpUri;
                                _isPlayerSend = isPlayer;
                                break;
                        }

                        // The player's emotion play count restarts at each of their turn starts,
                        // and the ChatStamp check below adds to it, so after replay it holds the
                        // stamps sent since the player's latest TurnStart.
                        if (tmpUri == NetworkBattleDefine.NetworkBattleURI.TurnStart && isPlayer)
                        {
                            _networkBattleMgr.BattlePlayer.PlayerEmotion.ResetPlayCount();
                        }

                        _networkBattleMgr.GetNetworkBattleReceiver().ReceivedMessage(tmpUri, true, frontData, isPlayer, null);

                        // A finishing step ends replay without an ack wait, even if more messages
                        // are still stocked.
                        if (_hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.TurnEndFinal
                            || _hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.BattleFinish
                            || _hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.Retire)
                        {
                            CallRecoveryFinish(onFinishRecoveringData, false);
                        }
                    }
                    else
                    {
                        // Excluded URIs are stored as replay info only, for
                        // CheckLatestReplayInfoInRecoveryExceptUriList to inspect when the stock
                        // runs out.
                        _networkBattleMgr.GetNetworkBattleReceiver().RecordReplayInfoInRecoveryExceptUriList(tmpUri, true, frontData, isPlayer);
                    }

                    if (tmpUri == NetworkBattleDefine.NetworkBattleURI.ChatStamp
                        && isPlayer)
                    {
                        _networkBattleMgr.BattlePlayer.PlayerEmotion.AddPlayCount();
                    }

                    // Advances SequenceAlreadyNumber past this message and drops it from the
                    // stock, for excluded URIs too.
                    NextStockReceive(frontData);
                }

                yield return null;
            }
        }

        private void NextStockReceive(Dictionary<string, object> frontData)
        {
            stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(frontData);
            stockReceiveMessageMgr.RemoveSelectData(frontData);
        }


        /// <summary>
        /// Rebuilds an AI battle from saved data rather than network messages. When the mulligan
        /// had not finished, it waits a frame and goes straight to the finish, which resumes the
        /// mulligan. Otherwise it redoes the mulligan with the saved replaced cards, then runs each
        /// saved command one per frame.
        /// </summary>
        protected IEnumerator AIStockDataPlayer(Action onFinishRecoveringData, RecoveryOperationInfo aiBattleRecoveryData)
        {
            if (!aiBattleRecoveryData.SetupInfo.HasMulliganInfo)
            {
                yield return null;
                AICallRecoveryFinish(onFinishRecoveringData, true, aiBattleRecoveryData);
                yield return null;
                yield break;
            }

            var mgr = new SingleMulliganMgr();
            var info = GameMgr.GetIns().GetGameObjMgr().AddUIContainerChildPrefab("Prefab/UI/MulliganInfo").GetComponent<MulliganInfoControl>();
            mgr.InitMulligan(info, _networkBattleMgr.BattlePlayer.PlayerBattleView);

            var skillProcessor = new SkillProcessor();
            // The opening hand is drawn again based on who went first, then replaced cards are
            // picked out of it by card Index; an index not in hand is dropped, and SingleOrDefault
            // throws if two hand cards share it.
            mgr.MulliganStartDraw(aiBattleRecoveryData.SetupInfo.DidPlayerGoFirst, skillProcessor);

            foreach (var cardIndex in aiBattleRecoveryData.SetupInfo.PlayerMulliganReplaceCards)
            {
                var card = _networkBattleMgr.BattlePlayer.HandCardList.SingleOrDefault(c => c.Index == cardIndex);
                if (card != null) mgr.AbandonList.Add(card);
            }

            mgr.Submit(BattleManagerBase.GetIns());
            mgr.GetMulliganInfo().SetPlayerReady();

            var _commands = aiBattleRecoveryData.ActionCommands;
            var ai = BattleManagerBase.GetIns().EnemyAI as EnemyAI;

            // Commands run in stored order, one per frame; a null entry is skipped but still
            // consumed. After every command, the AI's virtual field is refreshed so its view
            // matches the rebuilt board.
            while (_commands.Any())
            {
                var cmd = _commands.FirstOrDefault();
                if (cmd != null)
                {
                    // Captured before Operation runs so the branch below reflects whose turn was
                    // ending, whatever the command changes; a turn end on the player's turn starts
                    // the opponent's turn, and the other way round.
                    var isSelfTurn = _networkBattleMgr.BattlePlayer.IsSelfTurn;
                    cmd.Operation(_networkBattleMgr);
                    ai.UpdateAICurrentVirtualField();

                    // No next turn is started once the battle has ended.
                    if (cmd is TurnEndOperationCommand && !_networkBattleMgr.IsBattleEnd)
                    {
                        if (isSelfTurn)
                            _networkBattleMgr.ControlTurnStartOpponent();
                        else
                            _networkBattleMgr.ControlTurnStartPlayer();

                        ai.UpdateAICurrentVirtualField();
                    }
                }

                _commands = _commands.Skip(1);
                yield return null;
            }

            if (_networkBattleMgr.BattlePlayer.IsSelfTurn)
            {
                _networkBattleMgr.BattlePlayer.TurnStartEffectEnd();
            }

            AICallRecoveryFinish(onFinishRecoveringData, true, aiBattleRecoveryData);

            yield return null;
        }

        /// <summary>
        /// Only the player's own gameplay messages count; opponent messages and the three
        /// recovery-control URIs leave the flag alone. Example: TurnStart followed by PlayActions
        /// from the player leaves it false, while TurnStart followed only by opponent messages
        /// leaves it true.
        /// </summary>
        private void CheckNoAction(bool isPlayer, NetworkBattleDefine.NetworkBattleURI uri)
        {
            if (!isPlayer ||
                uri == NetworkBattleDefine.NetworkBattleURI.OppoDisconnect ||
                uri == NetworkBattleDefine.NetworkBattleURI.RecoveryStart ||
                uri == NetworkBattleDefine.NetworkBattleURI.RecoveryEnd)
            {
                return;
            }

            if (uri == NetworkBattleDefine.NetworkBattleURI.TurnStart)
            {
                isTurnStartWithNoAction = true;
            }
            else
            {
                isTurnStartWithNoAction = false;
            }
        }

        /// <summary>
        /// Messages without a time field change nothing. Before the mulligan ends, only the first
        /// timed message sets _firstTime; afterwards each TurnStart or Ready moves it to mark the
        /// latest turn start. _lastTime follows the newest timed message, so a TurnStart at 100 s
        /// and a PlayActions at 130 s give a 30 s span.
        /// </summary>
        private void RecordLogTime(Dictionary<string, object> frontData, NetworkBattleDefine.NetworkBattleURI uri)
        {
            if (frontData.ContainsKey(DATA_PARAM_TIME))
            {
                if (!_networkBattleMgr._recoveryController.IsMariganFinished)
                {
                    if (!isFirstTimeSet)
                    {
                        isFirstTimeSet = true;
                        _firstTime = GetCulculateWaitTime(double.Parse(frontData[DATA_PARAM_TIME].ToString()));
                    }
                }
                else if (uri == NetworkBattleDefine.NetworkBattleURI.TurnStart || uri == NetworkBattleDefine.NetworkBattleURI.Ready)
                {
                    isFirstTimeSet = true;
                    _firstTime = GetCulculateWaitTime(double.Parse(frontData[DATA_PARAM_TIME].ToString()));
                }

                _lastTime = GetCulculateWaitTime(double.Parse(frontData[DATA_PARAM_TIME].ToString()));
            }
        }

        /// <summary>
        /// The caller's callback runs first, then field and hand are rebuilt, and CompleteRecovery
        /// runs when that setup calls back.
        /// </summary>
        private void CallRecoveryFinish(System.Action onFinishRecoveringData, bool waitForAck)
        {
            onFinishRecoveringData.Call();
            _networkBattleMgr.SetupFieldAndHandAfterRecovery(() => CompleteRecovery(waitForAck));
        }

        /// <summary>
        /// AI counterpart of CallRecoveryFinish. It clears the recovery controller before building
        /// the closing vfx and starts the turn and battle timers at once through AIOpenRecovery,
        /// rather than inside the vfx; input is unlocked only when the queued vfx reach their final
        /// step.
        /// </summary>
        private void AICallRecoveryFinish(System.Action onFinishRecoveringData, bool waitForAck, RecoveryOperationInfo aiBattleRecoveryData)
        {
            onFinishRecoveringData.Call();

            _networkBattleMgr._recoveryController = null;

            var vfx = SequentialVfxPlayer.Create();

            // Without saved mulligan info, the mulligan screen is resumed, and the pre-submit
            // recovery phase is ended if it is the current phase.
            if (!aiBattleRecoveryData.SetupInfo.HasMulliganInfo)
            {
                if (!aiBattleRecoveryData.SetupInfo.HasMulliganInfo)
                {
                    vfx = SequentialVfxPlayer.Create(
                         _networkBattleMgr.MulliganMgr.RecoverMulligan(false, _networkBattleMgr),
                         // マリガン再開 再開用情報を初期化
                         InstantVfx.Create(() =>
                         {
                             if (_networkBattleMgr.GetCurrentPhase() is RecoveryNetworkBeforeSubmitMulliganPhase currentPhase)
                             {
                                 currentPhase.RecoveryEnd();
                             }
                         }));
                }
            }
            else
            {
                // With a finished mulligan, the board is rebuilt in this order: turn panel, play
                // queue, then field and hand from the saved data. Both players' recovery vfx and
                // the font change run in parallel, then the enemy hand meshes are hidden, hand
                // playability is updated, and the side owning the turn plays its turn start before
                // the current phase sets up.
                _networkBattleMgr.ReinitializeTurnPanelControl();
                _networkBattleMgr.BattlePlayer.PlayerBattleView.ClearPlayQueue();

                if (_networkBattleMgr.BattlePlayer.IsSelfTurn)
                {
                    _networkBattleMgr.BattlePlayer.TurnStartEffectEnd();
                }

                _networkBattleMgr.SetupFieldAndHandAfterRecovery(null, aiBattleRecoveryData);

                var otherVfx = ParallelVfxPlayer.Create(
                    InstantVfx.Create(() => GameMgr.GetIns().GetBattleCtrl().StartCoroutine(FontChanger.FontChange())),
                    _networkBattleMgr.BattlePlayer.Recovery(),
                    _networkBattleMgr.BattleEnemy.Recovery()
                );

                IBattlePlayerView currentTurnplayer = _networkBattleMgr.BattleEnemy.IsSelfTurn ? _networkBattleMgr.BattleEnemy.BattleView : _networkBattleMgr.BattlePlayer.BattleView;

                vfx.Register(otherVfx);
                vfx.Register<VfxBase>(HandViewBase.CreateHideCardMeshesVfx(_networkBattleMgr.BattleEnemy.HandCardList));
                vfx.Register(InstantVfx.Create(() => _networkBattleMgr.BattlePlayer.UpdateHandCardsPlayability(false)));
                vfx.Register<VfxBase>(currentTurnplayer.RecoveryTurnStart());
                vfx.Register<VfxBase>(_networkBattleMgr.GetCurrentPhase().Setup());
            }

            AIOpenRecovery(aiBattleRecoveryData);

            // エフェクトの後、プレイキューの後、ターンスタートの前
            vfx.Register(InstantVfx.Create(() =>
            {
                // Releases touch, ends the input lock if one was created, ends recovery on the
                // manager and the agent, and closes the battle loading screen.
                _networkBattleMgr.BattlePlayer.PlayerBattleView.ResetTouchable();

                if (_canNotTouchCardVfx != null)
                {
                    _canNotTouchCardVfx.End(false);
                    _canNotTouchCardVfx = null;
                }

                _networkBattleMgr.RecoveryEnd();
                ToolboxGame.RealTimeNetworkAgent.EndRecovery();
                ToolboxGame.UIManager.CloseInSceneLoadingBattle();
            }));

            // The result judgement is queued last, after recovery has been ended.
            vfx.Register(_networkBattleMgr.JudgeBattleResult());
            _networkBattleMgr.VfxMgr.RegisterSequentialVfx(vfx);
        }

        /// <summary>
        /// Stops the replay coroutine and any ack timeout, then chooses how to resume from the
        /// judged finish status and the last meaningful URI. Queued vfx restore the UI, and network
        /// messages go out either at once or after a matching ack. When waitForAck is set,
        /// OnCompleteRecovery fires after an ack or a timeout.
        /// </summary>
        private void CompleteRecovery(bool waitForAck)
        {
            Stop();
            _networkBattleMgr.RecoveryEnd();
            StopTimeOut();

            var judgeResult = _networkBattleMgr.JudgeCurrentFinishStatus();
            var afterRecoveryResultVfx = SequentialVfxPlayer.Create();
            if (_networkBattleMgr.IsBattleEnd)
            {
                afterRecoveryResultVfx.Register(InstantVfx.Create(() => _networkBattleMgr.BattlePlayer.PlayerBattleView.HideTurnEndButton()));
            }

            // Set when a Judge is resent for TurnEnd; RecoveryEnd is then sent from
            // AckTurnStartToRecoveryEnd instead of near the end of this method.
            bool isSendTurnEndAck = false;
            // 再開後相手both hpが0でバトル終了した場合、相手がローカルで死亡処理をしないので
            // バトル終了までに死亡処理が行われない場合が発生するので、死亡処理を行います。
            bool isCheckTimeOutTurnEnd = true;

            switch (judgeResult)
            {
                case NetworkBattleReceiver.RESULT_CODE.DeckoutWin:
                    CheckDeckoutResult(afterRecoveryResultVfx, true);
                    break;
                case NetworkBattleReceiver.RESULT_CODE.DeckoutLose:
                    CheckDeckoutResult(afterRecoveryResultVfx, false);
                    break;
                case NetworkBattleReceiver.RESULT_CODE.NotFinish:
                    // A pending special-win vfx takes precedence over every resume action below.
                    if (_networkBattleMgr._specialWinVfx != null)
                    {
                        this.RegisterSpecialWin(afterRecoveryResultVfx);
                        break;
                    }
                    switch (_hasSequenceUri)
                    {
                        // The interrupted turn end is redone by its sender. If that was the
                        // player, the turn end is sent again as the player's turn. If it was the
                        // opponent, receipt is marked and the last received play is echoed back.
                        case NetworkBattleDefine.NetworkBattleURI.TurnEndActions:
                            if (_isPlayerSend)
                            {
                                GameMgr.GetIns().GetNetworkUserInfoData().TurnState = NetworkUserInfoData.TURN_STATE.MY_TURN;
                                _networkBattleMgr.SendTurnEnd();
                            }
                            else
                            {
                                _networkBattleMgr.networkBattleData.isReceiveTurnEndAction = true;
                                _networkBattleMgr.SendEcho(_networkBattleMgr.networkBattleData.GetReceiveData().playCardIndex, _networkBattleMgr.networkBattleData.GetReceiveData().actionType, true, false);
                            }
                            break;
                        // A Judge is resent when the opponent sent the TurnEnd, or when the player
                        // did while on an extra turn with the opponent still connected.
                        case NetworkBattleDefine.NetworkBattleURI.TurnEnd:
                            GameMgr.GetIns().GetNetworkUserInfoData().TurnState = NetworkUserInfoData.TURN_STATE.MY_TURN;
                            bool sendJudgeFlag = false;
                            if (!_isPlayerSend)
                            {
                                sendJudgeFlag = true;
                            }
                            else if (_networkBattleMgr.BattlePlayer.IsExtraTurn && !_isOpponentDisconnect)
                            {
                                sendJudgeFlag = true;
                            }

                            if (sendJudgeFlag)
                            {
                                _networkBattleMgr.SendJudge();
                                isSendTurnEndAck = true;
                                ToolboxGame.RealTimeNetworkAgent.OnAck += AckTurnStartToRecoveryEnd;
                            }
                            break;
                        // Ready was the last step, so the battle start sequence is played.
                        case NetworkBattleDefine.NetworkBattleURI.Ready:
                            afterRecoveryResultVfx.Register(_networkBattleMgr.StartBattle());
                            break;
                        // Deck shortage is checked for the player first, then the enemy. Only when
                        // neither side is short is an opponent TurnStart during the player's extra
                        // turn echoed back.
                        case NetworkBattleDefine.NetworkBattleURI.TurnStart:
                            if (_networkBattleMgr.BattlePlayer.IsShortageDeck)
                            {
                                afterRecoveryResultVfx.Register(SendDeckShortage(_networkBattleMgr.BattlePlayer));
                            }
                            else if (_networkBattleMgr.BattleEnemy.IsShortageDeck)
                            {
                                afterRecoveryResultVfx.Register(SendDeckShortage(_networkBattleMgr.BattleEnemy));
                            }
                            else
                            {
                                if (!_isPlayerSend && _networkBattleMgr.BattlePlayer.IsExtraTurn)
                                {
                                    _networkBattleMgr.SendEcho(_networkBattleMgr.networkBattleData.GetReceiveData().playCardIndex, _networkBattleMgr.networkBattleData.GetReceiveData().actionType, false, false);
                                }
                            }
                            // 再回復時に相手のターンから始まった場合の考慮、
                            GameMgr.GetIns().GetNetworkUserInfoData().TurnState = _networkBattleMgr.BattlePlayer.IsSelfTurn ? NetworkUserInfoData.TURN_STATE.MY_TURN : NetworkUserInfoData.TURN_STATE.PARTNER_TURN;
                            break;

                        // After a Judge, the next turn is started here. The opponent-start vfx
                        // goes straight to the vfx manager, registered before the sequence queued
                        // below, while the player-start vfx joins the after-recovery sequence.
                        // Both cases clear isCheckTimeOutTurnEnd, which skips the 80 second check
                        // and the turn timer setup.
                        case NetworkBattleDefine.NetworkBattleURI.Judge:
                            if (_networkBattleMgr.BattlePlayer.IsExtraTurn)
                            {
                                _networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.ControlTurnStartOpponent());
                                GameMgr.GetIns().GetNetworkUserInfoData().TurnState = NetworkUserInfoData.TURN_STATE.MY_TURN;
                                isCheckTimeOutTurnEnd = false;
                            }
                            else if (_networkBattleMgr.IsBeforePlayerTurn)
                            {
                                afterRecoveryResultVfx.Register(_networkBattleMgr.ControlTurnStartPlayer());
                                GameMgr.GetIns().GetNetworkUserInfoData().TurnState = NetworkUserInfoData.TURN_STATE.MY_TURN;
                                isCheckTimeOutTurnEnd = false;
                            }
                            else
                            {
                                GameMgr.GetIns().GetNetworkUserInfoData().TurnState = NetworkUserInfoData.TURN_STATE.MY_TURN;
                            }
                            break;

                        default:
                            // switch文に含まれない場合、相手がマリガン中に落ちていた場合選択前にマリガンが終了しない問題の修正
                            if (_networkBattleMgr._recoveryController.IsMariganFinished)
                            {
                                GameMgr.GetIns().GetNetworkUserInfoData().TurnState = _networkBattleMgr.BattlePlayer.IsSelfTurn ? NetworkUserInfoData.TURN_STATE.MY_TURN : NetworkUserInfoData.TURN_STATE.PARTNER_TURN;
                            }
                            break;
                    }
                    break;
                default:
                    // For any other finished result, if the battle has ended, each class reporting
                    // IsDead is destroyed in parallel so its death plays out.
                    if (_networkBattleMgr.IsBattleEnd)
                    {
                        // 双方HPが０でバトル終了し、再開してターン開始前にBattleFinishを受けとった場合
                        // 本来はTurnEndFinalをプレイヤーが送信しなければならないのでプレイヤーのHPを強制的に０にします。
                        var playerObj = _networkBattleMgr.BattlePlayer;
                        var enemyObj = _networkBattleMgr.BattleEnemy;
                        var parallelVfx = ParallelVfxPlayer.Create();

                        if (playerObj.Class.IsDead)
                        {
                            parallelVfx.Register(playerObj.Class.DestroyInPlay(new SkillProcessor(), true));
                        }

                        if (enemyObj.Class.IsDead)
                        {
                            parallelVfx.Register(enemyObj.Class.DestroyInPlay(new SkillProcessor(), true));
                        }

                        afterRecoveryResultVfx.Register(parallelVfx);
                    }
                    break;
            }
            // Queued after the earlier registrations: an instant step restores UI and recovery
            // state, then the result vfx built above. The operations file replays only on the
            // player's turn or before the mulligan ends; in that case OpenRecovery waits until
            // that replay calls back.
            _networkBattleMgr.VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(
                    InstantVfx.Create(() =>
                    {
                        _networkBattleMgr.BattlePlayer.PlayerBattleView.ResetTouchable();
                        ToolboxGame.RealTimeNetworkAgent.EndRecovery();
                        _networkBattleMgr._recoveryController = null;

                        if (_networkBattleMgr.BattlePlayer.IsSelfTurn || !Data.BattleRecoveryInfo.IsMulliganEnd)
                        {
                            RecoveryCreateRegisterAction(() =>
                            {
                                if (_networkBattleMgr.IsBattleEnd == false)
                                {
                                    var playerView = _networkBattleMgr.BattlePlayer.PlayerBattleView;
                                    playerView.TurnEndButtonUI._isButtonForcedOff = false;

                                    _networkBattleMgr.BattlePlayer.TurnStartEffectEnd();
                                    playerView.ShowTurnEndButton();
                                }
                                // The deal is sent again when the recovery info says it was not
                                // received.
                                if (!Data.BattleRecoveryInfo.IsReceivedDeal)
                                {
                                    _networkBattleMgr.NetworkSender.SendDeal();
                                }
                                if (_canNotTouchCardVfx != null)
                                {
                                    _canNotTouchCardVfx.End(false);
                                    _canNotTouchCardVfx = null;
                                }
                                OpenRecovery(isCheckTimeOutTurnEnd);
                            });
                        }
                        else
                        {
                            OpenRecovery(isCheckTimeOutTurnEnd);
                        }

                        // The battery and both status panels are shown only once the mulligan is
                        // over.
                        if (Data.BattleRecoveryInfo.IsMulliganEnd)
                        {
                            _networkBattleMgr.BattleUIContainer.Battery.SetActive(true);
                            _networkBattleMgr.BattlePlayer.StatusPanelControl.ShowStatusPanelAlways();
                            _networkBattleMgr.BattleEnemy.StatusPanelControl.ShowStatusPanelAlways();
                        }

                        ToolboxGame.UIManager.CloseInSceneLoadingBattle();
                    }),
                    afterRecoveryResultVfx
            ));

            ToolboxGame.RealTimeNetworkAgent.IsNotPlayReceivingData = false;


            // 回復中に終了したっぽい時送る
            if (_hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.TurnEndFinal && judgeResult != NetworkBattleReceiver.RESULT_CODE.NotFinish)
            {
                // A TurnEndFinal left behind while the game is already decided gets its Judge
                // resent.
                _networkBattleMgr.SendJudge();
            }

            // A decided JudgeResult or BattleFinish ends here. When the opponent sent it, a queued
            // step waits for the next ack or the 10 second timeout and rewinds to TurnEndFinal.
            // RecoveryEnd is sent either way, and the return skips the waitForAck wiring below.
            if ((_hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.JudgeResult && _hasSequenceResult != 0)
                || _hasSequenceUri == NetworkBattleDefine.NetworkBattleURI.BattleFinish)
            {
                if (!_isPlayerSend)
                {
                    _networkBattleMgr.VfxMgr.RegisterSequentialVfx(
                        SequentialVfxPlayer.Create(
                            InstantVfx.Create(() =>
                            {
                                ToolboxGame.RealTimeNetworkAgent.OnAck += AckBattleFinish;
                                StartTimeOut(TIMEOUT_TIME, true);
                                //強制的にDBからBattleFinishが飛んできた時はTurnEndFinalからやり直してもらう
                                _networkBattleMgr.BattleFinishToTurnEndFinal(false);
                            })
                        )
                    );
                }

                _networkBattleMgr.NetworkSender.SendRecoveryEnd();
                return;
            }
            else if (isCheckTimeOutTurnEnd && _networkBattleMgr.BattlePlayer.IsSelfTurn &&
                TimeUtil.GetElapsedTime(_firstTime, _lastTime.AddSeconds(TimeNativePlugin.GetDeviceOperatingTime())) >= 80f)
            {// 1ターンプレイ中に80秒以上経過
                // Reached on the player's turn when the turn had already run at least 80 s,
                // measured from _firstTime to _lastTime plus the device operating time. Example: a
                // turn start at 0 s, a last action at 50 s and 35 s of operating time give 85 s. A
                // decided game rewinds to TurnEndFinal and sends JudgeResult after its ack;
                // otherwise RecoveryEnd waits for the TurnEnd ack.
                if (judgeResult != NetworkBattleReceiver.RESULT_CODE.NotFinish)
                {// 落ちた時にバトル終了状態だった場合
                    _networkBattleMgr.BattleFinishToTurnEndFinal(_networkBattleMgr.BattlePlayer.IsSelfTurn);
                    ToolboxGame.RealTimeNetworkAgent.OnAck += AckTurnEndFinalToRecoveryEnd;
                }
                else
                {//回復中に80秒以上経過 ターンエンドボタンを押しに行く
                    ToolboxGame.RealTimeNetworkAgent.OnAck += AckTurnEndToRecoveryEnd;
                }
            }
            else if (!isSendTurnEndAck)
            { // 回復時に新しい情報作って送るのはリアルタイムだけ	// ２回目の再開はやめたから再開完了を送る
                // In every other case, unless a TurnEnd ack is pending, RecoveryEnd goes out now.
                _networkBattleMgr.NetworkSender.SendRecoveryEnd();
            }

            // With waitForAck, OnCompleteRecovery fires on the next ack of any URI or after 10
            // seconds, whichever comes first; without it, it fires at once.
            if (waitForAck)
            {
                ToolboxGame.RealTimeNetworkAgent.OnAck += AckToComplete;
                StartTimeOut(TIMEOUT_TIME);
                return;
            }

            AckToComplete(null);
        }

        /// <summary>
        /// Each of these one-shot ack handlers ignores acks for other URIs and unsubscribes itself
        /// when its URI arrives, so it acts at most once; this one sends RecoveryEnd after the
        /// TurnEnd ack.
        /// </summary>
        private void AckTurnEndToRecoveryEnd(Dictionary<string, object> objs)
        {
            string uri = NetworkBattleGenericTool.FindDictionaryURI(objs);
            if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.TurnEnd])
            {
                ToolboxGame.RealTimeNetworkAgent.OnAck -= AckTurnEndToRecoveryEnd;
                _networkBattleMgr.NetworkSender.SendRecoveryEnd();
            }
        }

        /// <summary>
        /// Sends JudgeResult with the recovery battle-finish status once TurnEndFinal is acked.
        /// </summary>
        private void AckTurnEndFinalToRecoveryEnd(Dictionary<string, object> objs)
        {
            string uri = NetworkBattleGenericTool.FindDictionaryURI(objs);
            if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.TurnEndFinal])
            {
                ToolboxGame.RealTimeNetworkAgent.OnAck -= AckTurnEndFinalToRecoveryEnd;
                _networkBattleMgr.NetworkSender.SendJudgeResult(NetworkBattleSender.JUDGE_RESULT_STATUS.RecoveryBattleFinishToJudge);
            }
        }

        /// <summary>
        /// Two exits: with the opponent on an extra turn and still connected, the Judge ack itself
        /// ends recovery; otherwise RecoveryEnd waits for the TurnStart ack.
        /// </summary>
        private void AckTurnStartToRecoveryEnd(Dictionary<string, object> objs)
        {
            // 回復時に新しい情報作って送るのはリアルタイムだけ
            // 再開時にジャッジをおくりかえしていた時はACKを受け取らなくても再開終了を押す
            if (_networkBattleMgr.BattleEnemy.IsExtraTurn && !_isOpponentDisconnect
                && NetworkBattleGenericTool.FindDictionaryURI(objs) == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.Judge])
            {
                ToolboxGame.RealTimeNetworkAgent.OnAck -= AckTurnStartToRecoveryEnd;
                _networkBattleMgr.NetworkSender.SendRecoveryEnd();
                return;
            }

            string uri = NetworkBattleGenericTool.FindDictionaryURI(objs);
            if (uri == NetworkBattleDefine.NetworkURINames[NetworkBattleDefine.NetworkBattleURI.TurnStart])
            {
                ToolboxGame.RealTimeNetworkAgent.OnAck -= AckTurnStartToRecoveryEnd;
                _networkBattleMgr.NetworkSender.SendRecoveryEnd();
            }
        }

        /// <summary>
        /// Shared by the ack event and the timeout; stopping the timer and unsubscribing first
        /// keeps the two routes from raising OnCompleteRecovery twice.
        /// </summary>
        private void AckToComplete(Dictionary<string, object> objs)
        {
            StopTimeOut();
            ToolboxGame.RealTimeNetworkAgent.OnAck -= AckToComplete;
            OnCompleteRecovery.Call();
        }

        /// <summary>
        /// A special win takes precedence over deck-out. Otherwise, and only while the result
        /// screen is not yet shown, the side from GetBattlePlayer(isDeckoutWin) sends the shortage
        /// if it is short and its class wins on shortage; in all other cases, the side from
        /// GetBattlePlayer(!isDeckoutWin) sends it.
        /// </summary>
        private void CheckDeckoutResult(SequentialVfxPlayer afterRecoveryResultVfx, bool isDeckoutWin)
        {
            if (_networkBattleMgr._specialWinVfx != null)
            {
                this.RegisterSpecialWin(afterRecoveryResultVfx);
                return;
            }

            if (_networkBattleMgr != null && _networkBattleMgr.BattleResultControl != null && _networkBattleMgr.BattleResultControl.IsResultOn == false)
            {
                if (_networkBattleMgr.GetBattlePlayer(isDeckoutWin).IsShortageDeck && _networkBattleMgr.GetBattlePlayer(isDeckoutWin).Class.SkillApplyInformation.IsShortageDeckWin)
                {
                    afterRecoveryResultVfx.Register(SendDeckShortage(_networkBattleMgr.GetBattlePlayer(isDeckoutWin)));
                }
                else
                {
                    afterRecoveryResultVfx.Register(SendDeckShortage(_networkBattleMgr.GetBattlePlayer(!isDeckoutWin)));
                }
            }
        }

        /// <summary>
        /// Plays the stored special-win vfx, then echoes the last received data back when the
        /// opponent sent the final step.
        /// </summary>
        private void RegisterSpecialWin(SequentialVfxPlayer afterRecoveryResultVfx)
        {
            afterRecoveryResultVfx.Register(
                SequentialVfxPlayer.Create(
                    _networkBattleMgr._specialWinVfx,
                    InstantVfx.Create(() =>
                    {
                        if (!_isPlayerSend)
                        {
                            _networkBattleMgr.SendEchoRecovery(_networkBattleMgr._lastReceivedData);
                        }
                    })
                )
            );
        }

        /// <summary>
        /// Same completion as AckToComplete, but reached from the battle-finish subscription or its
        /// timeout.
        /// </summary>
        private void AckBattleFinish(Dictionary<string, object> objs)
        {
            StopTimeOut();
            ToolboxGame.RealTimeNetworkAgent.OnAck -= AckBattleFinish;
            OnCompleteRecovery.Call();
        }

        /// <summary>
        /// Restarts the clocks after network recovery. With a known turn start, the elapsed span is
        /// subtracted from the turn timer, so 30 s gone gives an offset of -30. The turn timer is
        /// skipped when a Judge case has already started a new turn.
        /// </summary>
        private void OpenRecovery(bool isSetTurnTimeoutTimer)
        {
            OnFinishRecoveryLogSync.Call();

            if (isFirstTimeSet)
            {
                _pastTime = TimeUtil.GetElapsedTime(_firstTime, _lastTime.AddSeconds(TimeNativePlugin.GetDeviceOperatingTime()));
            }

            if (isSetTurnTimeoutTimer)
            {
                _networkBattleMgr.RecoveryTimeOutSetting(-_pastTime, Data.BattleRecoveryInfo.IsMulliganEnd);
                _networkBattleMgr.SetTimeDecrementFlag(isTurnStartWithNoAction);
            }

            ToolboxGame.RealTimeNetworkAgent.StartPreparedStartTimer(_battleStartDate);
        }

        /// <summary>
        /// AI version of OpenRecovery, timing from saved start times instead of replayed message
        /// times.
        /// </summary>
        private void AIOpenRecovery(RecoveryOperationInfo aiBattleRecoveryData)
        {
            OnFinishRecoveryLogSync.Call();
            // DateTime.Now ticks are wrapped with a zero offset, so these Unix seconds follow the
            // local clock rather than UTC.
            var date = new DateTimeOffset(DateTime.Now.Ticks, new TimeSpan(0, 0, 0));
            var time = date.ToUnixTimeSeconds();

            // With a finished mulligan, the turn start time is used; otherwise the mulligan start
            // time is used, and 0 falls back to the opening start time. Example: now 1000 and
            // start 940 give 60 s elapsed, so the turn timer is offset by -60 and the start timer
            // is anchored 60 s before now.
            var startTime = aiBattleRecoveryData.SetupInfo.HasMulliganInfo 
                ? aiBattleRecoveryData.TurnStartTime 
                : aiBattleRecoveryData.MulliganStartTime;
            if (startTime == 0L) startTime = aiBattleRecoveryData.OpeningStartTime;

            // AIが相手の場合には直前がそのAIのターンのときしか始まらない
            if (!_networkBattleMgr.IsBattleEnd)
            {
                // Timer setup is skipped once the battle has ended.
                _networkBattleMgr.RecoveryTimeOutSetting(-(time - startTime), aiBattleRecoveryData.SetupInfo.HasMulliganInfo, startTime);
                _networkBattleMgr.SetTimeDecrementFlag(isTurnStartWithNoAction);
            }

            ToolboxGame.RealTimeNetworkAgent.StartPreparedStartTimer(DateTime.Now.AddSeconds(-(time - startTime)));
        }

        /// <summary>
        /// Loads the recorded local operations into dictionaries and replays them on a UIManager
        /// coroutine. The turn end button stays forced off and card touch stays blocked until the
        /// callback's code releases them. A file with no operations key opens the failure dialog
        /// and replays nothing.
        /// </summary>
        private void RecoveryCreateRegisterAction(System.Action callback)
        {
            if (jsonObject == null)
            {
                OnFinishRecoveryLogSync.Call();
                return;
            }

            if (!jsonObject.Keys.Contains(RECOVERY_KEY))
            {
                RecoveryManagerBase.OpenRecoveryFailedDialog();
                return;
            }

            var recovery = jsonObject[RECOVERY_KEY];
            var recoveryAry = new List<Dictionary<string, object>>();

            for (int i = 0; i < recovery.Count; i++)
            {
                var dict = new Dictionary<string, object>();
                foreach (string key in recovery[i].Keys)
                {
                    // abandoned_cards values are also copied into _mulliganList for a later
                    // mulligan operation; the key is still added to the dictionary.
                    if (key == MULLIGAN_ABANDON)
                    {
                        var mulliganAbandonCards = recovery[i][MULLIGAN_ABANDON];
                        for (int j = 0; j < mulliganAbandonCards.Count; j++)
                        {
                            _mulliganList.Add(mulliganAbandonCards[j]);
                        }
                    }

                    dict.Add(key, recovery[i][key]);
                }

                recoveryAry.Add(dict);
            }

            _networkBattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI._isButtonForcedOff = true;
            _networkBattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.DisableButton();
            // Only one input lock is created, even if this runs again.
            if (_canNotTouchCardVfx == null)
            {
                _canNotTouchCardVfx = new CanNotTouchCardVfx(true,false);
                _networkBattleMgr.VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
            }

            UIManager.GetInstance().StartCoroutine(StockRecoveryPlayer(recoveryAry, callback));
        }

        /// <summary>
        /// Applies the same input lock as RecoveryCreateRegisterAction without replaying anything;
        /// the callback runs immediately.
        /// </summary>
        private void AINetworkRecoveryCreateRegisterAction(System.Action callback)
        {
            _networkBattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI._isButtonForcedOff = true;
            _networkBattleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.DisableButton();
            if (_canNotTouchCardVfx == null)
            {
                _canNotTouchCardVfx = new CanNotTouchCardVfx(true, false);
                _networkBattleMgr.VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
            }
            callback.Call();
        }

        /// <summary>
        /// Replays recorded operations one per frame, skipping those whose seq is at or below
        /// Data.BattleRecoveryInfo.Pub_seq. Example: with Pub_seq 12 and operations 11, 12 and 13,
        /// only 13 runs; if even the last seq is covered, playIndex jumps to the end. Any exception
        /// aborts the rest, but the callback still runs.
        /// </summary>
        protected virtual IEnumerator StockRecoveryPlayer(List<Dictionary<string, object>> recoveryDictList, System.Action callback)
        {
            bool skipRecoveryData = true;

            if (skipRecoveryData && recoveryDictList.Count > 0 && Convert.ToInt32(recoveryDictList.Last()[SEQ_KEY].ToString()) <= Data.BattleRecoveryInfo.Pub_seq)
            {
                playIndex = recoveryDictList.Count;
            }

            // Each pass waits while the network agent exists and is not ready to play received
            // data.
            while (playIndex < recoveryDictList.Count)
            {
                if (skipRecoveryData && ToolboxGame.RealTimeNetworkAgent && !ToolboxGame.RealTimeNetworkAgent.IsPlayReceiveDataOk(null))
                {
                    yield return null;
                    continue;
                }

                try
                {
                    var recoverOperation = recoveryDictList[playIndex];
                    var skillTargets = new List<BattleCardBase>();
                    object jsonDataObject = null;
                    bool isTargetSelectSkill = false;
                    BattleCardBase selectPlayCard = null;
                    bool isMyCard = false;
                    bool isBurialRites = false;
                    bool isChoiceBrave = false;

                    if (Convert.ToInt32(recoverOperation[SEQ_KEY].ToString()) > Data.BattleRecoveryInfo.Pub_seq)
                    {
                        switch (recoverOperation[OPERATION_KEY].ToString())
                        {
                            // A choice-brave play skips the set vfx and passes the flag to
                            // PlayCard instead. Targets are resolved only when skill_target is
                            // present; otherwise PlayCard gets null.
                            case PLAY_KEY:
                                BattleCardBase playCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                isChoiceBrave = int.Parse(recoverOperation[IS_CHOICE_BRAVE_KEY].ToString()) == 1;
                                if (recoverOperation.ContainsKey(SKILL_TARGET_KEY))
                                {
                                    jsonDataObject = recoverOperation[SKILL_TARGET_KEY];
                                }

                                isTargetSelectSkill = (jsonDataObject != null);
                                VfxBase playVfx = !isChoiceBrave ? _networkBattleMgr.OperateMgr.InitSetCard(playCard, true, isTargetSelectSkill) : NullVfx.GetInstance();
                                skillTargets = CreateSkillTargetListFromJsonData(isTargetSelectSkill, jsonDataObject);
                                _networkBattleMgr.VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(playVfx, _networkBattleMgr.OperateMgr.PlayCard(playCard, true, skillTargets, isChoiceBrave: isChoiceBrave)));
                                break;
                            case ATTACK_KEY:
                                BattleCardBase attackCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                BattleCardBase targetCard = GetCardBaseByPrefix(recoverOperation[TARGET_KEY].ToString());
                                // The attack pair is registered before the attack vfx, so the
                                // attack selection control knows both cards.
                                RegisterPairToAttackSelectControl(attackCard, targetCard);
                                _networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.OperateMgr.Attack(attackCard, targetCard, true));
                                break;
                            case EVOLVE_KEY:
                                BattleCardBase evolveCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());

                                if (recoverOperation.ContainsKey(SKILL_TARGET_KEY))
                                {
                                    jsonDataObject = recoverOperation[SKILL_TARGET_KEY];
                                }

                                isTargetSelectSkill = (jsonDataObject != null);
                                skillTargets = CreateSkillTargetListFromJsonData(isTargetSelectSkill, jsonDataObject);
                                _networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.OperateMgr.EvolutionCard(evolveCard, true, skillTargets));
                                break;
                            // Skipped once the player's mulligan is marked ended, so a finished
                            // mulligan is not submitted twice.
                            case MULLIGAN_KEY:
                                if (!_networkBattleMgr.networkBattleData.isPlayerMulliganEnd)
                                {
                                    for (int i = 0; i < _mulliganList.Count; i++)
                                    {
                                        BattleCardBase mulliganCard = GetCardBaseByPrefix(_mulliganList[i].ToString());
                                        _networkBattleMgr.MulliganMgr.PlayerMlgCtrl.RegisterAbandonCard(mulliganCard);
                                    }

                                    _networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.MulliganMgr.Submit(_networkBattleMgr));
                                }
                                break;
                            case START_SELECT_KEY:
                                selectPlayCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                // In select operations, bool 1 marks the player's own card. Each
                                // operation is both sent through SendSelectSkill and recorded in
                                // that side's play-actions reflection.
                                isMyCard = int.Parse(recoverOperation[BOOL_KEY].ToString()) == 1;
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.StartSelect, _networkBattleMgr, selectPlayCard, isMyCard);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordSelectStart(selectPlayCard);
                                break;
                            case SELECT_KEY:
                                selectPlayCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                isMyCard = int.Parse(recoverOperation[BOOL_KEY].ToString()) == 1;
                                isBurialRites = int.Parse(recoverOperation[IS_BURIAL_RITE_KEY].ToString()) == 1;
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.SelectCard, _networkBattleMgr, selectPlayCard, isMyCard, isBurialRite: isBurialRites);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordSelectCard(selectPlayCard, isBurialRites);
                                break;
                            case COMP_SELECT_KEY:
                                selectPlayCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                isMyCard = int.Parse(recoverOperation[BOOL_KEY].ToString()) == 1;
                                isBurialRites = int.Parse(recoverOperation[IS_BURIAL_RITE_KEY].ToString()) == 1;
                                isChoiceBrave = int.Parse(recoverOperation[IS_CHOICE_BRAVE_KEY].ToString()) == 1;
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect, _networkBattleMgr, selectPlayCard, isMyCard, isBurialRite: isBurialRites, isChoiceBrave: isChoiceBrave);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordCompleteSelect(selectPlayCard, isBurialRites, isChoiceBrave);
                                break;
                            case CANCEL_SELECT_KEY:
                                isMyCard = int.Parse(recoverOperation[BOOL_KEY].ToString()) == 1;
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect, _networkBattleMgr, null, isMyCard);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordCancelSelect();
                                break;
                            case START_CHOICE_KEY:
                                selectPlayCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                isMyCard = int.Parse(recoverOperation[BOOL_KEY].ToString()) == 1;
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.StartChoiceSelect, _networkBattleMgr, selectPlayCard, isMyCard);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordStartChoiceSelect(selectPlayCard);
                                break;
                            case COMP_CHOICE_KEY:
                                selectPlayCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                isMyCard = int.Parse(recoverOperation[BOOL_KEY].ToString()) == 1;
                                if (recoverOperation.ContainsKey(SKILL_TARGET_KEY))
                                {
                                    jsonDataObject = recoverOperation[SKILL_TARGET_KEY];
                                }
                                isTargetSelectSkill = (jsonDataObject != null);
                                skillTargets = CreateSkillTargetListFromJsonData(isTargetSelectSkill, jsonDataObject);
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect, _networkBattleMgr, selectPlayCard, isMyCard, skillTargets);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordCompleteChoiceSelect(skillTargets.Select(c => c.CardId).ToList());
                                break;
                            case CANCEL_CHOICE_KEY:
                                isMyCard = int.Parse(recoverOperation[BOOL_KEY].ToString()) == 1;
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect, _networkBattleMgr, null, isMyCard);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordCancelChoice();
                                break;
                            case START_FUSION_KEY:
                                selectPlayCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.StartFusionSelect, _networkBattleMgr, selectPlayCard);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordStartFusion(selectPlayCard);
                                break;
                            case SELECT_FUSION_KEY:
                                selectPlayCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.SelectFusionIngredient, _networkBattleMgr, selectPlayCard, isMyCard);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordSelectFusion(selectPlayCard);
                                break;
                            case CANCEL_FUSION_KEY:
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect, _networkBattleMgr);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).RecordCancelSelect();
                                break;
                            case COMP_FUSION:
                                selectPlayCard = GetCardBaseByPrefix(recoverOperation[INDEX_KEY].ToString());
                                if (recoverOperation.ContainsKey(SKILL_TARGET_KEY))
                                {
                                    jsonDataObject = recoverOperation[SKILL_TARGET_KEY];
                                }
                                isTargetSelectSkill = (jsonDataObject != null);
                                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteFusionSelect, _networkBattleMgr, selectPlayCard);
                                skillTargets = CreateSkillTargetListFromJsonData(isTargetSelectSkill, jsonDataObject);

                                //選択画面をthrough
                                Wizard.Battle.View.Vfx.SequentialVfxPlayer fusion = Wizard.Battle.View.Vfx.SequentialVfxPlayer.Create(Wizard.Battle.View.Vfx.InstantVfx.Create(() => {
                                    // Bypasses the ingredient selection screen: the card's hand
                                    // info is hidden and its rotation reset, and it moves to the
                                    // play queue view. The chosen ingredients are shown, a 0.3 s
                                    // pause follows, then the fusion runs and the reflection data
                                    // is cleared.
                                    selectPlayCard.BattleCardView.HideHandCardInfo();
                                    selectPlayCard.BattleCardView.GameObject.transform.localEulerAngles = Wizard.Battle.Touch.FusionTargetSelectTouchProcessor.INIT_LOCAL_EULAR_ANGLE;
                                }));

                                fusion.Register(selectPlayCard.SelfBattlePlayer.BattleView.PlayQueueView.AddCardToViewVfx(selectPlayCard.BattleCardView,true,false));
                                
                                fusion.Register(new Wizard.Battle.View.Vfx.SkillSelectHandCardsVfx(skillTargets, Wizard.Battle.View.Vfx.SkillSelectHandCardsVfx.Kind.Default));
                                fusion.Register(Wizard.Battle.View.Vfx.WaitVfx.Create(FUSION_WAIT_TIME));
                                fusion.Register(_networkBattleMgr.OperateMgr.FusionCard(selectPlayCard, true, skillTargets));
                                _networkBattleMgr.VfxMgr.RegisterSequentialVfx(fusion);
                                _networkBattleMgr.OperateReceive.GetPlayActionsReflection(isMyCard).ClearData();
                                break;
                            case TURN_END_KEY:
                                // Turn end needs no action of its own here, only an empty step in
                                // the vfx queue.
                                _networkBattleMgr.VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => { })); // dummy
                                break;
                            // Unsupported operation names are logged and skipped; playIndex still
                            // advances.
                            default:
                                Debug.LogError("Auto test \"" + recoverOperation[OPERATION_KEY].ToString() + "\" is not supported.");
                                break;
                        }
                    }

                    playIndex++;
                }
                catch
                {
                    // The failing operation's name and index go to the trace log before aborting.
                    LocalLog.AccumulateTraceLog("Recovery: Failed to recover actions during disconnection. Force quit recovery. actionName:" + recoveryDictList[playIndex][OPERATION_KEY].ToString() + ", playIndex:" + playIndex);
                    callback.Call();
                    yield break;
                }

                yield return null;
            }

            callback.Call();
        }

        /// <summary>
        /// Returns null when the operation has no target selection; otherwise returns a list, which
        /// may be empty. Each entry is a side-prefixed string; one that resolves to no card is read
        /// as a card id, and if the card master has it, a transform card is created for that side.
        /// Example: "p3" with no player card at index 3 becomes card id 3 for the player.
        /// </summary>
        private List<BattleCardBase> CreateSkillTargetListFromJsonData(bool isTargetSelectSkill, object jsonDataObject)
        {
            if (!isTargetSelectSkill)
            {
                return null;
            }

            List<BattleCardBase> data = new List<BattleCardBase>();
            var jsonDataArray = jsonDataObject as IEnumerable;

            if (jsonDataArray != null)
            {
                foreach (var jsonData in jsonDataArray)
                {
                    string idxString = jsonData.ToString();
                    BattleCardBase battleCard = GetCardBaseByPrefix(idxString);

                    if (battleCard == null)
                    {
                        bool isMyCard = idxString.Contains("p");
                        int cardId = Convert.ToInt32(idxString.Replace(isMyCard ? "p" : "e", ""));

                        if (!CardMaster.GetInstanceForBattle().CardExists(cardId))
                        {
                            continue;
                        }

                        battleCard = _networkBattleMgr.CreateTransformCardRegisterVfx(null, cardId, isMyCard);
                    }

                    if (battleCard != null)
                    {
                        data.Add(battleCard);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Registers a card-select vfx for a single skill target string; an unresolved target
        /// registers nothing.
        /// </summary>
        private void RegisterTarget(Dictionary<string, object> jsonData, BattleCardBase actionCard)
        {
            if (jsonData.ContainsKey(SKILL_TARGET_KEY))
            {
                string idxString = jsonData[SKILL_TARGET_KEY].ToString();
                BattleCardBase targetCard = GetCardBaseByPrefix(idxString);

                if (targetCard != null)
                {
                    _networkBattleMgr.VfxMgr.RegisterSequentialVfx(_networkBattleMgr.OperateMgr.BattleCardSelect(actionCard, targetCard, true));
                }
            }
        }

        /// <summary>
        /// Resolves "p" or "e" followed by a number to the player's or enemy's card at that index,
        /// checking "p" first. A string with neither returns null, and a non-numeric remainder
        /// makes Convert.ToInt32 throw. Example: "e7" looks up index 7 on the enemy.
        /// </summary>
        private BattleCardBase GetCardBaseByPrefix(string idxString)
        {
            BattleCardBase ret = null;

            if (idxString.Contains("p"))
            {
                int idx = Convert.ToInt32(idxString.Replace("p", ""));

                ret = NetworkBattleGenericTool.GetIndexToCardBase(_networkBattleMgr, _networkBattleMgr.BattlePlayer, idx);
            }
            else if (idxString.Contains("e"))
            {
                int idx = Convert.ToInt32(idxString.Replace("e", ""));
                ret = NetworkBattleGenericTool.GetIndexToCardBase(_networkBattleMgr, _networkBattleMgr.BattleEnemy, idx);
            }

            return ret;
        }

        /// <summary>
        /// The target is marked ready when the attack selection control reports that its view
        /// cannot be translated; both cards must be non-null.
        /// </summary>
        private void RegisterPairToAttackSelectControl(BattleCardBase attackCard, BattleCardBase targetCard)
        {
            var attackPair = new AttackSelectControl.AttackPair(attackCard.BattleCardView, targetCard.BattleCardView);
            AttackSelectControl attackSelectControl = _networkBattleMgr.BattlePlayer.BattleView.AttackSelectControl;
            attackPair._attackTarget._isReady = !attackSelectControl.IsCardTranslatable(targetCard.BattleCardView);
            attackSelectControl.RegisterAttackPair(attackPair);
        }

        /// <summary>
        /// Returns the shortage vfx for the caller to queue, but rewinds to TurnEndFinal
        /// immediately, passing whether it is the player's turn.
        /// </summary>
        private VfxBase SendDeckShortage(BattlePlayerBase player)
        {
            var vfx = player.SendShortageDeck();
            _networkBattleMgr.BattleFinishToTurnEndFinal(_networkBattleMgr.BattlePlayer.IsSelfTurn);
            return vfx;
        }

        /// <summary>
        /// Restarting cancels any running timeout, so only one fires.
        /// </summary>
        private void StartTimeOut(int timer, bool isBattleFinish = false)
        {
            StopTimeOut();
            _timeOutCoroutine = UIManager.GetInstance().StartCoroutine(StartTimeOutCorutine(timer, isBattleFinish));
        }

        /// <summary>
        /// Counts seconds from absolute time until the limit passes, then calls the matching
        /// completion handler as if an ack with no data had arrived. Example: a 10 s timer with no
        /// ack calls AckToComplete(null) after 10 s.
        /// </summary>
        private IEnumerator StartTimeOutCorutine(int timer, bool isBattleFinish = false)
        {
            var oldTimer = TimeUtil.GetAbsoluteTime().Ticks;

            while (timer - NetworkUtility.GetTimeSpanSecond(oldTimer) > 0)
            {
                yield return null;
            }

            StopTimeOut();

            if (isBattleFinish)
            {
                AckBattleFinish(null);
            }
            else
            {
                AckToComplete(null);
            }
        }

        private void StopTimeOut()
        {
            if (_timeOutCoroutine != null)
            {
                UIManager.GetInstance().StopCoroutine(_timeOutCoroutine);
                _timeOutCoroutine = null;
            }
        }

        /// <summary>
        /// Reads the value as Unix time in microseconds; the double is truncated to long first.
        /// </summary>
        protected DateTime GetCulculateWaitTime(double time)
        {
            return TimeUtil.MicroTimeToFromUnixTime((long)time);
        }
        /// <summary>
        /// Compares a viewer id string with this player's viewer id; a non-numeric string makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public bool isOwner(string idStr)
        {
            if (System.Convert.ToInt32(idStr) == GameMgr.GetIns().GetNetworkUserInfoData().GetSelfViewerId())
                return true;

            return false;
        }
    }
}

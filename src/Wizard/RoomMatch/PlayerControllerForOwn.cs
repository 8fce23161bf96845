/*
 * Runs the local player's side of a room match. It fills the player record from the signed-in
 * user's profile, calls server APIs to create, enter, initialise, leave or close rooms, set decks
 * and make two-pick choices, and sends room messages over the real-time network agent. Many
 * actions take two steps: a public method emits a notification and sets IsEmitting, and the
 * matching base-class action runs only when OnAck receives the acknowledgement for that URI. Each
 * message that gets past EmitMsg's guards is recorded so EmitRetry can resend the latest one for a
 * URI. Leave, kick and close start a coroutine that shows a retry dialog after a wait, unless it
 * is stopped first.
 */
using Cute;
using CommonMessageBox;
using Network.LoungeServer.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.RoomMatch;
using Wizard.Scripts.Network.Data.Gathering.Server;
using Wizard.Scripts.Network.Data.TableData;
using Wizard.Scripts.Network.Data.TableData.Arena;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using System.Linq;
using FixedPoint;

namespace Wizard.RoomMatch
{
    public partial class PlayerControllerForOwn : PlayerController
    {
        /// <summary>
        /// Battle ID as a string, set from the result of the create, enter or initialise task, or
        /// through SetBattleId. It is sent as "battleId" in the Reenter, RoomCreate and RoomEntry
        /// payloads and is parsed to a number by GetBattleId.
        /// </summary>
        private string _battleID = null;
        /// <summary>
        /// オーナーが対戦画面遷移する際は送信を許容しない
        /// </summary>
        public bool IsEmitting { get; set; }
        /// <summary>
        /// Set once ExitRoom has emitted Leave. It is never cleared in this class.
        /// </summary>
        public bool IsEmitLeave { get; private set; }
        /// <summary>
        /// Set once CloseRoom has emitted Release. ForceKickRoom checks it and sends nothing after
        /// a release.
        /// </summary>
        public bool IsEmitRelease { get; private set; }

        /// <summary>EnterRoomを送っているか</summary>
        bool _isEmitedEnterRoom = false;

        /// <summary>
        /// 切断時に観戦者へデッキ情報を送信可能かどうか
        /// </summary>
        private bool IsEnableSendForWatch
        {
            // Only the room owner sends deck and draft information for watchers, so this simply
            // mirrors Target.IsOwner.
            get
            {
                if (!Target.IsOwner) return false;
                return true;
            }
        }

        /// <summary>
        /// True from SendMultiDeckRematch until ReceiveRematch clears it. If it is already true
        /// when another rematch is sent, a trace log entry is written.
        /// </summary>
        public bool IsSendRematch { get; private set; }
        /// <summary>
        /// Cleared when the escape-room or force-close coroutine starts and set by OnReceiveAlive.
        /// ForceCloseCoroutine checks it after each attempt so it can stop without force-closing
        /// the opponent.
        /// </summary>
        private bool _receiveAliveForDisconnect = false;

        /// <summary>ルーム切断時途中での再試行を行うまでの待機時間</summary>
        private const float FAILURE_RETRY_INTERVAL = 5f;

        // 切断検出ダイアログの表示コルーチン
        private Coroutine _escapeRoomWaitCoroutine = null;

        // 切断検出ダイアログ
        private DialogBase _escapeRoomDialog = null;
        /// <summary>
        /// Room data from a gathering auto-join, copied from the room controller in the
        /// constructor. When it is present in a gathering, CreateRoomServer and EnterRoomServer use
        /// its room IDs and make no API call. A tournament rule also makes
        /// EmitNotifyRoomCreateOrEnter send GatheringEntry.
        /// </summary>
        public GatheringAutoJoinTaskInfo GatheringAutoJoinTaskInfo = null;

        /// <summary>
        /// Returns -1 when no battle ID is held, for example before any create or enter task has
        /// finished. A non-numeric or out-of-range string makes long.Parse throw.
        /// </summary>
        public long GetBattleId()
        {
            if (string.IsNullOrEmpty(_battleID))
            {
                return -1L;
            }
            return long.Parse(_battleID);
        }

        //---------------------
        // Coroutines
        //---------------------
        /// <summary>切断検出用コルーチンと切断検出ダイアログの閉じる処理</summary>
        public void StopEscapeRoomReceiveCorutineAndCloseDialog()
        {
            // The coroutine runs on the UIManager instance, so it must be stopped there. Both
            // references are cleared so the next caller can start a fresh wait, and no second
            // dialog stacks on top of an old one.
            if (_escapeRoomWaitCoroutine != null)
            {
                UIManager.GetInstance().StopCoroutine(_escapeRoomWaitCoroutine);
                _escapeRoomWaitCoroutine = null;
            }
            if (_escapeRoomDialog != null)
            {
                _escapeRoomDialog.Close();
                _escapeRoomDialog = null;
            }
        }

        /// <summary>
        /// The base release runs first. The wait coroutine and dialog are then torn down so no
        /// disconnect dialog can appear after release, and dialog creation on the room dialog is
        /// allowed again.
        /// </summary>
        public override void Release()
        {
            base.Release();

            StopEscapeRoomReceiveCorutineAndCloseDialog();

            // PoolingForProcess用のプロセスを止める
            Cute.Toolbox.NetworkManager.StopConnectCoroutine();

            // フラグを戻す
            RoomConnectController.RoomDialog.PermissionDialogCreate = true;
        }

        /// <summary>
        /// Every message that gets past EmitMsg's guards is appended here with a copy of its
        /// top-level payload and the agent's last emit sequence number. EmitRetry takes entries out
        /// again. Init replaces the list, which drops the history from before a re-entry.
        /// </summary>
        private List<NetworkBattleSender.EmitData> _alreadyEmitList = new List<NetworkBattleSender.EmitData>();

        //-------------
        //--PlayerController-override
        //-------------
        public PlayerControllerForOwn(Player target, RoomConnectController room) : base(target, room)
        {
            // Copies the signed-in user's profile onto the player record. For two-pick the rank
            // starts as the highest rank across formats, but UpdateSelfRank then overwrites it
            // whenever the deck format is not Format.Max. For example, a two-pick room with format
            // Max keeps the all-format rank.
            target.Emblem = PlayerStaticData.UserEmblemID;
            target.Degree = PlayerStaticData.UserDegreeID;
            target.Country = PlayerStaticData.UserCountryCode;
            target.Name = PlayerStaticData.UserName;
            target.IsOfficialUser = PlayerStaticData.IsOfficialUserDisplay;
            target.ViewerId = PlayerStaticData.UserViewerID;
            if (room.IsTwoPick)
            {
                target.Rank = PlayerStaticData.UserRankHighAllFormat();
            }
            if (room.BattleParameterInstance.DeckFormat != Format.Max)
            {
                UpdateSelfRank();
            }
            target.DeckCreateNumber = 0;
            IsEmitting = false;
            GatheringAutoJoinTaskInfo = room.GatheringAutoJoinTaskInfo;
        }
        public override void Init(bool isRecovery)
        {
            // The emit history starts empty on every (re)entry. The Reenter message carries its
            // own ack callback, which routes a synthetic {"uri": Reenter} through OnAck. The
            // enum's ToString gives the name that Enum.TryParse reads back, so the result is
            // marked SUCCESS and IsEmitting is cleared.
            _alreadyEmitList = new List<NetworkBattleSender.EmitData>();
            var json = new Dictionary<string, object> { { "isRecovery", isRecovery }, { "battleId", _battleID } };
            EmitMsg(ROOM_URI.Reenter, json, () => OnAck(new Dictionary<string, object> { { "uri", ROOM_URI.Reenter } }), true);
        }

        public override void Ready()
        {
            // The ready flag is set at once, but base.Ready only runs when OnAck gets the
            // SetupComplete acknowledgement.
            Target.IsReadySend = true;
            EmitNotify(ROOM_URI.SetupComplete);
        }

        public override void CancelReady()
        {
            // Mirrors Ready: the flag drops now, and base.CancelReady waits for the SetupCancel
            // ack.
            Target.IsReadySend = false;
            EmitNotify(ROOM_URI.SetupCancel);
        }

        public override void CheckGatheringRoom()
        {
            EmitNotify(ROOM_URI.CheckGatheringRoom);
        }

        public override void SelectDeck(DeckData deck, bool isDefaultDeck)
        {
            // The selection is stored before the server call. base.SelectDeck only runs from the
            // API success callback, so on failure Target.SelectedDeck already holds the new deck
            // while the base state does not.
            Target.SelectedDeck = deck;
            void callback() => base.SelectDeck(deck, isDefaultDeck);
            // Deck format is tested before the multi-deck rule, so a Hof, Windfall or Avatar room
            // uses its own set-deck task even when the multi-deck rule is on.
            if (_roomConnectController.BattleParameterInstance.DeckFormat == Format.Hof)
            {
                var hofTask = new OpenRoomBattleSetDeckTaskHOF();
                hofTask.SetParameter(deck.GetDeckID());
                ConnectAPI(hofTask, callback);
            }
            else if (_roomConnectController.BattleParameterInstance.DeckFormat == Format.Windfall)
            {
                var windFallTask = new OpenRoomBattleSetDeckTaskWindFall();
                windFallTask.SetParameter(deck.GetDeckID());
                ConnectAPI(windFallTask, callback);
            }
            else if (_roomConnectController.BattleParameterInstance.DeckFormat == Format.Avatar)
            {
                var task = new OpenRoomBattleSetDeckTaskAvatar(_roomConnectController);
                task.SetParameter(deck.GetDeckID());
                ConnectAPI(task, callback);
            }
            else if (_roomConnectController.IsMultiDeckRule)
            {
                var setDeckTask = new OpenRoomBattleSetDeckTask(_roomConnectController);
                setDeckTask.SetParameter(deck.GetDeckID());
                ConnectAPI(setDeckTask, callback);
            }
            else
            {
                var setDeckTask = new OpenRoomBattleSetDeckTask(_roomConnectController);
                setDeckTask.SetParameter(deck.GetDeckID());
                ConnectAPI(setDeckTask, callback);
            }
        }
        public void SelectDeckForMutliDeck(DeckData deck, bool isDefaultDeck, Action apiEndAction)
        {
            // Outside the multi-deck rule this returns at once and apiEndAction is never invoked,
            // so callers must not rely on it to continue.
            if (!_roomConnectController.IsMultiDeckRule)
            {
                return;
            }
            var setDeckTask = new OpenRoomBattleSetDeckTask(_roomConnectController);
            setDeckTask.SetParameter(deck.GetDeckID());
            // apiEndAction runs after base.SelectDeck, so the base selection state is already in
            // place when the caller resumes.
            ConnectAPI(setDeckTask, () =>
            {
                base.SelectDeck(deck, isDefaultDeck);
                apiEndAction();
            });
        }
        public override void SelectDeckOpen()
        {
            // Two-pick emits nothing here, so no DeckSelect ack reaches OnAck and
            // base.SelectDeckOpen is not run on this path. Only the deck-create counter is reset.
            if (_roomConnectController.IsTwoPick)
            {
                Target.DeckCreateNumber = 0;
            }
            else
            {
                EmitNotify(ROOM_URI.DeckSelect);
            }
        }
        public override void SelectDeckClose()
        {
            // base.SelectDeckClose is deferred to OnAck for DeckConfirm.
            EmitNotify(ROOM_URI.DeckConfirm);
        }

        public void FirstTurnSelect(int type)
        {
            // The turn choice is sent as a plain message without EmitNotify, so IsEmitting is left
            // unchanged.
            var data = new Dictionary<string, object>
            {
                { "turnSelect", type }
            };
            EmitMsg(ROOM_URI.TurnSelect, data);
        }
        public override void CreateRoomServer(RoomConnectController room)
        {
            // Value sent as the server's battleType. It stays 1 unless one of the branches below
            // matches. For example, OpenRoom with a Bo1 rule, or a rule not listed, keeps 1.
            int battleType = 1;

            // マルチデッキ履歴用
            room.OwnCtrl.Target.WinCount = 0;
            room.OppoCtrl.Target.WinCount = 0;
            UpdateSelfRank();

            // GatheringRoomの場合はAPIでルーム作成をしない
            if (_roomConnectController.IsGathering && GatheringAutoJoinTaskInfo != null) 
            {
                _roomConnectController.RoomID = GatheringAutoJoinTaskInfo.RoomId;
                _roomConnectController.DisplayRoomID = GatheringAutoJoinTaskInfo.DisplayRoomId;
                _roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
                return;
            }

            /*
             * 複合ルールの時は battleType のPARAMを送らないと
             * サーバーで対戦回数管理されないため少数派のほうに
             * あわせた
             * ちなみに部屋ロビーは常にBo1 参照しているところ全て変えれないので
             * パラメータで適用させる
             */
            switch (_roomConnectController.BattleParameterInstance.BattleType)
            {
                case NetworkDefine.ServerBattleType.OpenRoom:
                    {
                        if (_roomConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo1)
                        {
                            battleType = 1;
                        }
                        else if (_roomConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo3)
                        {
                            battleType = 4;
                        }
                        else if (_roomConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo5)
                        {
                            battleType = 5;
                        }
                        break;
                    }
                // In this two-pick branch the Cube format is checked before back draft, and back
                // draft before the Normal format's best-of rule. For example, Normal with Bo3
                // gives 8, Cube with Bo3 gives 6, and a Normal format with no listed rule stays 1.
                case NetworkDefine.ServerBattleType.TwoPick:
                case NetworkDefine.ServerBattleType.RoomTwoPick:
                    {
                        if (_roomConnectController.BattleParameterInstance.TwoPickFormat == TwoPickFormat.Cube)
                        {
                            battleType = 6;
                        }
                        else if (_roomConnectController.BattleParameterInstance.IsBackDraft)
                        {
                            battleType = 3;
                        }
                        else if (_roomConnectController.BattleParameterInstance.TwoPickFormat == TwoPickFormat.Normal)
                        {
                            if (_roomConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo3)
                            {
                                battleType = 8;
                            }
                            else if (_roomConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo5)
                            {
                                battleType = 9;
                            }
                            else if (_roomConnectController.BattleParameterInstance.Rule == RoomConnectController.BattleRule.Bo1)
                            {
                                battleType = 2;
                            }
                        }
                        break;
                    }
            }
            // The deck format check runs after the switch and overrides whatever the switch chose.
            // For example, an OpenRoom Bo3 room in Hof format sends 7, not 4.
            if (room.BattleParameterInstance.DeckFormat == Format.Hof)
            {
                battleType = 7;
            }
            else if (room.BattleParameterInstance.DeckFormat == Format.Windfall)
            {
                battleType = 10;
            }

            BaseRoomBattleCreateRoomTask task = null;
            // Only the convention and open-room tasks receive the computed battleType. The
            // gathering create task is built from the room alone.
            if (_roomConnectController.IsConvention)
            {
                ConventionRoomBattleCreateRoomTask conventionTask = new ConventionRoomBattleCreateRoomTask(room);
                conventionTask.SetParameter(room.ConventionInfo.Id, battleType, 1, room.IsConventionRematchEnable);
                task = conventionTask;

            }
            else if (_roomConnectController.IsGathering)
            {
                task = new GatheringRoomCreateRoomTask(room);
            }
            else
            {
                OpenRoomBattleCreateRoomTask roomTask = new OpenRoomBattleCreateRoomTask(room);
                roomTask.SetParameter(
                    _roomConnectController.BattleParameterInstance
                    , System.Convert.ToInt32(_roomConnectController.IsPermitFriendWatch)
                    , System.Convert.ToInt32(_roomConnectController.IsPermitGuildWatch)
                    , _roomConnectController.IsGuildChatPost
                    );
                task = roomTask;
            }

            // The in-progress flag is cleared only in the success callback, so after a failed call
            // it stays set.
            _isWhileCreateOrEnterRoomServer = true;
            ConnectAPI(task, () =>
            {
                _battleID = task.BattleID;
                _roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
                _isWhileCreateOrEnterRoomServer = false;
            });
        }

        public override void CreateRoomBattleServer(RoomConnectController room)
        {
            var param = new Dictionary<string, object>();
            // The create notification carries the battle ID returned by CreateRoomServer's task,
            // so that task must have finished first.
            param["battleId"] = _battleID;
            EmitNotifyRoomCreateOrEnter(ROOM_URI.RoomCreate, param);
        }

        public void SetBattleId(string battleId)
        {
            _battleID = battleId;
        }
        /// <summary>
        /// 切断時にデッキを送るための関数：オーナーの場合
        /// </summary>
        public void SendDeckInfoForWatch(DeckData deck)
        {
            //まずはオーナー分を処理する
            if (!Target.IsOwner) return;
            // Duplicates the owner check in SendDraftChoiceDeckForWatch. A guest therefore returns
            // here before anything is built.
            SendOwnerChoiceDeckForWatch(deck);
        }

        public override void EnterRoomServer(string roomId)
        {
            // gatheringなら通信せずに取ってきたルーム情報を使用する
            if (_roomConnectController.IsGathering && GatheringAutoJoinTaskInfo != null)
            {
                   // Same shortcut as in CreateRoomServer, but EnterRoomSuccess still runs with
                   // the enter task stored in the auto-join data, so the opponent and rule data
                   // come from that earlier call.
                   _roomConnectController.RoomID = GatheringAutoJoinTaskInfo.RoomId;
                   _roomConnectController.DisplayRoomID = GatheringAutoJoinTaskInfo.DisplayRoomId;
                   _roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
                   EnterRoomSuccess(GatheringAutoJoinTaskInfo.BaseRoomBattleEnterRoomTask);
                   return;
            }

            // The requested ID is stored first. The convention and gathering paths later replace
            // it with the ID the server returns.
            _roomConnectController.RoomID = roomId;
            BaseRoomBattleEnterRoomTask task = null;
            ConventionRoomBattleEnterRoomTask conventionTask = null;
            GatheringRoomEnterRoomTask gatheringTask = null;
            if (_roomConnectController.IsConvention)
            {
                conventionTask = new ConventionRoomBattleEnterRoomTask();
                task = conventionTask;

                conventionTask.SetParameter(roomId, _roomConnectController.ConventionInfo.Id);
            }
            else if (_roomConnectController.IsGathering)
            {
                gatheringTask = new GatheringRoomEnterRoomTask();
                task = gatheringTask;
                gatheringTask.SetParameter(roomId);
            }
            else
            {
                OpenRoomBattleEnterRoomTask roomTask = new OpenRoomBattleEnterRoomTask();
                task = roomTask;
                roomTask.SetParameter(roomId);
            }
            _isWhileCreateOrEnterRoomServer = true;
            ConnectAPI(task, () =>
            {
                // A result_reason of 0 means success here. Any other value is cast straight to
                // ConnectRoomResult, and no opponent data is applied.
                if (task.result_reason == 0)
                {
                    _battleID = task.BattleID;
                    if (_roomConnectController.IsConvention)
                    {
                        // Convention rooms make one more deck-info call before the entry is
                        // finalised. The outer in-progress flag is cleared as soon as this
                        // callback returns, which is before that nested call completes.
                        DeckConventionInfoTask ssTask = new DeckConventionInfoTask();
                        ssTask.SetParameter(0, _roomConnectController.ConventionInfo, null);
                        _roomConnectController.RoomID = conventionTask.RoomID;
                        _roomConnectController.DisplayRoomID = conventionTask.DisplayRoomID;
                        ConnectAPI(ssTask, () =>
                        {
                            EnterRoomSuccess(task);
                        });
                    }
                    else if (_roomConnectController.IsGathering)
                    {
                        _roomConnectController.RoomID = gatheringTask.RoomId;
                        _roomConnectController.DisplayRoomID = gatheringTask.DisplayRoomId;
                        EnterRoomSuccess(task);
                    }
                    else
                    {
                        EnterRoomSuccess(task);
                    }
                }
                else
                {
                    _roomConnectController.ConnectRoomResultType = (RoomConnectController.ConnectRoomResult)task.result_reason;
                }
                _isWhileCreateOrEnterRoomServer = false;
            });
        }

        private void UpdateSelfRank()
        {
            // Picks either the all-format high rank or the rank for the room's current deck
            // format. It is called again after entry because the server's battle parameters can
            // change the format.
            if (_roomConnectController.IsShowHighRankFormat)
            {
                Target.Rank = PlayerStaticData.UserRankHighAllFormat();
            }
            else
            {
                Target.Rank = PlayerStaticData.UserRank(_roomConnectController.BattleParameterInstance.DeckFormat);
            }
        }

        private void EnterRoomSuccess(BaseRoomBattleEnterRoomTask task)
        {
            // The result is read again from the task, so a gathering auto-join whose stored task
            // failed still stops here, even though EnterRoomServer had set SUCCESS.
            _roomConnectController.ConnectRoomResultType = (RoomConnectController.ConnectRoomResult)task.result_reason;
            if (_roomConnectController.ConnectRoomResultType != RoomConnectController.ConnectRoomResult.SUCCESS)
            {
                return;
            }

            // Copies the opponent's profile and the guild flags from the enter response onto the
            // two controllers' player records. Both controllers must already exist on the room
            // controller.
            _roomConnectController.OppoCtrl.Target.ViewerId = task.viewerId;
            _roomConnectController.OppoCtrl.Target.IsFriend = task.isFriend;
            _roomConnectController.OppoCtrl.Target.IsSameGuildMember = task.IsSameGuildMember;
            _roomConnectController.OppoCtrl.Target.IsJoinGuild = task.IsJoinGuildOpponent;
            _roomConnectController.OwnCtrl.Target.IsJoinGuild = task.IsJoinGuildOwn;
            _roomConnectController.OppoCtrl.Target.Name = task.userName;
            _roomConnectController.OppoCtrl.Target.Emblem = task.emblemId;
            _roomConnectController.OppoCtrl.Target.Degree  = task.degreeId;
            _roomConnectController.OppoCtrl.Target.Country = task.countryCode;
            _roomConnectController.OppoCtrl.Target.BattlePoint = task.battlePoint;
            _roomConnectController.OppoCtrl.Target.Rank = task.rank;
            _roomConnectController.OppoCtrl.Target.HighFormatRank = task.HighFormatRank;
            _roomConnectController.OppoCtrl.Target.IsOfficialUser = task.IsOfficialUser;
            _roomConnectController.BattleParameterInstance.SetBattleParameter(task.BattleParameterInstance);

            _roomConnectController.IsEnableGuildInviteButton = task.IsEnableInviteGuild;
            _roomConnectController.CanUseNonPossessionCard = task.CanUseNonPossessionCard;
            // Format.Max in the response leaves the global current format unchanged.
            if (task.BattleParameterInstance.DeckFormat != Format.Max)
            {
                Data.CurrentFormat = task.BattleParameterInstance.DeckFormat;
            }
            (_roomConnectController.MatchingClass as Matching_Room).SetBattleParameter(task.BattleParameterInstance);

            UpdateSelfRank();
            // The node server URL is set before any base entry runs, so the real-time connection
            // uses the server named in this response.
            Cute.CustomPreference.SetNodeServerURL(task.node_server_url);
            // The first successful entry only sets the flag. base.EnterRoomServer runs only on
            // later successful entries. For example, a second EnterRoomServer call in the same
            // room is the first to reach the base method.
            if (_isEmitedEnterRoom)
            {
                base.EnterRoomServer(_roomConnectController.RoomID);
            }
            _isEmitedEnterRoom = true;
            // A guest in a two-pick multi-deck room clears its battle history with the server. No
            // callback is passed, so nothing waits for that call.
            if (_roomConnectController.IsTwoPick && _roomConnectController.IsMultiDeckRule)
            {
                if (!_roomConnectController.OwnCtrl.Target.IsOwner)
                {
                    var resetTask = new OpenRoomBattleResetHistoryTask(_roomConnectController);
                    resetTask.SetParameter(true);
                    ConnectAPI(resetTask, null);
                }
            }
        }

        public void RecoverRoomSuccess(OpenRoomBattleGetRecoveryParamTask task)
        {
            _roomConnectController.IsEnableGuildInviteButton = task.IsEnableGuildInviteButton;
            // 勝利数戻し
            _roomConnectController.OwnCtrl.ReceiveWinCount(task.OwnerWin, task.GuestWin);
            _roomConnectController.OppoCtrl.ReceiveWinCount(task.OwnerWin, task.GuestWin);

            // 相手が離脱していなければ相手情報をセット
            if (task.IsEnableOpponentInfo)
            {
                var info = task.OpponentInfo;
                _roomConnectController.OppoCtrl.Target.ViewerId = info.ViewerId;
                _roomConnectController.OppoCtrl.Target.IsFriend = task.OpponentIsFriend;
                _roomConnectController.OppoCtrl.Target.IsSameGuildMember = task.OpponentIsSameGuildMember;
                _roomConnectController.OppoCtrl.Target.IsJoinGuild = task.OpponentIsJoinGuild;
                _roomConnectController.OwnCtrl.Target.IsJoinGuild = task.OwnIsJoingGuild;
                _roomConnectController.OppoCtrl.Target.Name = info.Name;
                _roomConnectController.OppoCtrl.Target.Emblem = info.EmblemId;
                _roomConnectController.OppoCtrl.Target.Degree = info.DegreeId;
                _roomConnectController.OppoCtrl.Target.Country = info.CountryCode;
                _roomConnectController.OppoCtrl.Target.BattlePoint = info.BattlePoint;
                _roomConnectController.OppoCtrl.Target.Rank = info.Rank;
                _roomConnectController.OppoCtrl.Target.HighFormatRank = info.HighFormatRank;
                _roomConnectController.OppoCtrl.Target.IsOfficialUser = info.IsOfficialUser;
                //対戦ルールに関する情報
                _roomConnectController.BattleParameterInstance = task.BattleParameterInstance;
            }
        }

        public override void InitilizeRoomBattleServer(string roomId)
        {
            _roomConnectController.RoomID = roomId;
            // The flag stays set until the success callback runs.
            _isWhileInitializeRoomBattleServer = true;
            var task = new OpenRoomInitilizeRoomBattle(_roomConnectController);
            task.SetParameter(roomId);
            ConnectAPI(task, () =>
            {
                _battleID = task.BattleID;
                _roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
                _isWhileInitializeRoomBattleServer = false;
                _roomConnectController.IsTournamentSettled = task.IsTournamentSettled;
                var own = _roomConnectController.OwnCtrl;
                var oppo = _roomConnectController.OppoCtrl;
                // The win-class lists are cleared first, so when no result map comes back both
                // lists stay null rather than keeping old data.
                own.Target.MultiDeckWinClassList = null;
                oppo.Target.MultiDeckWinClassList = null;
                if (task.ResultMapPlayer != null)
                {
                    own.Target.MultiDeckBattleHistory = task.ResultMapPlayer;
                    oppo.Target.MultiDeckBattleHistory = task.ResultMapEnemy;
                    // Each player's list is built from its own map but keyed by the other player's
                    // viewer ID: the own map uses the opponent's ID and the opponent's map uses
                    // the signed-in user's ID.
                    own.Target.MultiDeckWinClassList = ConvertResultMap(task.ResultMapPlayer, oppo.Target.ViewerId);
                    oppo.Target.MultiDeckWinClassList = ConvertResultMap(task.ResultMapEnemy, PlayerStaticData.UserViewerID);
                }
                // After initialisation the ready flag is reset, so the player has to send Ready
                // again.
                own.Target.IsReadySend = false;
            });
        }

        /// <summary>
        /// マルチデッキにおける勝利クラスリスト生成
        /// </summary>
        /// <param name="targetViewerId">取得対象プレイヤーのviewerId</param>
        public static List<int> ConvertResultMap(Dictionary<int, List<InitializeRoomBattle.Result>> resultMap, int targetViewerId)
        {
            // Looks up the entries for one viewer ID and keeps the class ID of each win, in order.
            // For example, the entries [Win/3, Lose/5, Win/1] give [3, 1]. An ID that is not
            // present gives an empty list, and a null map throws at ContainsKey.
            if (!resultMap.ContainsKey(targetViewerId))
            {
                return new List<int>();
            }
            var winClassIds = new List<int>();
            foreach (InitializeRoomBattle.Result result in resultMap[targetViewerId])
            {
                if (result._result != EventBattleResult.Win)
                {
                    continue;
                }
                winClassIds.Add(result._classId);
            }
            return winClassIds;
        }

        private static Dictionary<string, object> CreateSendDeckParameter(DeckData deckData)
        {
            // "classId", "charaId" and "sleeveId" are always sent. "subclassId" is added only for
            // Crossover decks, and "rotationId" only when the deck has a non-empty rotation ID.
            var deckDataList = new Dictionary<string, object>
            {
                {"classId", deckData.GetDeckClassID()},
            };
            if (deckData.Format == Format.Crossover)
            {
                deckDataList.Add("subclassId", deckData.GetDeckSubClassID());
            }
            deckDataList.Add("charaId", deckData.GetSkinId(false));
            deckDataList.Add("sleeveId", deckData.GetDeckSleeveID());
            var groupId = deckData.MyRotationId;
            if (!string.IsNullOrEmpty(groupId))
            {
                deckDataList.Add("rotationId", groupId);
            }
            return deckDataList;
        }

        public void SendOwnerChoiceDeckForWatch(DeckData deck)
        {
            // Wraps the one deck as an array so it goes through the same parallel-array format as
            // draft decks.
            var decks = new DeckData[] { deck };
            SendDraftChoiceDeckForWatch(decks);
        }

        public void SendDraftChoiceDeckForWatch(DeckData[] deck)
        {
            // Only the owner sends watcher deck data. A guest returns before anything is built or
            // emitted.
            if (!Target.IsOwner) return;

            var dataList = new Dictionary<string, object>();
            var deckInfo = new Dictionary<string, object>();
            dataList["deckInfo"] = deckInfo;
            // The three arrays run in parallel by deck index. For two decks, cardIds holds
            // [cards0, cards1], and skinId and classId each hold two matching entries. An empty
            // array sends three empty arrays.
            var cardIdList = new List<int>[deck.Length];
            var skinIdList = new int[deck.Length];
            var classIdList = new int[deck.Length];
            for (var i = 0; i < deck.Length; i++)
            {
                cardIdList[i] = deck[i].GetCardIdList();
                skinIdList[i] = deck[i].GetSkinId(false);
                classIdList[i] = deck[i].GetDeckClassID();
            }
            deckInfo["cardIds"] = cardIdList;
            deckInfo["skinId"] = skinIdList;
            deckInfo["classId"] = classIdList;

            // Chaos rooms also send the selected chaos ID from the shared two-pick info.
            if (_roomConnectController.IsChaosFormat)
            {
                deckInfo["chaosId"] = Data.RoomTwoPickInfo.CandidateChaos.SelectedChaosId;
            }
            EmitMsg(ROOM_URI.DeckNotify, dataList);
        }

        public void SendOpponentResetForWatch()
        {
            // Watcher updates are owner-only, as in the other ...ForWatch senders.
            if (IsEnableSendForWatch == false) return;
            SendRoomNotify("draftDeckReset");
        }
        private void SendRoomNotify(string notifyMsg)
        {
            var dataList = new Dictionary<string, object>();
            var notifyDic = new Dictionary<string, object>();
            // The notify name is the key and 0 its value, inside a "notify" object, the same
            // layout EmitRetry2PickDeckCreate builds by hand.
            notifyDic[notifyMsg] = 0;
            dataList["notify"] = notifyDic;
            EmitMsg(ROOM_URI.RoomNotify, dataList);
        }

        public override void EnterRoomBattleServer()
        {
            // isFriend is sent as 1 or 0, while the guild fields go out as booleans.
            var isFriend = 0;
            if (_roomConnectController.OppoCtrl.Target.IsFriend)
            {
                isFriend = 1;
            }
            var json = new Dictionary<string, object>
            {
                { "isFriend", isFriend },
            };
            json["isGuildMember"] = _roomConnectController.OppoCtrl.Target.IsSameGuildMember;
            json["isGuildJoined"] = _roomConnectController.OwnCtrl.Target.IsJoinGuild;
            json["battleId"] = _battleID;
            EmitNotifyRoomCreateOrEnter(ROOM_URI.RoomEntry, json);
        }

        public override void ExitRoom(string roomId)
        {
            // The roomId argument is not used. The leave is sent at once, and the retry passes an
            // empty string because the ID is ignored anyway.
            IsEmitLeave = true;
            EmitNotify(ROOM_URI.Leave);

            void onRetry() => ExitRoom("");

            // Any earlier wait is stopped before a new one starts, so only one escape-room
            // coroutine and dialog exist at a time.
            StopEscapeRoomReceiveCorutineAndCloseDialog();
            _escapeRoomWaitCoroutine = UIManager.GetInstance().StartCoroutine(EscapeRoomReceiveCoroutine(onRetry));
        }

        protected override void CloseOrExitRoomBeforeInitializeRoomBattleServer()
        {
            // A non-tournament owner closes the room: CloseRoom emits Release, and the close API's
            // success runs ReleaseRoom, which is base.CloseRoom. A guest or tournament owner
            // leaves instead through the emit and the leave API.
            if (Target.IsOwner == true && !_roomConnectController.RoomUIClass.IsTournament)
            {
                CloseRoom();
                var Task = new OpenRoomBattleCloseRoomTask(_roomConnectController);
                ConnectAPI(Task, ReleaseRoom);
            }
            else
            {
                ExitRoom(_roomConnectController.RoomID);
                PlayExitRoom();
            }
            // This stops the wait coroutine that CloseRoom or ExitRoom has just started, so on
            // this path no disconnect dialog appears.
            StopEscapeRoomReceiveCorutineAndCloseDialog();
        }

        private IEnumerator EscapeRoomReceiveCoroutine(Action onRetry)
        {
            // Cleared at the start of every wait. This coroutine does not read it again.
            _receiveAliveForDisconnect = false;

            // 通信可能な間は一定時間待つ
            for (float timer = 0; timer < FAILURE_RETRY_INTERVAL && Application.internetReachability != NetworkReachability.NotReachable; timer += Time.deltaTime)
            {
                yield return null;
            }
            {
                // If the room scene instance is gone, no dialog is shown.
                if (RoomBase.GetInstance() == null)
                {
                    yield break;
                }
            }

            // Stored in the field so StopEscapeRoomReceiveCorutineAndCloseDialog can close it.
            // Button 1 repeats the original action through onRetry, and button 2 performs a
            // software reset.
            _escapeRoomDialog = UIManager.GetInstance().CreateDialogClose();
            _escapeRoomDialog.SetFadeButtonEnabled(false);
            _escapeRoomDialog.SetSize(DialogBase.Size.M);
            _escapeRoomDialog.SetTitleLabel(Data.SystemText.Get("ErrorHeader_0012"));
            _escapeRoomDialog.SetText(Data.SystemText.Get("Error_0012"), false);
            _escapeRoomDialog.AddButton(DialogBase.ButtonType.BackToTitle);
            _escapeRoomDialog.AddButton(DialogBase.ButtonType.OK);
            _escapeRoomDialog.onPushButton1 = () =>
            {
                onRetry.Call();
            };
            _escapeRoomDialog.onPushButton2 = () =>
            {
                SoftwareReset.exec(null);
            };
            _escapeRoomDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            _escapeRoomDialog.SetButtonText(Data.SystemText.Get("System_0012"), Data.SystemText.Get("System_0006"));
        }

        public void PlayExitRoom()
        {
            // The base exit only runs after the leave API succeeds.
            var Task = new OpenRoomBattleLeaveRoomTask(_roomConnectController);
            Task.SetParameter(_roomConnectController.RoomID);
            ConnectAPI(Task, () =>
            {
                base.ExitRoom(_roomConnectController.RoomID);
            });
        }

        public override void KickRoom()
        {
            // Does nothing when there is no opponent. The timeout callback is turned off before
            // the kick is emitted, and the same wait-and-retry coroutine as leave and close is
            // started.
            if (RoomBase.GetInstance().IsExistOppo)
            {
                _roomConnectController.NetworkAgent.SetEnableTimeOutCallBack(false);
                EmitNotify(ROOM_URI.Kick);

                void onRetry() => KickRoom();

                StopEscapeRoomReceiveCorutineAndCloseDialog();
                _escapeRoomWaitCoroutine = UIManager.GetInstance().StartCoroutine(EscapeRoomReceiveCoroutine(onRetry));
            }
        }

        public void PlayKick()
        {
            // The opponent's kick handling runs before the base kick.
            _roomConnectController.OppoCtrl.OnKick();
            base.KickRoom();
        }

        public override void ForceKickRoom()
        {
            // Once Release has been emitted, a forced kick is no longer sent.
            if (IsEmitRelease)
            {
                return;
            }
            var json = new Dictionary<string, object>
            {
                {"isForce", true }
            };
            EmitNotify(ROOM_URI.Kick, json);
        }

        public void OnReceiveAlive()
        {
            // Lets ForceCloseCoroutine stop retrying without force-closing the opponent.
            _receiveAliveForDisconnect = true;
        }
        /// <summary>
        /// ルームから退出する。
        /// サーバーからの返答を待たずに画面遷移が行われてしまうことを防ぐためにコルーチンを用いて返答を待つ。
        /// </summary>
        public override void CloseRoom()
        {
            // The flag is set before the emit, so ForceKickRoom is suppressed from this point on.
            IsEmitRelease = true;
            EmitNotify(ROOM_URI.Release);

            void onRetry() => CloseRoom();

            StopEscapeRoomReceiveCorutineAndCloseDialog();
            _escapeRoomWaitCoroutine = UIManager.GetInstance().StartCoroutine(EscapeRoomReceiveCoroutine(onRetry));
        }

        public void ReleaseRoom()
        {
            // The base close, run as the close API's success callback in
            // CloseOrExitRoomBeforeInitializeRoomBattleServer.
            base.CloseRoom();
        }

        public bool IsDoneForceClose { get; set; }

        public override void ForceCloseRoom()
        {
            // Sends the forced release and does not wait for an ack.
            EmitNotify(ROOM_URI.ForceRelease);
        }

        public void StartForceCloseRoom()
        {

            // Runs on UIManager, so it keeps going independently of this object. No handle is
            // kept, and StopEscapeRoomReceiveCorutineAndCloseDialog does not stop it.
            UIManager.GetInstance().StartCoroutine(ForceCloseCoroutine());
        }

        public void OwnerForcecloseRoom()
        {
            _roomConnectController.OppoCtrl.ForceCloseRoom();
        }

        /// <summary>
        /// Calls the force-close API until it succeeds, waiting 10 seconds after each failure. For
        /// example: a failure, a 10-second wait, then a success leads to OppoCtrl.ForceCloseRoom.
        /// If OnReceiveAlive fires during those attempts, the coroutine ends at the next check and
        /// the opponent is not force-closed.
        /// </summary>
        private IEnumerator ForceCloseCoroutine()
        {
            var needLoop = true;
            _receiveAliveForDisconnect = false;

            while (needLoop)
            {

                var task = new OpenRoomBattleForceCloseRoomTask(_roomConnectController);
                var finishAPI = false;

                // The local function sets the flag that the polling loop below waits on, one frame
                // at a time.
                void call() => finishAPI = true;

                ConnectAPI(task, call);

                while (finishAPI == false)
                {
                    yield return null;
                }

                if (task.IsSuccess == true)
                {
                    needLoop = false;
                }
                else
                {
                    yield return new WaitForSeconds(10f);
                }

                // Checked after both success and failure, so an alive signal that arrives during
                // the last successful attempt still skips the final force close.
                if (_receiveAliveForDisconnect)
                {
                    yield break;
                }
            }
            _roomConnectController.OppoCtrl.ForceCloseRoom();
        }

        public override void Emote(int id)
        {
            var json = new Dictionary<string, object>
            {
                { "stamp", id.ToString()},
            };
            // Stamps are sent without an ack and bypass EmitMsg's ready-complete guard. base.Emote
            // runs at once, not through OnAck.
            EmitMsg(ROOM_URI.ChatStamp, json, null, false);
            base.Emote(id);
        }

        public void SendDeckReset(Action SuccessFunction, Action onFailed = null)
        {
            // The reset task is built from the room's two-pick format and rule. onFailed is
            // optional and may stay null.
            var task = new OpenRoom2PickBattleDeckResetTask(_roomConnectController.BattleParameterInstance.TwoPickFormat, _roomConnectController.BattleParameterInstance.Rule);
            task.SetParameter();
            ConnectAPIWithFailedCallBack(task, () =>
            {
                SuccessFunction();
            }, onFailed);
        }

        public void Send2PickBeginDeckCreateAPIAfterEmit(Action SuccessFunction, Action onFailed = null)
        {
            var task = new OpenRoom2PickBattleBeginDeckCreateTask(_roomConnectController.BattleParameterInstance.TwoPickFormat, _roomConnectController.BattleParameterInstance.Rule);
            task.SetParameter();
            ConnectAPIWithFailedCallBack(task, () =>
            {
                // The candidate class IDs are read from the shared two-pick info after the API
                // succeeds, then emitted before the caller's success action.
                Emit2PickBeginDeckCreate(Data.RoomTwoPickInfo.candidateClassIds);
                SuccessFunction();
            }, onFailed);
        }
        public void Emit2PickBeginDeckCreate(int[] candidateClassIds)
        {
            // A fixed array of three: a longer source makes CopyTo throw, and a shorter one leaves
            // the remaining slots at 0.
            Target.CandiateClassIds = new int[3];
            candidateClassIds.CopyTo(Target.CandiateClassIds, 0);

            var idList = new int[3];
            for (var i = 0; i < idList.Length; i++)
            {
                // Character IDs are looked up per candidate class for the non-chaos payload.
                var ccmd = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(Target.CandiateClassIds[i], true);
                idList[i] = ccmd.chara_id;
            }
            // json stays null for a guest, so BeginCreateDeck is still emitted, but without
            // candidate data.
            Dictionary<string, object> json = null;
            if (IsEnableSendForWatch)
            {
                // Chaos candidates come from the shared chaos data and also carry a chaos ID and
                // the usable class IDs for each slot.
                if (_roomConnectController.IsChaosFormat)
                {
                    var chaosData = Data.RoomTwoPickInfo.CandidateChaos.CharaData;
                    json = new Dictionary<string, object>
                    {
                        {"candidateClassIds", new Dictionary<string, object>
                            {
                                { "classId1", chaosData[0].ClassId},
                                { "classId2", chaosData[1].ClassId},
                                { "classId3", chaosData[2].ClassId}
                                ,{ "charaId1", chaosData[0].CharaId}
                                ,{ "charaId2", chaosData[1].CharaId}
                                ,{ "charaId3", chaosData[2].CharaId}
                                ,{ "chaosId1", chaosData[0].ChaosId}
                                ,{ "chaosId2", chaosData[1].ChaosId}
                                ,{ "chaosId3", chaosData[2].ChaosId}
                                ,{ "usableClassIds1" , chaosData[0].SourceClassIds}
                                ,{ "usableClassIds2" , chaosData[1].SourceClassIds}
                                ,{ "usableClassIds3" , chaosData[2].SourceClassIds}
                            }
                        }
                    };
                }
                else
                {
                    json = new Dictionary<string, object>
                    {
                        {"candidateClassIds", new Dictionary<string, object>
                            {
                                { "classId1", Target.CandiateClassIds[0]},
                                { "classId2", Target.CandiateClassIds[1]},
                                { "classId3", Target.CandiateClassIds[2]}
                                ,{ "charaId1", idList[0]}
                                ,{ "charaId2", idList[1]}
                                ,{ "charaId3", idList[2]}
                            }
                        }
                    };
                }
            }
            EmitNotify(ROOM_URI.BeginCreateDeck, json);
        }

        public void Send2PickSelectClassAPIAfterEmit(int inClassId, Action SuccessFunction)
        {
            var task = new OpenRoom2PickBattleSelectClassTask(_roomConnectController.BattleParameterInstance.TwoPickFormat, _roomConnectController.BattleParameterInstance.Rule);
            // Chaos rooms set the class through a separate parameter method.
            if (_roomConnectController.IsChaosFormat)
            {
                task.SetParameterForChaos(inClassId);
            }
            else
            {
                task.SetParameter(inClassId);
            }
            ConnectAPI(task, () =>
            {
                // The emit reads the candidate cards from the shared two-pick info after the API
                // has returned.
                Emit2PickSelectClass(inClassId, Data.RoomTwoPickInfo.candidateCardInfo.candidateCards);
                SuccessFunction();
            });
            
        }
        public void Emit2PickSelectClass(int inClassId, System.Collections.Generic.List<CandidateCard> candidateCardList)
        {
            // A guest returns before SelectedClassId is stored or anything is sent.
            if (IsEnableSendForWatch == false) return;
            Target.SelectedClassId = inClassId;
            var dataList = new Dictionary<string, object>();
            // The character ID is looked up even for chaos rooms, where the chaos selection
            // supplies the sent character ID instead.
            int skinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(Target.SelectedClassId, true).chara_id;
            if (_roomConnectController.IsChaosFormat)
            {
                var chaos = Data.RoomTwoPickInfo.CandidateChaos;
                dataList.Add("classInfo", new Dictionary<string, object>
                {
                    { "selectedClassId", chaos.SelectedClassId }
                    ,{ "selectedCharaId", chaos.SelectedCharaId }
                    ,{ "selectedChaosId" , chaos.SelectedChaosId}
                });
            }
            else
            {
                dataList.Add("classInfo", new Dictionary<string, object>
                {
                    { "selectedClassId", Target.SelectedClassId }
                    ,{ "selectedCharaId", skinId }
                });

            }
            dataList.Add("candidateCardList", candidateCardList);
            EmitNotify(ROOM_URI.SelectClass, dataList);
        }

        public void Send2PickSelectCardAPIAfterEmit(int selectedId, Action SuccessFunction)
        {
            var task = new OpenRoom2PickBattleSelectCardTask(_roomConnectController.BattleParameterInstance.TwoPickFormat, _roomConnectController.BattleParameterInstance.Rule);
            task.SetParameter(selectedId);
            ConnectAPI(task, () =>
            {
                Emit2PickSelectCard(Data.RoomTwoPickInfo.candidateCardInfo.candidateCards);
                SuccessFunction();
            });
        }

        public void Emit2PickSelectCard(System.Collections.Generic.List<CandidateCard> candidateCards)
        {
            // The candidate list on the player is reset on every call, even when the argument is
            // null and nothing is sent.
            Target.CandidateCard = new List<CandidateCard>();
            if (candidateCards == null)
                return;

            var dataList = new Dictionary<string, object>();
            // Only the owner sets the deck skin and sends the full deck info and candidates.
            // Everyone sends the deck size and, once selection is complete, "isFinish" = 1.
            if (Target.IsOwner)
            {
                if (_roomConnectController.IsChaosFormat)
                {
                    Data.RoomTwoPickInfo.deckData.skinId = Data.RoomTwoPickInfo.CandidateChaos.SelectedCharaId;
                }

                else
                {
                    Data.RoomTwoPickInfo.deckData.skinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(Data.RoomTwoPickInfo.deckData.classId, true).skin_id;
                }

                dataList.Add("deckInfo", Data.RoomTwoPickInfo.deckData);
                dataList.Add("candidateCardList", candidateCards);
            }
            dataList.Add("deckNumber", Data.RoomTwoPickInfo.deckData.cardIds.Length);
            if (Data.RoomTwoPickInfo.deckData.isSelectCompleted)
            {
                dataList.Add("isFinish", 1);
            }
            EmitNotify(ROOM_URI.SelectCardSet, dataList);
        }

        public void EmitRetry2PickDeckCreate()
        {
            // Same "notify" layout as SendRoomNotify, but sent through EmitNotify, so IsEmitting
            // is set.
            var json = new Dictionary<string, object>
            {
                {
                    "notify", new Dictionary<string, object>
                    {
                        { "retry_deck_create", 0}
                    }
                }
            };
            EmitNotify(ROOM_URI.RoomNotify, json);
        }

        public void SendBanDeck(DeckData deck)
        {
            var task = new OpenRoomMultiDeckBanDecideTask();
            task.SetParameter(deck);
            // The opponent's ban choice is recorded before the API call, so it stays recorded even
            // if the call fails.
            _roomConnectController.OppoCtrl.Target.BanDeck = deck;
            _roomConnectController.OppoCtrl.Target.BanDeckStatus = Player.eBanDeckStatus.Select;
            ConnectAPI(task, () =>
            {
                // The emitted list holds the one deck ID under "banDeckIdxList".
                var deckIdArray = new int[] { deck.GetDeckID() };
                Dictionary<string, object> dataList = new Dictionary<string, object>();
                dataList.Add("banDeckIdxList", deckIdArray);
                EmitNotify(ROOM_URI.DeckBan, dataList);
            });
        }

        public void SendSetDeckForDeckOpenBo1(DeckData deck)
        {

            // The deck and the send-finished flag are set before the API call. The DeckEntry
            // payload is built only after the server accepts the deck.
            Target.SelectedDeck = deck;
            Target.IsDeckListSendFinish = true;
            var task = new OpenRoomBattleSetDeckTask(_roomConnectController);
            task.SetParameter(deck.GetDeckID());
            ConnectAPI(task, () =>
            {
                var deckDataList = CreateSendDeckParameter(deck);
                var deckList = new List<object>();
                deckList.Add(deckDataList);
                var dataList = new Dictionary<string, object>();
                dataList.Add("deckList", deckList);
                EmitNotify(ROOM_URI.DeckEntry, dataList);
            });
        }
        public void SendSetMultiDeck(List<DeckData> deckList)
        {
            // Order: record the deck list locally, clear the battle history (argument false),
            // register the decks with the task for the room type, and only then emit an empty
            // DeckEntry.
            Target.DeckList = deckList;
            Target.IsDeckListSendFinish = true;

            var resetTask = new OpenRoomBattleResetHistoryTask(_roomConnectController);
            resetTask.SetParameter(false);

            ConnectAPI(resetTask, () =>
            {
                BaseTask task = null;
                if (_roomConnectController.IsConvention)
                {
                    //イベント対戦部(Schedule)はconventionが同一なので一緒につかえる
                    var eventTask = new EventRoomBattleChooseDeckTask();
                    task = eventTask;
                    eventTask.SetParameter(_roomConnectController.RoomID, deckList);

                }
                else if (_roomConnectController.IsGathering)
                {
                    var gatheringTask = new GatheringRoomDeckEntryTask();
                    gatheringTask.SetParameter(deckList);
                    task = gatheringTask;
                }
                else
                {
                    var normalTask = new OpenRoomBattleChooseDeckTask();
                    task = normalTask;
                    normalTask.SetParameter(_roomConnectController.RoomID, deckList, _roomConnectController.BattleParameterInstance.DeckFormat);
                }

                ConnectAPI(task, () =>
                {
                    EmitNotify(ROOM_URI.DeckEntry); 
                });
            });
           
        }
        public void SendMultiDeckRematch()
        {
            // The owner marks its own rematch choice. A guest clears both players' rematch state
            // and the owner's selection flag.
            if (Target.IsOwner)
            {
                Target.IsOwnerRematchSelected = true;
            }
            else
            {
                _roomConnectController.OwnCtrl.Target.ClearRematchOwner();
                _roomConnectController.OppoCtrl.Target.ClearRematchGuest();
                _roomConnectController.OwnCtrl.Target.IsOwnerRematchSelected = false;
            }
            if (IsSendRematch)
            {
                LocalLog.AccumulateTraceLog("675708SendMultiDeckRematch");
            }
            IsSendRematch = true;
            // When the history is due to be cleared, the rematch is emitted only after the reset
            // succeeds.
            if (_roomConnectController.IsMultiDeckHistoryClearSoon)
            {
                var deckResetIfSoonTask = new OpenRoomBattleResetHistoryTask(_roomConnectController);
                deckResetIfSoonTask.SetParameter(true);
                ConnectAPI(deckResetIfSoonTask, () => EmitRematch());
            }
            else
            {
                EmitRematch();
            }
        }

        private void EmitRematch()
        {
            EmitNotify(ROOM_URI.Rematch);
        }

        public void ReceiveRematch()
        {
            // Clears the flag so the next SendMultiDeckRematch is not logged as a repeat.
            IsSendRematch = false;
        }
        public void SendConventionRetire(Action callback)
        {
            ConventionRoomRetire task = new ConventionRoomRetire();
            // No payload is set. The callback runs on API success.
            ConnectAPI(task, () => callback.Call());
        }

        #region EmitMsg
        public void EmitNotifyRoomCreateOrEnter(ROOM_URI id, Dictionary<string, object> data = null)
        {
            // Any other URI is logged as an error but still sent.
            if (id != ROOM_URI.RoomCreate && id != ROOM_URI.RoomEntry)
            {
                Debug.LogError("意図しないURI:" + id.ToString());
            }

            // Tournament gatherings send GatheringEntry instead. OnAck then runs the base create
            // or enter depending on IsEntryRoom.
            if (GatheringAutoJoinTaskInfo != null && 
                GatheringAutoJoinTaskInfo.GatheringInfo.Rule.Type == GatheringRule.eType.TOURNAMENT)
            {
                EmitNotify(ROOM_URI.GatheringEntry, data);
                return;
            }

            EmitNotify(id, data);
        }

        void EmitNotify(ROOM_URI id, Dictionary<string, object> data = null)
        {
            // The flag stays set until OnAck handles an acknowledgement with a URI it can parse.
            IsEmitting = true;
            EmitMsg(id, data);
        }
        #endregion
        #region ReceiveMsg

        public void OnAck(Dictionary<string, object> inObject)
        {
            // The "uri" value must be an enum name of ROOM_URI. An unknown name returns without
            // clearing IsEmitting.
            if (!Enum.TryParse(inObject["uri"].ToString(), out ROOM_URI uri))
            {
                return;
            }

            switch (uri) {
                case ROOM_URI.Reenter:
                    _roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
                    break;
                case ROOM_URI.SetupComplete:
                    base.Ready();
                    break;
                case ROOM_URI.SetupCancel:
                    base.CancelReady();
                    break;
                case ROOM_URI.CheckGatheringRoom:
                    base.CheckGatheringRoom();
                    break;
                case ROOM_URI.DeckSelect:
                    base.SelectDeckOpen();
                    break;
                case ROOM_URI.DeckConfirm:
                    base.SelectDeckClose();
                    break;
                case ROOM_URI.RoomCreate:
                    base.CreateRoomBattleServer(_roomConnectController);
                    break;
                case ROOM_URI.RoomEntry:
                    base.EnterRoomBattleServer();
                    break;
                case ROOM_URI.GatheringEntry:
                    if (GatheringAutoJoinTaskInfo.IsEntryRoom)
                    {
                        base.EnterRoomBattleServer();
                    }
                    else
                    {
                        base.CreateRoomBattleServer(_roomConnectController);
                    }
                    break;
            }
            // Runs after any URI that parses, including ones that have no case here.
            IsEmitting = false;
        }

        #endregion

        #region EmitMsg

        void EmitMsg(string uri, Dictionary<string, object> dataList = null, Action callback = null, bool isGetableAck = true)
        {
            // シーンが遷移している場合はリクエスト送信を許可しない
            if (RoomBase.GetInstance() != null && RoomBase.GetInstance().IsRoomReadyComplete
                && uri != ROOM_URI.ChatStamp.ToString() || _roomConnectController.NetworkAgent == null)
                return;

            // A guest stops sending once the room has received an exit.
            if (Target != null && !Target.IsOwner && RoomBase.GetInstance() != null && RoomBase.GetInstance().IsReceiveExitRoom)
                return;

            // A new dictionary with the same entries, so keys the caller adds or removes later do
            // not change the record. Nested values are still shared.
            var logData = new Dictionary<string, object>();
            if (dataList != null)
            {
                foreach (var data in dataList)
                {
                    logData.Add(data.Key, data.Value);
                }
            }
            // The sequence number is read before this send, and the record is added before the
            // message goes out.
            _alreadyEmitList.Add(new NetworkBattleSender.EmitData(uri, logData, ToolboxGame.RealTimeNetworkAgent.LastEmitSeqNumber));
            _roomConnectController.NetworkAgent.EmitMsgPack(uri, RealTimeNetworkAgent.EmitCategory.room, dataList, () => callback.Call(), isGetableAck, true);
        }

        void EmitMsg(ROOM_URI uri, Dictionary<string, object> dataList = null, Action callback = null, bool isGetableAck = true)
        {
            // The enum is mapped to its wire name. A URI missing from UriNames throws a
            // KeyNotFoundException.
            string id = RoomParamKey.UriNames[uri];
            EmitMsg(id, dataList, callback, isGetableAck);
        }

        #endregion
        #region RetryEmit
        /// <summary>
        /// EmitRetryを実行
        /// </summary>
        /// <param name="uri">再送するURI</param>
        public IEnumerator EmitRetry(string uri)
        {
            // Waits at least 0.5 seconds of absolute time before resending.
            var oldTimer = Cute.TimeUtil.GetAbsoluteTime().Ticks;
            while (NetworkUtility.GetTimeSpanSecond(oldTimer) < 0.5f)
            {
                yield return null;
            }
            if (_alreadyEmitList.Count >= 1)
            {
                // Only the latest record for the URI is taken. It is removed and then resent
                // through EmitMsg, which records it again with a new sequence number. The resend
                // uses the default ack setting and no callback.
                var lastEmitData = _alreadyEmitList.FindLast(x => x.Uri == uri);

                if (lastEmitData != null)
                {
                    _alreadyEmitList.Remove(lastEmitData);
                    EmitMsg(lastEmitData.Uri, lastEmitData.Data);
                }
            }
        }
        #endregion
    }
}

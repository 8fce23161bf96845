/*
 * Runs the spectator side of a room match for one watched player. Once the room connection is up,
 * the owner-side controller starts a coroutine that sends InitWatch until the server acknowledges
 * it. That coroutine then polls the watch endpoint at a fixed interval. Replies come back through
 * OnReceived, which writes room state, user info, leave counts and battle info into the Player
 * objects of both OwnCtrl and OppoCtrl. When both controllers report BATTLE, the owner calls a
 * do-watch API to patch deck cards, starts the battle and hands later packets to a
 * WatchDataHandler. Timeout coroutines return the viewer to a menu scene, and the Receive methods
 * fill two-pick draft and multi-deck data for display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cute;
using LitJson;
using UnityEngine;
using Wizard.Scripts;
using Wizard.Scripts.Network.API;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Debug = UnityEngine.Debug;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// Several methods cast both _roomConnectController.OwnCtrl and OppoCtrl to this type and read
	/// each one's state. So while watching, both controllers of the room are expected to be of this
	/// class; a failed cast would leave null and fail at the first member access.
	/// </summary>
	public class PlayerControllerForWatching : PlayerController
	{
		/// <summary>
		/// Seconds between watch polls in StartWatch. The admin value replaces it once the battle
		/// opening starts, but only when GameMgr reports HasAuthAdmin.
		/// </summary>
		private const float WATCH_INTERVAL = 2.0f;
		private const float ADMIN_WATCH_INTERVAL = 0.2f;
		/// <summary>
		/// Seconds given to StartTimeOut when both players reach the loading states;
		/// WaitTillBattleCreate has to stop that timer before it runs out.
		/// </summary>
		private const int LOADING_TIMER = 30;

		public const string MULTI_DECK_KEY_REMATCH = "MultiDeckRematch";

		/// <summary>
		/// Last room state reported for this controller's player. The starting value -1 equals
		/// STATE.INIT and means nothing has been received yet, which ReceivedWatch uses to skip
		/// CancelReady on the first PREPARATION.
		/// </summary>
		private int _currentState = -1;
		/// <summary>
		/// Set only by the OnStartOpening handler in WaitTillBattleCreate; until then the battle
		/// branch of StartWatch sends nothing.
		/// </summary>
		private bool _isBattleWatchStart = false;

		/// <summary>
		/// Set by OnReceived when the InitWatch reply arrives and cleared on every OnConnectDone;
		/// StartWatch spins, resending, until it becomes true.
		/// </summary>
		public bool IsReceivedInitWatch
		{
			get; private set;
		}

		/// <summary>
		/// Sequence value sent as wSeq in pre-battle polls. It is zeroed on connect and when a
		/// leave is detected, or on the next poll if resetSeq is set.
		/// </summary>
		public int SeqenceNo{ get; set; }

		/// <summary>
		/// Becomes true once ParseWatchData has read uinfoList at LOAD or later. ReceivedWatch only
		/// calls ReadyRoom and starts the load timeout after that.
		/// </summary>
		private bool isExistBattle;
		/// <summary>
		/// The first successful OnSuccessWatchRoom only sets this flag; later ones also call
		/// base.EnterRoomServer.
		/// </summary>
		private bool isEmitEnterRoom = false;

		private NetworkWatchBattleMgr _networkBattleMgr;
		private WatchDataHandler _watchDataHandler;
		/// <summary>
		/// Handle of the running StartWatch coroutine on the NetworkAgent. It is stopped before a
		/// new one starts, so a reconnect leaves a single polling loop.
		/// </summary>
		private Coroutine _coroutineBeforeBattle;
		/// <summary>
		/// True from the battle opening, when WatchDataHandler is created, until ResetWatchHandler
		/// or a reconnect discards it.
		/// </summary>
		public bool IsExistBattleReceiver
		{
			get
			{
				return _watchDataHandler != null;
			}
		}

		/// <summary>
		/// Poll period in seconds read by StartWatch. ResetWatchHandler and OnConnectDone restore
		/// the normal value.
		/// </summary>
		private float _watchEmitInterval = WATCH_INTERVAL;
		/// <summary>
		/// While true, pre-battle polls carry no wSeq. It is cleared at the end of OnConnectDone
		/// and set again by ResetWatchHandler.
		/// </summary>
		public bool isRoomEmitWait = true;

		/// <summary>
		/// Stored by ReceiveWaitTime and passed to the WatchDataHandler constructor when the battle
		/// opening starts.
		/// </summary>
		private float _constWaitTime;

		/// <summary>
		/// Seconds used twice: as the limit for time without a watch reply in StartWatch, and as
		/// the result timeout that ResetWatchHandler starts.
		/// </summary>
		protected const int ROOM_TIME_OUT = 30;

		/// <summary>
		/// Resend period for InitWatch, compared with NetworkUtility.GetTimeSpanSecond on the last
		/// send tick.
		/// </summary>
		private const float INIT_WATCH_TIME_OUT_MILLI_SECOND = 15;

		/// <summary>
		/// Both handles run StartTimeOutCorutine. When a timer expires, whether
		/// _timeOutResultCoroutine is still set decides between the error dialog and a normal
		/// return.
		/// </summary>
		private Coroutine _timeOutCoroutine;
		private Coroutine _timeOutResultCoroutine;

		/// <summary>
		/// Adds up the spans between polls in StartWatch. Every ParseWatchData call sets it back to
		/// 0, so it measures the time since the last watch reply.
		/// </summary>
		private float _roomTimeOutCounter;
		/// <summary>
		/// Recomputed on each poll; true when _roomTimeOutCounter has reached ROOM_TIME_OUT.
		/// </summary>
		protected bool _isTimeOutSelf;

		/// <summary>
		/// Until uinfoList has been parsed, each pre-battle poll adds resendBattleData so the
		/// server sends the battle info again.
		/// </summary>
		private bool _receivedBattleInfo = false;

		/// <summary>
		/// ParseLeaveCount sets this on the owner controller; the owner's next poll then sends wSeq
		/// 0 and clears it.
		/// </summary>
		private bool resetSeq = false;

		public TwoPickWatchData TwoPickData;

		//2Pickシャッフルに戻ると２枚目がおかしかったりしたので、保存しておき、表示する時は足りないのを足す。
		private List<int> _saveTwoPickDeck = new List<int>();
		/// <summary>
		/// The two card ids taken in one two-pick turn. A default instance has both ids 0, so it
		/// matches only card number 0.
		/// </summary>
		public struct TwoPickChoice
		{
			int Card1;
			int Card2;
			/// <summary>
			/// Reads indexes 0 and 1, so the list needs at least two entries; any further entries
			/// are ignored.
			/// </summary>
			public TwoPickChoice(List<int> cards)
			{
				Card1 = cards[0];
				Card2 = cards[1];
			}

			public bool IsExistCardNo(int cardNo)
			{
				return Card1 == cardNo || Card2 == cardNo;
			}
		}


		/// <summary>左か右から選んだか。相手からは先攻順</summary>
		private List<TwoPickCardSelectBase.PICK_SIDE> _selectPickSide = new List<TwoPickCardSelectBase.PICK_SIDE>();

		/// <summary>
		/// The OnConnectDone handler added here runs on every room connect. It moves matching
		/// status to Room, clears per-connection flags and restarts polling.
		/// </summary>
		public PlayerControllerForWatching(Player target, RoomConnectController room) : base(target, room)
		{
			isRoomEmitWait = true;
			_isBattleWatchStart = false;

			// InitWatch 送信後、受信したらそのままStart
			_roomConnectController.OnConnectDone += delegate ()
			{
				ToolboxGame.RealTimeNetworkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Room);

				_watchEmitInterval = WATCH_INTERVAL;
				isExistBattle = false;
				IsReceivedInitWatch = false;

				// Only the owner-side controller starts StartWatch, so one poll loop serves both
				// players of the room.
				if (Target.IsOwner)
				{
					// Stops a poll loop left over from an earlier connection before starting
					// another.
					if (_coroutineBeforeBattle != null)
					{
						_roomConnectController.NetworkAgent.StopCoroutine(_coroutineBeforeBattle);
						_coroutineBeforeBattle = null;
					}

					// Unhooks the old battle handler from the agent, so packets from the new
					// connection are not fed to a stale handler.
					if (_watchDataHandler != null)
					{
						_watchDataHandler.Stop();
						_roomConnectController.NetworkAgent.OnReceivedEvent -= _watchDataHandler.OnBattleReceived;
						_watchDataHandler = null;
					}
					
					_coroutineBeforeBattle = _roomConnectController.NetworkAgent.StartCoroutine(StartWatch());
				}

				// Resets event dispatch after polling is set up. Clearing isRoomEmitWait lets the
				// next poll include wSeq, beginning at the SeqenceNo of 0 set below.
				_roomConnectController.InitializeWatchEventDispatch();
				isRoomEmitWait = false;
				SeqenceNo = 0;
			};
    }

  /// <summary>
  /// Returns to pre-battle polling. It drops the battle handler, restores the normal interval and
  /// clears the silence counter and isExistBattle. For the owner it also starts a ROOM_TIME_OUT
  /// result timer; if that runs out, StartTimeOutCorutine takes its normal-return path because
  /// _timeOutResultCoroutine is set.
  /// </summary>
  public void ResetWatchHandler()
  {
      _watchEmitInterval = WATCH_INTERVAL;

      if (_watchDataHandler != null)
      {
          _watchDataHandler.Stop();
          // The agent can already be gone at this point; the handler is still stopped and dropped
          // in that case.
          if (_roomConnectController.NetworkAgent != null)
          {
              _roomConnectController.NetworkAgent.OnReceivedEvent -= _watchDataHandler.OnBattleReceived;
          }
      }
      _watchDataHandler = null;
      _roomTimeOutCounter = 0.0f;
      isExistBattle = false;
      _roomConnectController.InitializeWatchEventDispatch();

      if (Target.IsOwner)
      {
          StartResultTimeOut(ROOM_TIME_OUT);
      }

      isRoomEmitWait = true;
  }

  /// <summary>
  /// Cancels the owner's result timer, so the return to a menu scene started by ResetWatchHandler
  /// does not happen.
  /// </summary>
  public void ResetReceiveEvent()
  {
      if (Target.IsOwner)
      {
          StopResultTimeOut();
      }
  }

  public int GetCurrentState()
  {
      return this._currentState;
  }

	/// <summary>
	/// Runs in three phases: wait for RoomBase, send InitWatch and resend it every
	/// INIT_WATCH_TIME_OUT_MILLI_SECOND until acknowledged, then poll forever at
	/// _watchEmitInterval. Before battle the poll asks for room state; during battle it requests
	/// the next sequence. The loop ends only when the NetworkAgent is missing.
	/// </summary>
	private IEnumerator StartWatch()
	{
		LocalLog.AccumulateLastTraceLog("StartWatch");

		// Replies are parsed against RoomBase state, so nothing is sent until the room scene
		// instance exists.
		while (RoomBase.GetInstance() == null)
		{
			yield return null;
		}

		LocalLog.AccumulateLastTraceLog("Instance End");
		var startTick = TimeUtil.GetAbsoluteTime().Ticks;

		_roomConnectController.NetworkAgent.EmitMsgPack(
			RoomParamKey.WatchUriNames[SEND_PARAMETER.InitWatch],
			RealTimeNetworkAgent.EmitCategory.watch,
			CreateInitWatchData(),
			null, true);

		// IsReceivedInitWatch is set from OnReceived on the network side; this loop only resends
		// and yields frames. If the agent is missing it keeps waiting without resending.
		while (!IsReceivedInitWatch)
		{
			// 受け取れていない場合、再送信(一定時間ごと)
			if (NetworkUtility.GetTimeSpanSecond(startTick) >= INIT_WATCH_TIME_OUT_MILLI_SECOND && _roomConnectController.NetworkAgent != null)
			{
				startTick = TimeUtil.GetAbsoluteTime().Ticks;
				_roomConnectController.NetworkAgent.EmitMsgPack(
					RoomParamKey.WatchUriNames[SEND_PARAMETER.InitWatch],
					RealTimeNetworkAgent.EmitCategory.watch,
					CreateInitWatchData(),
					null, true);
			}

			yield return null;
		}

		// Uses DateTime.Now ticks, separate from startTick, to time the poll interval.
		long aliveSendTimer = System.DateTime.Now.Ticks;

		LocalLog.AccumulateLastTraceLog("Watch EmitStart");
		while (true)
		{
			// Checked on every frame, so once the agent has been destroyed (for example by a
			// timeout coroutine) the coroutine ends.
			if (_roomConnectController.NetworkAgent == null)
			{
				LocalLog.AccumulateLastTraceLog("Watch Loop Break");
				break;
			}

			var timerSpan = NetworkUtility.GetTimeSpanMilliSecond(aliveSendTimer) / 1000f;

			// The span is in seconds, as the constants 2.0 or 0.2 are. Both this check and the
			// room timeout accumulation below use the same unit, so changing one needs the other
			// changed to match.
			if (timerSpan >= _watchEmitInterval)
			{
				startTick = TimeUtil.GetAbsoluteTime().Ticks;
				aliveSendTimer = System.DateTime.Now.Ticks;

				_isTimeOutSelf = false;
				// Worked case: at a 2.0 s interval each poll adds about 2. After 15 polls with no
				// reply the sum is about 30.x, the int cast gives 30 >= 30, and the flag is set.
				// Any reply parsed by ParseWatchData sets the sum back to 0 first.
				_roomTimeOutCounter += timerSpan;
				if ((int)_roomTimeOutCounter >= ROOM_TIME_OUT)
				{
					_isTimeOutSelf = true;
				}

				// Pre-battle poll: sends the viewer ids of both players so the server can report
				// each one's room state.
				if (_watchDataHandler == null)
				{
					var userIdList = new List<int>();
					userIdList.Add(_roomConnectController.OwnCtrl.Target.ViewerId);
					userIdList.Add(_roomConnectController.OppoCtrl.Target.ViewerId);

					var sendData = new Dictionary<string, object>{
						{ "users", userIdList.ToArray() }
					};

					if (_receivedBattleInfo == false)
					{
						sendData.Add("resendBattleData", "1");
					}

					// wSeq is added only after OnConnectDone has cleared isRoomEmitWait. A pending
					// resetSeq from a detected leave forces it to 0 once.
					if (isRoomEmitWait == false)
					{
						if (resetSeq == true)
						{
							SeqenceNo = 0;
							resetSeq = false;
						}
						sendData.Add("wSeq", SeqenceNo);
					}
					_roomConnectController.NetworkAgent.EmitMsgPack(RoomParamKey.WatchUriNames[SEND_PARAMETER.Watch],
						RealTimeNetworkAgent.EmitCategory.watch, sendData);

					// Leaves the room for a silence timeout only while this player's state is
					// READY or below; at LOAD and later the load timeout covers it.
					if (_isTimeOutSelf)
					{
						if (GetCurrentState() <= (int)PlayerControllerForWatching.STATE.READY)
						{
							_roomConnectController.IsDisconnectSelf = true;
							ExitRoom(_roomConnectController.RoomID);
						}
					}
				}
				else
				{
					if (_isBattleWatchStart)
					{
						// バトル始まってからのパケット
						if (_watchDataHandler.IsSetFirstCards && !ToolboxGame.RealTimeNetworkAgent.IsPlayReceiveDataOk())
						{
							yield return null;
						}

						if (_roomConnectController.NetworkAgent == null)
						{
							LocalLog.AccumulateLastTraceLog("Watch Loop Break");
							break;
						}

						// Asks for more only when the handler has consumed every sequence it has
						// received, so a request is not repeated while earlier packets are still
						// pending.
						if (_watchDataHandler.GetCurrentSequenceNumber() == _watchDataHandler.receivedMaxSequenceNum)
						{
							var sendData = new Dictionary<string, object>{
								{ "wSeq", _watchDataHandler.GetWatchSequenceNum() }
							};

							_roomConnectController.NetworkAgent.EmitMsgPack(
								RoomParamKey.WatchUriNames[SEND_PARAMETER.Watch],
								RealTimeNetworkAgent.EmitCategory.watch,
								sendData);
						}
					}
				}
			}

			yield return null;
		}
	}

		/// <summary>
		/// Payload for InitWatch: the stage-off list and the simple-stage preference, plus
		/// isConvention 1 for offline-event battles.
		/// </summary>
		private Dictionary<string, object> CreateInitWatchData()
		{
			var sendData = new Dictionary<string, object>();
			sendData.Add("excludedFieldList", PlayerPrefsWrapper.CreateServerSendStageOffList());
			sendData.Add("isSimpleField", PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.SIMPLE_STAGE));

			if (_roomConnectController.BattleParameterInstance.BattleType == NetworkDefine.ServerBattleType.OfflineEvent)
			{
				sendData.Add("isConvention", 1);
			}

			return sendData;
		}

		/// <summary>
		/// A watcher does nothing on init or entering the battle server except report success.
		/// </summary>
		public override void Init(bool isRecovery)
		{
			_roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
		}

		public override void EnterRoomBattleServer()
		{
			_roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
		}

		/// <summary>
		/// A watcher never creates a room, so this override does nothing.
		/// </summary>
		public override void CreateRoomServer(RoomConnectController room)
		{
		}

		/// <summary>
		/// Stores the room id. For multi-deck rules it fetches the history from the API matching
		/// the room kind (convention, gathering or open) before reporting success; other rules
		/// report success at once.
		/// </summary>
		public override void InitilizeRoomBattleServer(string roomId)
		{
			_roomConnectController.RoomID = roomId;

			if (_roomConnectController.IsMultiDeckRule)
			{
				RoomBattleGetHistoryTaskBase getHistoryTask = null;

				if (_roomConnectController.IsConvention)
				{
					var task = new ConventionRoomBattleGetHistoryTask();
					task.SetParameter(roomId, _roomConnectController.ConventionInfo.Id);

					getHistoryTask = task;
				}
				else if (_roomConnectController.IsGathering)
				{
					var task = new GatheringRoomGetHistoryTask();
					task.SetParameter(roomId);

					getHistoryTask = task;
				}
				else
				{
					var task = new OpenRoomBattleGetHistoryTask();
					task.SetParameter(roomId);

					getHistoryTask = task;
				}

				ConnectAPI(getHistoryTask, delegate
				{
					_roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;

					var own = _roomConnectController.OwnCtrl;
					var opp = _roomConnectController.OppoCtrl;

					// Each player's history is converted against the other player's viewer id and
					// stored as that player's MultiDeckWinClassList.
					own.Target.MultiDeckWinClassList = PlayerControllerForOwn.ConvertResultMap(getHistoryTask.OwnResultMap, opp.Target.ViewerId);
					opp.Target.MultiDeckWinClassList = PlayerControllerForOwn.ConvertResultMap(getHistoryTask.OppoResultMap, own.Target.ViewerId);
				});
			}
			else
			{
				_roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
			}
		}

		/// <summary>
		/// Picks the watch API for the room kind and calls it. On success it stores the battle
		/// parameters, the convention info or the two-pick sleeve, then fetches the history first
		/// if multi-deck rules apply. OnSuccessWatchRoom then fills both players and the node
		/// server URL.
		/// </summary>
		public override void EnterRoomServer(string roomId)
		{
			_roomConnectController.RoomID = roomId;

			RoomBattleWatchTaskBase task = null;
			ConventionRoomBattleWatchTask conventionRoomWatchTask = null;
			GatheringRoomWatchRoomTask gatheringRoomWatchRoomTask = null;
			if (_roomConnectController.IsConvention)
			{
				conventionRoomWatchTask = new ConventionRoomBattleWatchTask();
				conventionRoomWatchTask.SetParameter(roomId, _roomConnectController.ConventionInfo.Id);
				task = conventionRoomWatchTask;
			}
			else if (_roomConnectController.IsGathering)
			{
				gatheringRoomWatchRoomTask = new GatheringRoomWatchRoomTask();
				gatheringRoomWatchRoomTask.SetParameter(roomId);
				task = gatheringRoomWatchRoomTask;
			}
			else
			{
				var openRoomWatchTask = new OpenRoomBattleWatchTask();
				openRoomWatchTask.SetParameter(roomId);
				task = openRoomWatchTask;
			}

			// Raised while the API call is in flight and cleared at the end of its success
			// callback; an error path through ServerError does not clear it here.
			this._isWhileCreateOrEnterRoomServer = true;

			ConnectAPI(task, delegate ()
			{
				_roomConnectController.BattleParameterInstance = task.BattleParameterInstance;
				if (conventionRoomWatchTask != null)
				{
					_roomConnectController.SetConventionInfo(conventionRoomWatchTask);
				}

				// Only the open-room task carries the owner's two-pick sleeve id.
				var tempTask = task as OpenRoomBattleWatchTask;
				if (tempTask != null)
				{
					_roomConnectController.SelfSleeveIdForTwoPick = tempTask.OwnerSleeveIdForTwoPick;
				}


				if (_roomConnectController.IsMultiDeckRule)
				{
					RoomBattleGetHistoryTaskBase getHistoryTask = null;

					if (_roomConnectController.IsConvention)
					{
						var getHistoryTaskForConvention = new ConventionRoomBattleGetHistoryTask();
						getHistoryTaskForConvention.SetParameter(roomId, _roomConnectController.ConventionInfo.Id);
						getHistoryTask = getHistoryTaskForConvention;
					}
					else if (_roomConnectController.IsGathering)
					{
						var getHistoryTaskForGathering = new GatheringRoomGetHistoryTask();
						getHistoryTaskForGathering.SetParameter(roomId);
						getHistoryTask = getHistoryTaskForGathering;
					}
					else
					{
						var getHistoryTaskForOpenRoom = new OpenRoomBattleGetHistoryTask();
						getHistoryTaskForOpenRoom.SetParameter(roomId);
						getHistoryTask = getHistoryTaskForOpenRoom;
					}

					// OnSuccessWatchRoom runs before the win lists are set, so both OwnCtrl and
					// OppoCtrl already have viewer ids from the task when ConvertResultMap reads
					// them.
					ConnectAPI(getHistoryTask, delegate ()
					{
						OnSuccessWatchRoom(task, roomId);
						var own = _roomConnectController.OwnCtrl;
						var opp = _roomConnectController.OppoCtrl;
						own.Target.MultiDeckWinClassList = PlayerControllerForOwn.ConvertResultMap(getHistoryTask.OwnResultMap, opp.Target.ViewerId);
						opp.Target.MultiDeckWinClassList = PlayerControllerForOwn.ConvertResultMap(getHistoryTask.OppoResultMap, own.Target.ViewerId);
					});
				}
				else
				{
					OnSuccessWatchRoom(task, roomId);
				}

				// Cleared when this callback returns, without waiting for the nested history
				// request's callback.
				this._isWhileCreateOrEnterRoomServer = false;
			});
		}

		/// <summary>
		/// Takes the result code from result_reason. Only on SUCCESS does it copy owner and visitor
		/// info into OwnCtrl and OppoCtrl, set the node server URL and adopt the battle parameters
		/// and deck format.
		/// </summary>
		private void OnSuccessWatchRoom(RoomBattleWatchTaskBase task, string roomId)
		{
			_roomConnectController.ConnectRoomResultType = (RoomConnectController.ConnectRoomResult)task.result_reason;

			if (_roomConnectController.ConnectRoomResultType == RoomConnectController.ConnectRoomResult.SUCCESS)
			{
				SetupUserInfo(task.owner_info, _roomConnectController.OwnCtrl.Target);
				SetupUserInfo(task.visitor_info, _roomConnectController.OppoCtrl.Target);

				CustomPreference.SetNodeServerURL(task.node_server_url);
				if (this.isEmitEnterRoom)
				{
					base.EnterRoomServer(roomId);
				}
				this.isEmitEnterRoom = true;

				_roomConnectController.BattleParameterInstance = task.BattleParameterInstance;

				// Format.Max works as "no format given", leaving Data.CurrentFormat unchanged.
				if (task.BattleParameterInstance.DeckFormat != Format.Max)
				{
					Data.CurrentFormat = task.BattleParameterInstance.DeckFormat;
				}
			}
		}

		/// <summary>
		/// ViewerId is set to 0 before the null check, so passing null clears only the id and keeps
		/// name, rank and the other fields; ParseLeaveCount uses it that way. IsFriend is always
		/// cleared for watched players.
		/// </summary>
		public void SetupUserInfo(RoomBattleWatchTaskBase.UserInfo receiveData, Player player)
		{
			player.ViewerId = 0;
			if (receiveData == null)
			{
				return;
			}
			player.ViewerId = receiveData.viewerId;
			player.IsFriend = false;
			player.Name = receiveData.userName;
			player.Emblem = receiveData.emblemId;
			player.Degree = receiveData.degreeId;

			player.Country = receiveData.countryCode;
			player.BattlePoint = receiveData.battlePoint;
			player.Rank = receiveData.rank;
			player.IsOfficialUser = receiveData.IsOfficialUser;
		}

		/// <summary>
		/// Wraps a network task: result-code popups are suppressed, success ignores the code and
		/// runs callback, and failures go to ServerError. The request runs on the BattleCoroutine
		/// instance.
		/// </summary>
		private void ConnectAPI(BaseTask task, System.Action callback)
		{
			System.Action<NetworkTask.ResultCode> successCallback = delegate (NetworkTask.ResultCode code)
			{
				callback.Call();
			};
			task.SkipAllCuteResultCodeCheckErrorPopup();
			BattleCoroutine.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, successCallback, null, new System.Action<int>(this.ServerError)));
		}

		/// <summary>
		/// Marks the connection as ERROR and shows a dialog fitting the code. Room-not-found errors
		/// go back through battle teardown or to MyPage, and the two gathering codes lead to MyPage
		/// or Gathering. It then closes the loading overlay and quits matching if a matching class
		/// exists.
		/// </summary>
		private void ServerError(int in_ErrorNo)
		{
			_roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.ERROR;

			if (this.NeedGoToHomeRoomNotFoundError(in_ErrorNo))
			{
				DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(in_ErrorNo);

				dialog.SetButtonText(Data.SystemText.Get("System_0010"), null, null);
				dialog.onPushButton1 = delegate
				{
					if (GameMgr.GetIns().GetBattleCtrl() != null)
					{
						UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(this.ChangeScene));

					}
					else
					{
						UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
					}
				};
			}
			else if (in_ErrorNo == Matching_Room.RESULT_CODE_GATHERING_NOT_JOIN)
			{
				this.OnGatheringError(in_ErrorNo, UIManager.ViewScene.MyPage);
			}
			else if (in_ErrorNo == Matching_Room.RESULT_CODE_GATHERING_EXPIRE)
			{
				this.OnGatheringError(in_ErrorNo, UIManager.ViewScene.Gathering);
			}
			else
			{
				Wizard.ErrorDialog.Dialog.Create(in_ErrorNo);
			}

			UIManager.GetInstance().closeInSceneCenterLoading(true, false);

			if (_roomConnectController.MatchingClass != null)
			{
				_roomConnectController.MatchingClass.QuitMatching(false);
			}
		}

		/// <summary>
		/// Dialog from a result code; its first button changes to the given scene through the
		/// shared teardown path.
		/// </summary>
		public void OnGatheringError(int resultCode, UIManager.ViewScene scene)
		{
			DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
			dialog.onPushButton1 = delegate
			{
				this.ChangeViewScene(scene);
			};
		}

		/// <summary>
		/// Same as the other overload with a custom title and text; here the scene change runs when
		/// the dialog closes.
		/// </summary>
		public void OnGatheringError(string title, string text, UIManager.ViewScene scene)
		{
			var dialog = _roomConnectController.RoomUIClass.CreateDialog(title, text, null);

			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetFadeButtonEnabled(false);

			dialog.OnClose = delegate
			{
				this.ChangeViewScene(scene);
			};
		}

		/// <summary>
		/// If a battle controller exists, the battle is ended first through BattleEndCoroutin; the
		/// loading overlays close once the new view has finished.
		/// </summary>
		private void ChangeViewScene(UIManager.ViewScene scene)
		{
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.IsUpdateFooterMenuTexture = true;
			param.OnFinishChangeView = delegate
			{
				UIManager.GetInstance().CloseInSceneLoadingMatching();
				UIManager.GetInstance().CloseInSceneLoadingBattle();
			};

			if (GameMgr.GetIns().GetBattleCtrl() != null)
			{
				UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(delegate
				{
					UIManager.GetInstance().ChangeViewScene(scene, param);
				}));
			}
			else
			{
				UIManager.GetInstance().ChangeViewScene(scene, param);
			}
		}

		/// <summary>
		/// Win count and turn selection are parsed from every message, even after the battle
		/// handler exists. Other processing stops once that handler is set. The uri must match a
		/// SEND_PARAMETER name, as Enum.IsDefined with a string compares names; any other uri is
		/// ignored.
		/// </summary>
		public void OnReceived(Dictionary<string, object> received)
		{
			ParseWinCount(received);
			ParseTurnSelect(received);
			if (_watchDataHandler != null)
			{
				return;
			}
			if (!System.Enum.IsDefined(typeof(SEND_PARAMETER), received["uri"].ToString()))
			{
				return;
			}
			switch ((SEND_PARAMETER)System.Enum.Parse(typeof(SEND_PARAMETER), received["uri"].ToString()))
			{
				case SEND_PARAMETER.InitWatch:
				{
					IsReceivedInitWatch = true;
					break;
				}
				case SEND_PARAMETER.Watch:
				{
					ReceivedWatch(received);
					break;
				}
				case SEND_PARAMETER.GetDeck:
				{
					ReceivedGetDeck(received);
					break;
				}
			}
		}

		/// <summary>
		/// Index 0 holds the owner's leave count and index 1 the guest's, matching how
		/// ParseLeaveCount reads them.
		/// </summary>
		public void ReceiveLeaveCount(Dictionary<string, object> received)
		{
			var leaveCount = received["leaveCount"] as List<object>;

			_leaveCountOwner = Convert.ToInt32(leaveCount[0]);
			_leaveCountGuest = Convert.ToInt32(leaveCount[1]);
		}

		public void ReceiveWaitTime(float waitTime)
		{
			_constWaitTime = waitTime;
		}

		/// <summary>
		/// Each viewer's entry holds a 1-based deck number in element 0, naming a deck in the other
		/// player's list. Example: own data [2] gives ownNum 1, and op.DeckList[1] becomes the
		/// opponent's BanDeck. The opponent is then marked DecideBoth, and the watch event fires
		/// only if enableEventCall is set.
		/// </summary>
		public void ReceiveBanDeckDecide(Dictionary<string, object> received, bool enableEventCall)
		{
			var ownId = _roomConnectController.OwnCtrl.Target.ViewerId.ToString();
			var opId = _roomConnectController.OppoCtrl.Target.ViewerId.ToString();

			var ownData = received[ownId] as List<object>;
			var opData = received[opId] as List<object>;

			var opNum = ConvertValue.ToInt(opData[0]) - 1;
			var ownNum = ConvertValue.ToInt(ownData[0]) - 1;

			var own = _roomConnectController.OwnCtrl.Target;
			var op = _roomConnectController.OppoCtrl.Target;

			DeckData ownBanDeck = own.DeckList[opNum];
			DeckData opBanDeck = op.DeckList[ownNum];

			own.BanDeck = ownBanDeck;
			op.BanDeck = opBanDeck;
			op.BanDeckStatus = Player.eBanDeckStatus.DecideBoth;

			if (enableEventCall)
			{
				Target.EventHolder.OnBanDeckDecideWatch.Call(ownBanDeck, opBanDeck);
			}
		}

		/// <summary>
		/// True when exactly one list is null, the counts differ, or any pair at the same index
		/// differs in class, raw skin or sleeve. Card contents are not compared, and two null lists
		/// count as unchanged.
		/// </summary>
		public static bool IsChangeDeckList(List<DeckData> oldDeckData, List<DeckData> newDeckData)
		{
			if (oldDeckData == null && newDeckData == null)
			{
				return false;
			}
			else if (oldDeckData == null || newDeckData == null)
			{
				return true;
			}
			else if (oldDeckData.Count != newDeckData.Count)
			{
				return true;
			}

			for (int i = 0; i < oldDeckData.Count; i++)
			{
				var oldDeck = oldDeckData[i];
				var newDeck = newDeckData[i];

				if (oldDeck.GetDeckClassID() != newDeck.GetDeckClassID()
				 || oldDeck.GetRawSkinId() != newDeck.GetRawSkinId()
				 || oldDeck.GetDeckSleeveID() != newDeck.GetDeckSleeveID()
				)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The list under this controller's Target viewer id is required, since the indexer throws
		/// if it is missing. The opponent's list is optional and stays null when absent. Both
		/// results replace the DeckList of OwnCtrl and OppoCtrl.
		/// </summary>
		public void ReceiveInitWatchDeckList(Dictionary<string, object> received, bool enableEventCall)
		{
			var ownDeckList = PlayerControllerForOpponent.ParseDeckList(received[Target.ViewerId.ToString()] as List<object>, _roomConnectController);

			List<DeckData> oppDeckList = null;

			var opponent = _roomConnectController.OppoCtrl.Target;
			if (received.TryGetValue(opponent.ViewerId.ToString(), out object opDecklist))
			{
				oppDeckList = PlayerControllerForOpponent.ParseDeckList(opDecklist as List<object>, _roomConnectController);
			}

			_roomConnectController.OwnCtrl.Target.DeckList = ownDeckList;
			_roomConnectController.OppoCtrl.Target.DeckList = oppDeckList;

			if (enableEventCall)
			{
				Target.EventHolder.OnMultiDeckWatch.Call(ownDeckList, oppDeckList);
			}
		}

		/// <summary>
		/// ParseWatchData yields the new state, which is then mapped to Ready or CancelReady calls.
		/// PREPARATION and READY only act on a change. LOADEND and BATTLE act on every reply, so
		/// repeated replies during loading keep checking whether both sides have reached BATTLE.
		/// </summary>
		private void ReceivedWatch(Dictionary<string, object> received)
		{
			int state;
			ParseWatchData(received, out state);

			var oldState = _currentState;
			_currentState = state;

			switch ((STATE)state)
			{
				case STATE.PREPARATION:
				{
					// Going back to PREPARATION from any known state cancels readiness; the first
					// reply, with oldState -1, does not.
					if (oldState != _currentState && oldState != -1)
					{
						Target.CancelReady();
					}
					break;
				}
				case STATE.READY:
				{
					if (oldState != _currentState)
					{
						Target.Ready();
					}
					break;
				}
				case STATE.LOAD:
				{
					if (oldState != _currentState)
					{
						Target.Ready();
					}
					break;
				}
				case STATE.LOADEND:
				case STATE.BATTLE:
				{
					Target.Ready();

					//タイムアウトするまでに開始のWatchBattleが読み出さないとタイムアウトする
					if (isExistBattle)
					{
						Target.ReadyRoom();

						// IsWatchBattleLoadStart is shared on the room controller, so only the
						// first of the two controllers to get here starts the load timer.
						if (_timeOutCoroutine == null && !_roomConnectController.IsWatchBattleLoadStart)
						{
							_roomConnectController.IsWatchBattleLoadStart = true;
							this.StartTimeOut(LOADING_TIMER);
						}

						var own = _roomConnectController.OwnCtrl as PlayerControllerForWatching;
						var opp = _roomConnectController.OppoCtrl as PlayerControllerForWatching;

						// Needs both controllers at BATTLE. Each one removes its own watch
						// dispatch, but only the owner starts WaitTillBattleCreate, so the
						// do-watch call happens once.
						if ((own.GetCurrentState() == (int)STATE.BATTLE) && (opp.GetCurrentState() == (int)STATE.BATTLE))
						{
							_roomConnectController.RemoveWatchEventDispath(Target.IsOwner);

							if (Target.IsOwner)
							{
								_roomConnectController.NetworkAgent.StartCoroutine(WaitTillBattleCreate());
							}
						}
					}
					break;
				}
			}
		}

		public void ReceiveOpponentBeginCreateDeck()
		{
			Target.SelectedDeck = null;
			Target.EventHolder.OnSelectDeckOpen.Call();
		}

		/// <summary>
		/// Stores the three candidate classes and characters, plus chaos ids and usable classes for
		/// the chaos format. It then marks the deck start, flags a retry under multi-deck rules,
		/// clears earlier draft state, and on the non-owner side stops showing the opponent's deck
		/// count by notifying 0.
		/// </summary>
		public void ReceiveTwoPickBeginCreateDeck(Dictionary<string, object> getData)
		{
			// Turns a boxed list into an int array; the source must be a List<object> or the call
			// fails.
			System.Func<object, int[]> GetIntArray = (source) => { return (source as List<object>)
				.Select((x) => ConvertValue.ToInt(x)).ToArray(); };

			var classdata = getData["candidateClassIds"] as Dictionary<string, object>;
			TwoPickData.CandidateClassIds = new int[3] { ConvertValue.ToInt(classdata["classId1"]), ConvertValue.ToInt(classdata["classId2"]), ConvertValue.ToInt(classdata["classId3"]) };

			TwoPickData.CandidateCharacterIds = new int[]{
				ConvertValue.ToInt(classdata["charaId1"]),
				ConvertValue.ToInt(classdata["charaId2"]),
				ConvertValue.ToInt(classdata["charaId3"])
			};

			if (_roomConnectController.IsChaosFormat)
			{
				TwoPickData.CandidateChaosIds = new int[]{
					ConvertValue.ToInt(classdata["chaosId1"]),
					ConvertValue.ToInt(classdata["chaosId2"]),
					ConvertValue.ToInt(classdata["chaosId3"])
				};
				TwoPickData.CandidateChaosSourceClassIds = new int[][]{
					GetIntArray(classdata["usableClassIds1"]),
					GetIntArray(classdata["usableClassIds2"]),
					GetIntArray(classdata["usableClassIds3"])
				};
			}

			TwoPickData.IsBeginDeckStart = true;
			if (_roomConnectController.IsMultiDeckRule)
			{
				TwoPickData.IsRetryDeckCreate = true;
			}

			//IsBeginDeckStartとぐるぐるのデッキ作成する時にデッキリセットを呼ぶ
			TwoPickDeckReset();

			//クラスやキャラ決めが表示されている時は相手からの人数の受信をやめる
			if (Target.IsOwner == false)
			{
				SetNotifyDeckCreateNumber(0);
			}
		}

		/// <summary>
		/// The selection message also carries the first candidates, so they are stored straight
		/// away.
		/// </summary>
		public void ReceiveTwoPickSelectClass(Dictionary<string, object> getData)
		{
			var classInfo = getData["classInfo"] as Dictionary<string, object>;
			TwoPickData.SelectedClassId = ConvertValue.ToInt(classInfo["selectedClassId"]);
			TwoPickData.SelectedCharacterId = ConvertValue.ToInt(classInfo["selectedCharaId"]);

			if (_roomConnectController.IsChaosFormat)
			{
				TwoPickData.SelectedChaosId = ConvertValue.ToInt(classInfo["selectedChaosId"]);
			}

			TwoPickCandidateCardSet(getData);
		}

		private void ReceivedGetDeck(Dictionary<string, object> received)
		{
			Data.RoomTwoPickMultiDeckInfo.SetDeckList(received);
		}

		/// <summary>
		/// Restarts the load timer; a running one is stopped first, so only one is active.
		/// </summary>
		private void StartTimeOut(int timer)
		{
			StopTimeOut();
			_timeOutCoroutine = _roomConnectController.NetworkAgent.StartCoroutine(this.StartTimeOutCorutine(timer));
		}

		private void StopTimeOut()
		{
			if (_timeOutCoroutine != null)
			{
				_roomConnectController.NetworkAgent.StopCoroutine(_timeOutCoroutine);
				_timeOutCoroutine = null;
			}
		}

		/// <summary>
		/// Without an agent no result timer can run, so nothing is started.
		/// </summary>
		private void StartResultTimeOut(int timer)
		{
			if (_roomConnectController.NetworkAgent != null)
			{
				StopResultTimeOut();
				_timeOutResultCoroutine = _roomConnectController.NetworkAgent.StartCoroutine(this.StartTimeOutCorutine(timer));
			}
		}

		private void StopResultTimeOut()
		{
			if (_timeOutResultCoroutine != null)
			{
				_roomConnectController.NetworkAgent.StopCoroutine(_timeOutResultCoroutine);
				_timeOutResultCoroutine = null;
			}
		}

		/// <summary>
		/// Counts down in whole seconds from the start tick. Example: with timer 30 it exits once
		/// 30 s have passed. It then clears the load flag, destroys the network agent (which also
		/// ends StartWatch) and picks the error or normal path.
		/// </summary>
		private IEnumerator StartTimeOutCorutine(int timer)
		{
			var oldTimer = TimeUtil.GetAbsoluteTime().Ticks;
			while (timer - NetworkUtility.GetTimeSpanSecond(oldTimer) > 0)
			{
				yield return null;
			}

			_roomConnectController.IsWatchBattleLoadStart = false;

			this.StopTimeOut();
			ToolboxGame.DestroyNetworkAgent();

			// タイムアウトが先に呼ばれたらエラー終了。ResultTimeOutが先に呼ばれたら正常終了。
			if (_timeOutResultCoroutine == null)
			{
				this.ShowErrorDialog();
			}
			else
			{
				System.Action returnAction = delegate ()
				{
					UIManager.ChangeViewSceneParam systemParam = new UIManager.ChangeViewSceneParam();
					systemParam.OnChange = delegate ()
					{
						UIManager.GetInstance().CloseInSceneLoadingBattle();
					};

					var own = _roomConnectController.OwnCtrl as PlayerControllerForWatching;
					var opp = _roomConnectController.OppoCtrl as PlayerControllerForWatching;

					// Normal return: if both players had reached BATTLE the viewer goes to MyPage;
					// otherwise both watch dispatches are removed and the Room scene is shown
					// again.
					if ((own.GetCurrentState() >= (int)STATE.BATTLE) && (opp.GetCurrentState() >= (int)STATE.BATTLE))
					{
						// マイページへ
						UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, systemParam);
					}
					else
					{
						_roomConnectController.RemoveWatchEventDispath(true);
						_roomConnectController.RemoveWatchEventDispath(false);
						UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room, systemParam);
					}
				};

				if (GameMgr.GetIns().GetBattleCtrl() != null)
				{
					UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(returnAction));
				}
				else
				{
					UIManager.GetInstance().CloseInSceneLoadingBattle();
					returnAction();
				}
			}
		}

		/// <summary>
		/// タイムアウト時のエラーを表示
		/// </summary>
		private void ShowErrorDialog()
		{
			// The close dialog's only button runs ReturnScene, which tears down any battle before
			// changing scene.
			var dialog = UIManager.GetInstance().CreateDialogClose();

			dialog.SetSize(DialogBase.Size.S);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetFadeButtonEnabled(false);
			dialog.SetPanelDepth(5400, false);
			dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;

			dialog.SetTitleLabel(Data.SystemText.Get("Common_0021"));
			dialog.SetText(Data.SystemText.Get("RoomBattle_0049"), false);

			var doneCallback = new EventDelegate(ReturnScene);
			dialog.SetButtonDelegate(doneCallback, null, null);
		}

		/// <summary>
		/// With a running battle the scene change waits for BattleEndCoroutin; otherwise views and
		/// matching loading are closed first.
		/// </summary>
		private void ReturnScene()
		{
			if (GameMgr.GetIns().GetBattleCtrl() != null)
			{
				UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(ChangeScene));
			}
			else
			{
				UIManager.GetInstance().OffViewAll();
				UIManager.GetInstance().CloseInSceneLoadingMatching();
				ChangeScene();
			}
		}

		/// <summary>
		/// シーンの遷移(共通部分)
		/// </summary>
		private void ChangeScene()
		{
			if (_roomConnectController.IsGathering)
			{
				var param = new UIManager.ChangeViewSceneParam();
				param.OnFinishChangeView = delegate
				{
					UIManager.GetInstance().CloseInSceneLoadingMatching();
					UIManager.GetInstance().CloseInSceneLoadingBattle();
				};
				param.IsUpdateFooterMenuTexture = true;

				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering, param);
			}
			else
			{
				var param = new UIManager.ChangeViewSceneParam();
				// The MyPage menu index depends on whether the room is a convention. Only
				// non-convention rooms reopen room match once the view has changed.
				param.MyPageMenuIndex = (_roomConnectController.IsConvention) ? 3 : 2;
				param.IsCutCardMotion = true;
				param.OnFinishChangeView = delegate
				{
					UIManager.GetInstance().CloseInSceneLoadingMatching();
					UIManager.GetInstance().CloseInSceneLoadingBattle();

					if (!_roomConnectController.IsConvention)
					{
						MyPageMenu.Instance.GoToRoomMatch();
					}
				};

				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
			}
		}

		private IEnumerator BattleEndCoroutin(System.Action callback)
		{
			// 一フレーム遅らせないとたまにバトル画面が残る
			yield return null;

			// BattleEnd runs only after battle loading has finished.
			SBattleLoad battleLoad = BattleManagerBase.GetIns().SBattleLoad;
			while (!battleLoad.isLoadEnd)
			{
				yield return null;
			}

			yield return GameMgr.GetIns().GetBattleCtrl().BattleEnd(null);

			callback();
		}

		/// <summary>
		/// Waits until the battle manager and its loader exist and loading is done. It then calls
		/// the do-watch API for the room kind and applies the returned deck replacements. Only then
		/// does it stop the load timer and start the battle, and the battle-phase poll handler is
		/// attached when the opening begins.
		/// </summary>
		private IEnumerator WaitTillBattleCreate()
		{
			while (BattleManagerBase.GetIns() == null || BattleManagerBase.GetIns().SBattleLoad == null || !BattleManagerBase.GetIns().SBattleLoad.isLoadEnd)
			{
				yield return null;
			}

			RoomDoWatchTaskBase doWatchTask;

			if (_roomConnectController.IsConvention)
			{
				var doWatchTaskConvention = new ConventionRoomDoWatchTask();
				doWatchTaskConvention.SetParameter(_roomConnectController.RoomID, _roomConnectController.ConventionInfo.Id);
				doWatchTask = doWatchTaskConvention;
			}
			else if (_roomConnectController.IsGathering)
			{
				var doWatchTaskGathering = new GatheringRoomDoWatchTask();
				doWatchTaskGathering.SetParameter(_roomConnectController.RoomID);
				doWatchTask = doWatchTaskGathering;
			}
			else
			{
				var doWatchTaskOpenRoom = new OpenRoomDoWatchTask();
				doWatchTaskOpenRoom.SetParameter(_roomConnectController.RoomID);
				doWatchTask = doWatchTaskOpenRoom;
			}

			// ConnectAPI only reports success, so if the request fails this coroutine keeps
			// waiting and ServerError handles the failure.
			bool recceiveDoWatchAPIResult = false;
			ConnectAPI(doWatchTask, () =>
			{
				recceiveDoWatchAPIResult = true;
			});

			while (!recceiveDoWatchAPIResult)
			{
				yield return null;
			}

			var bm = BattleManagerBase.GetIns() as NetworkBattleManagerBase;

			// owner_deck and guest_deck are optional arrays of entries holding idx and cardId;
			// each entry replaces one deck slot on the watch battle manager.
			JsonData data = doWatchTask.ResponseData["data"];

			if (data.Keys.Contains("owner_deck"))
			{
				JsonData ownerDeck = data["owner_deck"];
				for (int i = 0; i < ownerDeck.Count; i++)
				{
					JsonData cardCell = ownerDeck[i];
					bm.ReplaceDeckCardOnWatch(true, cardCell["idx"].ToInt(), cardCell["cardId"].ToInt());
				}
			}

			if (data.Keys.Contains("guest_deck"))
			{
				JsonData guestDeck = data["guest_deck"];
				for (int i = 0; i < guestDeck.Count; i++)
				{
					JsonData cardCell = guestDeck[i];
					bm.ReplaceDeckCardOnWatch(false, cardCell["idx"].ToInt(), cardCell["cardId"].ToInt());
				}
			}

			// Clearing the flag and stopping the timer before StartBattle keeps the 30 s load
			// timeout from firing once the battle is running.
			_roomConnectController.IsWatchBattleLoadStart = false;
			this.StopTimeOut();
			Target.StartBattle();

			// The handler is created at opening so it gets the watch battle manager instance.
			// After that, OnReceived ignores watch replies and StartWatch switches to sequence
			// requests.
			BattleManagerBase.GetIns().OnStartOpening += delegate (bool isFirst)
			{
				_watchEmitInterval = GameMgr.GetIns().HasAuthAdmin ? ADMIN_WATCH_INTERVAL : WATCH_INTERVAL;

				_networkBattleMgr = BattleManagerBase.GetIns() as NetworkWatchBattleMgr;
				_watchDataHandler = new WatchDataHandler(_networkBattleMgr, _roomConnectController, _constWaitTime);
				_roomConnectController.NetworkAgent.OnReceivedEvent += _watchDataHandler.OnBattleReceived;
				_isBattleWatchStart = true;
			};
		}

		/// <summary>
		/// 0 when the id is the owner's viewer id, 1 for any other id, including unknown ones.
		/// </summary>
		private int DecideFirstUser(int id)
		{
			if (id == _roomConnectController.OwnCtrl.Target.ViewerId)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}

		bool isOwner(int id)
		{
			if (id == _roomConnectController.OwnCtrl.Target.ViewerId)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Order matters: user info (non-owner only), then roomInfo state, leave counts, release,
		/// battle count, first turn, and from LOAD on the battle user info. The owner's
		/// release-dialog case and the non-owner's release case return early and skip the later
		/// steps. state stays INIT when this player is not in roomInfo.
		/// </summary>
		private void ParseWatchData(Dictionary<string, object> received, out int state)
		{
			state = (int)STATE.INIT;

			// Any watch reply counts as contact, which restarts the silence timeout in StartWatch.
			_roomTimeOutCounter = 0.0f;

			var isEnterOpponent = false;
			var isSetUpSelfInfo = false;
			// 自分の情報受信
			if (Target.IsOwner == false && received.TryGetValue("userInfo", out object userInfo))
			{
				var userInfoDict = userInfo as Dictionary<string, object>;
				if (userInfoDict != null)
				{
					var userInfoData = new RoomBattleWatchTaskBase.UserInfo(userInfoDict);

					// Depending on isOwner, the received info fills either the owner controller or
					// this (opponent) controller after reinitialising that player with a win count
					// of 0.
					if (Convert.ToInt32(userInfoDict["isOwner"]) == 1)
					{
						_roomConnectController.InitializeOwnPlayer();
						var own = _roomConnectController.OwnCtrl as PlayerControllerForWatching;
						own.Target.WinCount = 0;
						own.SetupUserInfo(userInfoData, own.Target);

						own.Target.EnterRoom();
						isSetUpSelfInfo = true;
					}
					else
					{
						_roomConnectController.InitializeOpponentPlayer();

						Target.WinCount = 0;

						SetupUserInfo(userInfoData, Target);
						isEnterOpponent = true;
						isSetUpSelfInfo = true;
					}
				}
			}

			//いなくなった人に対して、もういませんよと渡している
			if (received.TryGetValue("roomInfo", out object roomInfo))
			{
				var roomInfoDict = roomInfo as Dictionary<string, object>;
				if (roomInfoDict != null)
				{
					var isExistInRoomInfo = false;

					// Picks this player's state by matching its viewer id against each key. A
					// newly entered opponent is announced only once its state is PREPARATION or
					// later.
					foreach (var viewerIdStr in roomInfoDict.Keys)
					{
						var viewerId = Convert.ToInt32(viewerIdStr);
						if (Target.ViewerId == viewerId)
						{
							state = Convert.ToInt32(roomInfoDict[viewerIdStr]);
							isExistInRoomInfo = true;

							if (isEnterOpponent && state >= (int)STATE.PREPARATION)
							{
								Target.EnterRoom();
							}
						}
					}

					if (isExistInRoomInfo)
					{
						// For the owner, a state below PREPARATION means the room has been
						// released, so the release dialog is shown and the rest of the parsing is
						// skipped.
						if (Target.IsOwner && state < (int)STATE.PREPARATION)
						{
							RoomBase.GetInstance().CreateReleaseRoomDialog();
							return;
						}
					}
					else
					{
						// A valid player missing from roomInfo has left. That player is
						// reinitialised, the other side's decks, wins and enemy data are cleared,
						// and this player exits with a viewer id of 0.
						if (Target.IsValid)
						{
							if (Target.IsOwner)
							{
								_roomConnectController.InitializeOwnPlayer();
								_roomConnectController.OppoCtrl.Target.ClearDeckListAndWin();
								_roomConnectController.OppoCtrl.Target.OnLeaveEnemy();
							}
							else
							{
								_roomConnectController.InitializeOpponentPlayer();
								_roomConnectController.OwnCtrl.Target.ClearDeckListAndWin();
								_roomConnectController.OwnCtrl.Target.OnLeaveEnemy();
								_roomConnectController.FormatEventHandler.OnLeaveOpponent();
							}

							Target.ExitRoom();
							Target.ViewerId = 0;
						}
					}
				}
			}

			if (Target.IsOwner == false)
			{
				ParseLeaveCount(received, state, isSetUpSelfInfo);
			}

			if (received.TryGetValue("release", out object release))
			{
				_roomConnectController.IsRelease = true;

				if (Target.IsOwner == false)
				{
					// All agent receive handlers are cleared before the room-closed event is
					// raised on the non-owner side.
					_roomConnectController.NetworkAgent.OnReceivedEvent = null;
					Target.EventHolder.OnCloseRoom.Call();
					return;
				}
			}

			if (received.TryGetValue("battleNum", out object battleNum))
			{
				_roomConnectController.TotalBattleNum = Convert.ToInt32(battleNum);
			}

			// Only the owner controller sets TurnState, giving 0 when the owner goes first and 1
			// otherwise.
			if (Target.IsOwner && received.TryGetValue("firstTurn", out object firstTurn))
			{
				int firstTurnUser = Convert.ToInt32(firstTurn);
				GameMgr.GetIns().GetNetworkUserInfoData().TurnState = DecideFirstUser(firstTurnUser);
			}

			if (state >= (int)STATE.LOAD)
			{
				if (received.TryGetValue("uinfoList", out object uinfoList))
				{
					var uinfoListDict = uinfoList as List<object>;
					if (uinfoListDict != null)
					{
						_receivedBattleInfo = true;

						// Finds the uinfoList entry for a player's viewer id and fills in missing
						// fieldId, seed and profile keys from the message or the Player. The entry
						// is changed in place and returned; null means the player has no entry.
						System.Func<Player, Dictionary<string, object>> SearchUserInfo = delegate (Player player)
						{
							var info = uinfoListDict.Find(delegate (object entry)
							{
								return (entry as Dictionary<string, object>)["viewerId"].ToString() == player.ViewerId.ToString();
							}) as Dictionary<string, object>;

							if (info == null)
							{
								return null;
							}

							if (received.TryGetValue("fieldId", out object fieldId) && !info.ContainsKey("fieldId"))
							{
								// The simple-stage preference replaces the server's field id with
								// a fixed value.
								if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SIMPLE_STAGE))
								{
									fieldId = 9;
								}

								info.Add("fieldId", fieldId);
							}
							if (received.TryGetValue("seed", out object seed) && !info.ContainsKey("seed"))
							{
								info.Add("seed", seed);
							}
							if (!info.ContainsKey("rank"))
							{
								info.Add("rank", player.Rank);
							}
							if (!info.ContainsKey("degreeId"))
							{
								info.Add("degreeId", player.Degree);
							}
							if (!info.ContainsKey("emblemId"))
							{
								info.Add("emblemId", player.Emblem);
							}
							if (!info.ContainsKey("country_code"))
							{
								info.Add("country_code", player.Country);
							}
							if (!info.ContainsKey("userName"))
							{
								info.Add("userName", player.Name);
							}
							if (!info.ContainsKey("isOfficial"))
							{
								info.Add("isOfficial", player.IsOfficialUser);
							}

							return info;
						};

						var selfInfo = SearchUserInfo(_roomConnectController.OwnCtrl.Target);
						GameMgr.GetIns().SettingSelfInfo(selfInfo, true);

						var opponentInfo = SearchUserInfo(_roomConnectController.OppoCtrl.Target);
						if (opponentInfo != null)	// ランダムで解像度違いだとnullが来る
						{
							GameMgr.GetIns().SettingOpponentInfo(opponentInfo, true);
						}

						// Runs after both infos are set, before isExistBattle lets ReceivedWatch
						// start the loading timeout.
						Data.RoomTwoPickBeforeBattleInfo.SelfInfoClasIdCopyTwoPickDraftData();

						isExistBattle = true;
					}
				}
			}
		}

		/// <summary>
		/// Last accepted leave counts for owner and guest, compared with each reply's leaveCount.
		/// </summary>
		int _leaveCountOwner;
		int _leaveCountGuest;

		/// <summary>
		/// A changed count means a leave unless the same message also carried user info (anyEntry);
		/// then the new count is taken without clearing anything. Example: stored guest 1, reply
		/// [0,2] without user info gives isLeaveOpponent; after clean-up the stored counts become 0
		/// and 2.
		/// </summary>
		private void ParseLeaveCount(Dictionary<string, object> received, int state, bool anyEntry)
		{
			var isLeaveOpponent = false;
			var isLeaveSelf = false;
			var leaveCountOwner = _leaveCountOwner;
			var leaveCountGuest = _leaveCountGuest;
			if (received.TryGetValue("leaveCount", out object leaveCount))
			{
				var leaveCountData = leaveCount as List<object>;

				leaveCountOwner = Convert.ToInt32(leaveCountData[0]);
				leaveCountGuest = Convert.ToInt32(leaveCountData[1]);

				if (_leaveCountGuest != leaveCountGuest)
				{
					if (anyEntry)
					{
						_leaveCountGuest = leaveCountGuest;
					}
					else
					{
						isLeaveOpponent = true;
					}
				}

				if (_leaveCountOwner != leaveCountOwner)
				{
					if (anyEntry)
					{
						_leaveCountOwner = leaveCountOwner;
					}
					else
					{
						isLeaveSelf = true;
					}
				}
			}

			// A state below PREPARATION while RoomBase still shows an opponent is treated as the
			// opponent leaving, even when the counts are unchanged.
			if (state < (int)STATE.PREPARATION && RoomBase.GetInstance().IsExistOppo)
			{
				isLeaveOpponent = true;
			}

			if (isLeaveOpponent || isLeaveSelf)
			{
				var own = ((_roomConnectController.OwnCtrl as PlayerControllerForWatching));
				if (isLeaveOpponent)
				{
					if (Target.IsValid)
					{
						_roomConnectController.InitializeOpponentPlayer();
						_roomConnectController.OwnCtrl.Target.ClearDeckListAndWin();
						_roomConnectController.OwnCtrl.Target.OnLeaveEnemy();
            _roomConnectController.FormatEventHandler.OnLeaveOpponent();
						Target.ExitRoom();
					}
				}

				if (isLeaveSelf)
				{
					if (own.Target.IsValid)
					{
						_roomConnectController.InitializeOwnPlayer();
						_roomConnectController.OppoCtrl.Target.ClearDeckListAndWin();
						_roomConnectController.OppoCtrl.Target.OnLeaveEnemy();
						own.Target.ExitRoom();
					}
				}

				// Both this controller's sequence and the owner's next poll go back to 0, because
				// after a leave the sequence starts over.
				SeqenceNo = 0;
				own.resetSeq = true;
				OnLeaveGuest();
				if (_roomConnectController.IsTwoPick)
				{
					TwoPickReset();
				}

				if (isLeaveSelf)
				{
					SetupUserInfo(null, own.Target);
				}

				if (isLeaveOpponent)
				{
					SetupUserInfo(null, Target);
				}

				_leaveCountGuest = leaveCountGuest;
				_leaveCountOwner = leaveCountOwner;
			}
		}

		/// <summary>
		/// Returns LEFT for any turn outside the recorded range, including negative turns.
		/// </summary>
		public TwoPickCardSelectBase.PICK_SIDE GetTwoPickSelectSide(int pickTurn)
		{
			if (pickTurn < 0 || pickTurn >= _selectPickSide.Count)
			{
				return TwoPickCardSelectBase.PICK_SIDE.LEFT;
			}

			return _selectPickSide[pickTurn];
		}

		/// <summary>
		/// The pick is worked out by comparing decks. Each card saved from the last known deck is
		/// removed once from the new deck, and the two cards left are this turn's pick. Example:
		/// saved [a,b,c,d], new [a,b,c,d,e,f] gives pickTurn 4/2 = 2 and leftover [e,f].
		/// </summary>
		private void ParseTwoPickSelectCard(Dictionary<string, object> getData)
		{
			//候補見ないと困るし、カード受信してると候補情報も入ってるので見る。
			TwoPickCandidateCardSet(getData);

			Receive2PickSelectCardInfo(getData["deckInfo"] as Dictionary<string, object>);

			var oldDeckList = new List<int>(TwoPickData.Deck.cardIds);

			//２枚ずつ選択だとして何枚かをチェックする
			var pickTurn = _saveTwoPickDeck.Count / 2;

			//前回のデッキに比べて違うカードがあるはず
			for (int i = 0; i < _saveTwoPickDeck.Count; i++)
			{
				var findIndex = oldDeckList.IndexOf(_saveTwoPickDeck[i]);
				oldDeckList.RemoveAt(findIndex);
			}

			//絶対2枚違うはずなので、それ以外なら不明なエラー
			TwoPickChoice pickData = new TwoPickChoice();
			if (oldDeckList.Count == 2)
			{
				//カード候補のどちらを選択したか判定
				pickData = new TwoPickChoice(oldDeckList);
			}
			else if (oldDeckList.Count == 0 || oldDeckList.Count == FormatBehaviorManager.TWO_PICK_MAX)
			{
				//前に把握した時のデッキから変更が無いのでスキップ
				return; //上記処理で_saveTwoPickDeckに情報を入れていないので入れてはいけない
			}
			else
			{
				UnityEngine.Debug.LogError("未知の通信。2Pickで１度に選択されたカード数が２枚じゃありません(" + oldDeckList.Count + "枚");
			}
			var turn = 0;
			// LEFT is recorded when both picked cards match candidate slot 0 of that turn, and
			// RIGHT otherwise.
			if (pickData.IsExistCardNo(TwoPickData.CandidateCardIds[pickTurn, turn][0]) &&
				pickData.IsExistCardNo(TwoPickData.CandidateCardIds[pickTurn, turn][1]))
			{
				_selectPickSide.Add(TwoPickCardSelectBase.PICK_SIDE.LEFT);
			}
			else
			{
				_selectPickSide.Add(TwoPickCardSelectBase.PICK_SIDE.RIGHT);
			}

			// The new deck becomes the reference for the next diff.
			_saveTwoPickDeck = new List<int>(TwoPickData.Deck.cardIds);

			TwoPickData.IsSendCardPick = true;
			if (getData.ContainsKey("deckNumber"))
			{
				if(Target.IsOwner == false)
				{
					SetNotifyDeckCreateNumber(ConvertValue.ToInt(getData["deckNumber"]));
				}
			}

			if (getData.ContainsKey("isFinish"))
			{
				SelectDeckClose();
			}
		}

		/// <summary>
		/// Replaces TwoPickData.Deck with the class, skin and card ids from deckInfo and closes the
		/// deck selection.
		/// </summary>
		private void Receive2PickSelectCardInfo(Dictionary<string, object> deckInfo)
		{
			TwoPickData.Deck = new Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck();
			TwoPickData.Deck.classId = ConvertValue.ToInt(deckInfo["classId"]);
			TwoPickData.Deck.skinId = ConvertValue.ToInt(deckInfo["skinId"]);
			var data = (deckInfo["cardIds"] as List<object>).ToArray();

			TwoPickData.Deck.cardIds = new int[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				TwoPickData.Deck.cardIds[i] = ConvertValue.ToInt(data[i]);
			}

			SelectDeckClose();
		}

		/// <summary>
		/// Stores the candidates and deck, then runs the pick diff, which reads the same fields
		/// again.
		/// </summary>
		public void Receive2PickSelectCardSet(Dictionary<string, object> getData)
		{
			TwoPickCandidateCardSet(getData);

			Receive2PickSelectCardInfo(getData["deckInfo"] as Dictionary<string, object>);

			ParseTwoPickSelectCard(getData);
		}

		/// <summary>
		/// Each pass replaces TwoPickData.Deck, so after the loop it holds the last index's class,
		/// skin and cards. skinId and the card lists need at least as many entries as classId.
		/// </summary>
		public void Receive2PickDeckInfo(Dictionary<string, object> deckInfo)
		{
			List<int> classId = null;
			List<int> skinId = null;
			List<int>[] tempCardIdList = null;

			Convert2PickDeckData(deckInfo, out classId, out skinId, out tempCardIdList);

			for (int i = 0; i < classId.Count; i++)
			{
				TwoPickData.Deck = new Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck();
				TwoPickData.Deck.classId = classId[i];
				TwoPickData.Deck.skinId = skinId[i];
				TwoPickData.IsReceiveDeck = true;

				TwoPickData.Deck.cardIds = new int[tempCardIdList[i].Count];

				for (int k = 0; k < tempCardIdList[i].Count; k++)
				{
					TwoPickData.Deck.cardIds[k] = ConvertValue.ToInt(tempCardIdList[i][k]);
				}
			}

			//カオスで作るパターン
			if (_roomConnectController.IsChaosFormat && deckInfo.TryGetValue("chaosId", out object chaosId))
			{
				TwoPickData.SelectedChaosId = Convert.ToInt32(chaosId);
				TwoPickData.SelectedClassId = TwoPickData.Deck.classId;
				TwoPickData.SelectedCharacterId = TwoPickData.Deck.skinId;
			}

			SelectDeckClose();
		}

		/// <summary>
		/// Index 0 becomes the owner's selected deck and index 1 the opponent's, which is also
		/// stored in the data manager. Any further entries are built but not used. Every deck gets
		/// the room's two-pick sleeve.
		/// </summary>
		public void ReceiveDraftDeckCreate(Dictionary<string, object> draftDeck)
		{
			List<int> classId = null;
			List<int> skinId = null;
			List<int>[] tempCardIdList = null;

			Convert2PickDeckData(draftDeck, out classId, out skinId, out tempCardIdList);

			for (int i = 0; i < classId.Count; i++)
			{
				var tempCardIdsList = new List<int>();
				foreach (var cardId in tempCardIdList[i])
				{
					var card = ConvertValue.ToInt(cardId);
					tempCardIdsList.Add(card);
				}

				var deckData = new DeckData(Format.Max, DeckAttributeType.Invalid);
				deckData.SetDeckClassID(classId[i]);
				deckData.SetSkinId(skinId[i]);
				deckData.SetCardIdList(tempCardIdsList);
				deckData.SetDeckSleeveID(_roomConnectController.SelfSleeveIdForTwoPick);

				//自分
				if (i == 0)
				{
					_roomConnectController.OwnCtrl.Target.SelectedDeck = deckData;
					_roomConnectController.OwnCtrl.Target.EventHolder.DraftDeck.Call(deckData);
				}//相手
				else if (i == 1)
				{
					GameMgr.GetIns().GetDataMgr()._roomTwoPickDeckData = deckData;

					_roomConnectController.OppoCtrl.Target.SelectedDeck = deckData;
					_roomConnectController.OppoCtrl.Target.EventHolder.DraftDeck.Call(deckData);
				}
			}
		}

		/// <summary>
		/// A missing classId or skinId gives an empty list; a missing cardIds leaves tempCardIdList
		/// null. cardIds holds one list per class.
		/// </summary>
		private void Convert2PickDeckData(Dictionary<string, object> draftDeck, out List<int> classId, out List<int> skinId, out List<int>[] tempCardIdList)
		{
			classId = new List<int>();
			if (draftDeck.ContainsKey("classId"))
			{
				foreach (var id in draftDeck["classId"] as List<object>)
				{
					classId.Add(ConvertValue.ToInt(id));
				}
			}

			skinId = new List<int>();
			if (draftDeck.ContainsKey("skinId"))
			{
				foreach (var id in draftDeck["skinId"] as List<object>)
				{
					skinId.Add(ConvertValue.ToInt(id));
				}
			}

			tempCardIdList = null;
			if (draftDeck.ContainsKey("cardIds"))
			{
				//クラス別
				var tempCardIds0 = draftDeck["cardIds"] as List<object>;

				tempCardIdList = new List<int>[tempCardIds0.Count];
				for (int i = 0; i < tempCardIds0.Count; i++)
				{
					var tempCardIdsList = new List<int>();
					var cardIds0 = tempCardIds0[i] as List<object>;
					foreach (var cardId in cardIds0)
					{
						var card = ConvertValue.ToInt(cardId);
						tempCardIdsList.Add((card));
					}

					tempCardIdList[i] = tempCardIdsList;
				}
			}
		}

		/// <summary>
		/// The candidate table has 15 turns with 2 choices each and is created on first use. The
		/// turn comes from the first entry and is 1-based; turn 3 fills row 2. Exactly the first
		/// two entries are read as the two choices.
		/// </summary>
		protected void TwoPickCandidateCardSet(Dictionary<string, object> inGetData)
		{
			var tempTwoPickCandidateCardList = inGetData["candidateCardList"] as List<object>;

			if (TwoPickData.CandidateCardIds == null)
			{
				TwoPickData.CandidateCardIds = new List<int>[15, 2];
			}

			var PickGetTurn = ConvertValue.ToInt((tempTwoPickCandidateCardList[0] as Dictionary<string, object>)["turn"]) - 1;//1開始を0開始に変換

			//カード候補の切り替え
			for (int i = 0; i < 2; i++)
			{
				var cardDatas = tempTwoPickCandidateCardList[i] as Dictionary<string, object>;
				TwoPickData.CandidateCardIds[PickGetTurn, i] = new List<int>() { ConvertValue.ToInt(cardDatas["cardId1"]), ConvertValue.ToInt(cardDatas["cardId2"]) };
			}
			TwoPickData.PickGetTurn = PickGetTurn;
		}

		//2pick or shuffle draftに戻る時にリセットする
		public void TwoPickReset()
		{
			var own = _roomConnectController.OwnCtrl as PlayerControllerForWatching;
			own.TwoPickData = new TwoPickWatchData();
			own.TwoPickData.IsReset = true;
			_saveTwoPickDeck = new List<int>();
			_selectPickSide = new List<TwoPickCardSelectBase.PICK_SIDE>();
		}

		/// <summary>
		/// The owner side only stores the count; the non-owner side also updates the shown
		/// deck-creation number.
		/// </summary>
		public void ReceiveTwoPickSelectedCardNumber(Dictionary<string, object> getData)
		{
			if (getData.ContainsKey("deckNumber"))
			{
				Target.DeckCreateNumber = ConvertValue.ToInt(getData["deckNumber"]);
				if (Target.IsOwner == false)
				{
					SetNotifyDeckCreateNumber(Target.DeckCreateNumber);
				}
			}

			if (getData.ContainsKey("isFinish"))
			{
				SelectDeckClose();
			}
		}

		/// <summary>
		/// retry_deck_create resets draft data only on the owner controller; draftDeckReset raises
		/// the reset event on the opponent player.
		/// </summary>
		public void ReceiveRoomNotify(Dictionary<string, object> getData)
		{
			var notify = getData["notify"] as Dictionary<string, object>;

			if (notify.ContainsKey("retry_deck_create"))
			{
				if (Target.IsOwner)
				{
					TwoPickData.IsRetryDeckCreate = true;
					TwoPickDeckReset();
				}
			}
			else if (notify.ContainsKey("draftDeckReset"))
			{
				(_roomConnectController.OppoCtrl.Target).EventHolder.OnTwoPickDeckReset.Call();
			}
		}

		public void ReceiveChatStamp(Dictionary<string, object> getData)
		{
			var chatStampId = ConvertValue.ToInt((getData["chatStamp"] as Dictionary<string, object>)["stamp"]);
			Target.LastEmoteId = chatStampId;
			this.Emote(chatStampId);
		}

		/// <summary>
		/// Clears the class choice, deck, candidates, shared two-pick deck and pick history, so the
		/// next pick diff starts from an empty deck.
		/// </summary>
		protected void TwoPickDeckReset()
		{
			TwoPickData.SelectedClassId = 0;
			TwoPickData.SelectedCharacterId = 0;
			TwoPickData.Deck = null;
			TwoPickData.CandidateCardIds = null;

			//全体情報も消す
			Data.RoomTwoPickInfo.deckData = new Deck();
			Data.RoomTwoPickInfo.deckData.cardIds = new int[0];

			_saveTwoPickDeck = new List<int>();
			_selectPickSide = new List<TwoPickCardSelectBase.PICK_SIDE>();

			Target.SelectedDeck = null;
		}

		/// <summary>
		/// Win lists are cleared before the deck lists are replaced and the multi-deck event is
		/// raised.
		/// </summary>
		public void ReceiveDeckEntry(Dictionary<string, object> getData)
		{
			//マルチデッキの勝敗リスト初期化
			_roomConnectController.OwnCtrl.Target.MultiDeckWinClassList = null;
			_roomConnectController.OppoCtrl.Target.MultiDeckWinClassList = null;

			//2人目以降の人
			ReceiveInitWatchDeckList(getData["deckList"] as Dictionary<string, object>, true);
		}

		/// <summary>
		/// Only the non-owner controller acts, so one message handled by both controllers resets
		/// the decks, wins and two-pick lists of both players once.
		/// </summary>
		public void ReceiveRematch()
		{
			//データと画面を再マッチ状態に戻す
			if (Target.IsOwner == false)
			{
				Target.EventHolder.OnMultiDeckRematch.Call();

				var own = _roomConnectController.OwnCtrl.Target;
				var opp = _roomConnectController.OppoCtrl.Target;

				own.ClearDeckListAndWin();
				opp.ClearDeckListAndWin();
				own.ClearTwoPickMultiDeckList();

				_roomConnectController.FormatEventHandler.OnMultiDeckRematchDecide();

				_roomConnectController.OwnCtrl.Target.EventHolder.OnMultiDeckRematchDecide.Invoke();
			}
		}

		/// <summary>
		/// Sends GetDeck with no payload; OnReceived passes the reply to ReceivedGetDeck only while
		/// no battle handler exists.
		/// </summary>
		public void EmitGetDeck(int viewerId)
		{
			_roomConnectController.NetworkAgent.EmitMsgPack(
				RoomParamKey.WatchUriNames[SEND_PARAMETER.GetDeck],
				RealTimeNetworkAgent.EmitCategory.watch,
				null,
				null, true);
		}

		/// <summary>
		/// Drops multi-deck results, the opponent's deck list and both ban decks after a leave.
		/// </summary>
		public void OnLeaveGuest()
		{
			var own = _roomConnectController.OwnCtrl.Target;
			var opp = _roomConnectController.OppoCtrl.Target;

			own.MultiDeckWinClassList = null;
			opp.MultiDeckWinClassList = null;
			opp.DeckList = null;
			own.BanDeck = null;
			opp.BanDeck = null;
		}

		/// <summary>
		/// OnReceived matches the names against the reply uri, and they also index
		/// RoomParamKey.WatchUriNames.
		/// </summary>
		public enum SEND_PARAMETER
		{
			InitWatch = 0,
			Watch = 1,
			GetDeck = 2,
			users = 3,
			wSeq = 4,
			pRSeq = 5,
		}

		/// <summary>
		/// Values are compared with &lt; and &gt;=, so their order sets the phases. MAX has the
		/// same value as BATTLE.
		/// </summary>
		public enum STATE
		{
			INIT = -1,
			PREPARATION = 200,
			READY = 201,
			LOAD = 202,
			LOADEND = 310,
			BATTLE = 400,
			MAX = 400,
		}
	}
}

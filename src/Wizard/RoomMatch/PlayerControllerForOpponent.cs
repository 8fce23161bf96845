/*
 * Turns room-match messages from the real-time network into actions for the opponent player, and
 * forwards some of them to the own-player controller and the room connect controller. Two handlers
 * share the network agent's receive event. OnConnectSuccess attaches OnReceiveFast, which only
 * reacts to the server's result for room creation or entry. When the room's OnConnectDone fires,
 * the constructor's handler detaches OnReceiveFast and attaches OnReceived. OnReceived does
 * nothing until StartReceive clears _isNotPlayReceive, and OnRoomInitializeStart sets that flag
 * again. SetSkipSeqNumber arms CheckSeqSkip, which drops replayed listed messages whose playSeq is
 * at or below the threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Wizard.Data;
using UnityEngine;
using Wizard.Battle.Recovery;

namespace Wizard.RoomMatch
{
	public class PlayerControllerForOpponent : PlayerController
	{
		/// <summary>
		/// URIs that CheckSeqSkip may drop by sequence number. A message with any other URI is
		/// never skipped, even when its playSeq is at or below the threshold.
		/// </summary>
		private static readonly ROOM_URI[] SEQ_SKIP_LIST = new ROOM_URI[]
		{
			ROOM_URI.RoomEntry,
			ROOM_URI.GatheringEntry,
			ROOM_URI.Kick,
			ROOM_URI.Leave,
			ROOM_URI.Rematch,
			ROOM_URI.DeckEntry,
			ROOM_URI.DeckBan,
			ROOM_URI.SetupComplete,
			ROOM_URI.RoomReady
		};

		/// <summary>
		/// Inclusive threshold: while skipping is armed, a listed message with playSeq up to and
		/// including this value is dropped.
		/// </summary>
		private int _skipSeqNo;

		/// <summary>
		/// False until SetSkipSeqNumber arms it; DisableSkipSeqNumber clears it without resetting
		/// the threshold.
		/// </summary>
		private bool _enableSkipSeq;

		/// <summary>
		/// Set by CheckSeqSkip from every message that carries playSeq, including messages it then
		/// skips. Undefined URIs never reach CheckSeqSkip, so they are not recorded.
		/// </summary>
		public int LastReceiveSeqNo { get; private set; }

		/// <summary>
		/// Set when a recovery user-state map lacks this opponent while the room still reports an
		/// opponent. Cleared as soon as a later map contains the opponent.
		/// </summary>
		public bool IsRecoveryOpponentStatusOffLineForExitRoom { get; private set; }

		/// <summary>
		/// Assigned in OnConnectSuccess; the OnConnectDone handler dereferences it, so connect
		/// success has to come before connect done.
		/// </summary>
		private RealTimeNetworkBattleAgent _networkAgent;

		/// <summary>
		/// Gate for OnReceived; starts true, so no room message is handled before StartReceive.
		/// </summary>
		private bool _isNotPlayReceive = true;

		/// <summary>
		/// Counts echoes of the player's own actions (isSelf) that the server has sent back: the
		/// last scene reached and the number of card-set selections.
		/// </summary>
		public PlayerControllerForOpponent.RecoveryReSendCheckData RecoveryReSendCheckDataInstance { get; private set; } = new PlayerControllerForOpponent.RecoveryReSendCheckData();

		public PlayerControllerForOpponent(Player target, RoomConnectController room)
			: base(target, room)
		{
			// Switches from the fast handler to the full one. Removing OnReceived before adding it
			// keeps it subscribed once even if the event fires again, since removing an absent
			// delegate changes nothing.
			room.OnConnectDone += delegate()
			{
				this._networkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Room);
				RealTimeNetworkBattleAgent networkAgent = this._networkAgent;
				networkAgent.OnReceivedEvent = (Action<Dictionary<string, object>>)Delegate.Remove(networkAgent.OnReceivedEvent, new Action<Dictionary<string, object>>(this.OnReceived));
				RealTimeNetworkBattleAgent networkAgent2 = this._networkAgent;
				networkAgent2.OnReceivedEvent = (Action<Dictionary<string, object>>)Delegate.Combine(networkAgent2.OnReceivedEvent, new Action<Dictionary<string, object>>(this.OnReceived));
				RealTimeNetworkBattleAgent networkAgent3 = this._networkAgent;
				networkAgent3.OnReceivedEvent = (Action<Dictionary<string, object>>)Delegate.Remove(networkAgent3.OnReceivedEvent, new Action<Dictionary<string, object>>(this.OnReceiveFast));
			};
		}

		/// <summary>
		/// Closes the OnReceived gate again while a room is being initialized.
		/// </summary>
		public void OnRoomInitializeStart()
		{
			this._isNotPlayReceive = true;
		}

		/// <summary>
		/// Removing before adding keeps OnReceiveFast subscribed once if connect success is
		/// reported more than once.
		/// </summary>
		public void OnConnectSuccess(RealTimeNetworkAgent network)
		{
			this._networkAgent = (network as RealTimeNetworkBattleAgent);
			RealTimeNetworkBattleAgent networkAgent = this._networkAgent;
			networkAgent.OnReceivedEvent = (Action<Dictionary<string, object>>)Delegate.Remove(networkAgent.OnReceivedEvent, new Action<Dictionary<string, object>>(this.OnReceiveFast));
			RealTimeNetworkBattleAgent networkAgent2 = this._networkAgent;
			networkAgent2.OnReceivedEvent = (Action<Dictionary<string, object>>)Delegate.Combine(networkAgent2.OnReceivedEvent, new Action<Dictionary<string, object>>(this.OnReceiveFast));
		}

		/// <summary>
		/// Early handler for the connect phase. Once recovery has failed it ignores everything. Win
		/// count and turn selection are parsed from every message, but only messages with a
		/// resultCode go on to the create and entry handling below.
		/// </summary>
		private void OnReceiveFast(Dictionary<string, object> received)
		{
			if (RecoveryManagerBase.failedRecoveryFlag)
			{
				return;
			}
			base.ParseWinCount(received);
			base.ParseTurnSelect(received);
			if (!received.Keys.Contains(NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.resultCode]))
			{
				return;
			}
			PlayerController.ROOM_URI room_URI = (PlayerController.ROOM_URI)Enum.Parse(typeof(PlayerController.ROOM_URI), received["uri"].ToString());
			PlayerControllerForOwn playerControllerForOwn = this._roomConnectController.OwnCtrl as PlayerControllerForOwn;
			NetworkBattleDefine.ReceiveNodeResultCode receiveNodeResultCode = (NetworkBattleDefine.ReceiveNodeResultCode)Enum.Parse(typeof(NetworkBattleDefine.ReceiveNodeResultCode), received[NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.resultCode]].ToString());
			// Tournament auto-join applies when the own controller has an auto-join task that is
			// entering a room whose gathering rule is a tournament.
			bool isTournamentAutoJoin = false;
			if (playerControllerForOwn.GatheringAutoJoinTaskInfo != null)
			{
				// In that case GatheringEntry is handled by the join path below rather than the
				// creation path.
				isTournamentAutoJoin = (playerControllerForOwn.GatheringAutoJoinTaskInfo.IsEntryRoom && playerControllerForOwn.GatheringAutoJoinTaskInfo.GatheringInfo.Rule.Type == GatheringRule.eType.TOURNAMENT);
			}
			// Creation path: only the owner acts. Success records SUCCESS and creates the battle
			// server; any other result records CONNECT_ERROR. A non-owner leaves the fast handler
			// attached here.
			if (room_URI == ROOM_URI.RoomCreate || (room_URI == ROOM_URI.GatheringEntry && !isTournamentAutoJoin))
			{
				if (playerControllerForOwn.Target.IsOwner)
				{
					if (receiveNodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.Success)
					{
						this._roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
						this.CreateRoomBattleServer(this._roomConnectController);
					}
					else
					{
						this._roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.CONNECT_ERROR;
					}
					// Detached after the owner's first result, so later results are not handled a
					// second time.
					RealTimeNetworkBattleAgent networkAgent = this._networkAgent;
					networkAgent.OnReceivedEvent = (Action<Dictionary<string, object>>)Delegate.Remove(networkAgent.OnReceivedEvent, new Action<Dictionary<string, object>>(this.OnReceiveFast));
				}
			}
			// Join path for guests, or for anyone in a tournament auto-join. For example, an owner
			// receiving GatheringEntry during auto-join skips the branch above and lands here.
			if (room_URI == ROOM_URI.RoomEntry || (room_URI == ROOM_URI.GatheringEntry && isTournamentAutoJoin))
			{
				if (!playerControllerForOwn.Target.IsOwner || isTournamentAutoJoin)
				{
					if (receiveNodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.Success)
					{
						this._roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.SUCCESS;
						this.EnterRoomBattleServer();
					}
					else if (receiveNodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.FoundRemovedUserErrorOppo)
					{
						this.ForceCloseWithDialogByRoomEntryError();
						this._roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.ERROR;
					}
					else
					{
						this._roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.CONNECT_ERROR;
					}
					RealTimeNetworkBattleAgent networkAgent2 = this._networkAgent;
					networkAgent2.OnReceivedEvent = (Action<Dictionary<string, object>>)Delegate.Remove(networkAgent2.OnReceivedEvent, new Action<Dictionary<string, object>>(this.OnReceiveFast));
				}
			}
		}

		/// <summary>
		/// Closes the room through the API. In that call's callback it shows an OK-only error
		/// dialog, refreshes the gathering self info when the room is a gathering, and tears down
		/// the real-time network.
		/// </summary>
		private void ForceCloseWithDialogByRoomEntryError()
		{
			OpenRoomBattleForceCloseRoomTask task = new OpenRoomBattleForceCloseRoomTask(this._roomConnectController);
			base.ConnectAPI(task, delegate
			{
				DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
				dialogBase.SetTitleLabel(SystemText.Get("Common_0021"));
				dialogBase.SetText(SystemText.Get("RoomBattle_0026"), false);
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				dialogBase.SetSize(DialogBase.Size.S);
				dialogBase.SetFadeButtonEnabled(false);
				if (this._roomConnectController.IsGathering)
				{
					GatheringGetSelfInfoTask selfInfoTask = new GatheringGetSelfInfoTask(true);
					base.ConnectAPI(selfInfoTask, null);
				}
				this._roomConnectController.DestroyRealTimeNetwork();
			});
		}

		/// <summary>
		/// Matches the opponent's ready state to the server's userState map, which is keyed by
		/// viewer id as a string. If the key is absent, the opponent is treated as offline and
		/// ready state is left as it is.
		/// </summary>
		private void ReceiveRecoveryRoom(Dictionary<string, object> received)
		{
			Dictionary<string, object> dictionary = received["userState"] as Dictionary<string, object>;
			if (!dictionary.ContainsKey(base.Target.ViewerId.ToString()))
			{
				if (RoomBase.GetInstance() != null && this._roomConnectController.OppoCtrl != null && RoomBase.GetInstance().IsExistOppo)
				{
					this.IsRecoveryOpponentStatusOffLineForExitRoom = true;
				}
				return;
			}
			this.IsRecoveryOpponentStatusOffLineForExitRoom = false;
			// The opponent counts as ready only when the stored value equals the READY state of
			// the watching controller's enum.
			bool isOpponentReady = ConvertValue.ToInt(dictionary[base.Target.ViewerId.ToString()]) == (int)PlayerControllerForWatching.STATE.READY;
			if (received.ContainsKey("isMultiInitialize"))
			{
				base.Target.NeedRoomRecoverHistoryClear = ConvertValue.ToBool(received["isMultiInitialize"]);
			}
			// Toggles only on a mismatch. For example, if the server says ready and the local
			// target is not ready, Ready() runs; if both agree, nothing is re-sent.
			if (isOpponentReady != base.Target.IsReady)
			{
				if (base.Target.IsReady)
				{
					base.CancelReady();
				}
				else
				{
					base.Ready();
				}
			}
			if (base.Target.EventHolder.OnRoomRecovery != null)
			{
				base.Target.EventHolder.OnRoomRecovery(isOpponentReady);
			}
		}

		/// <summary>
		/// Arms skipping of listed messages with playSeq up to and including seq.
		/// </summary>
		public void SetSkipSeqNumber(int seq)
		{
			this._skipSeqNo = seq;
			this._enableSkipSeq = true;
		}

		public void DisableSkipSeqNumber()
		{
			this._enableSkipSeq = false;
		}

		/// <summary>
		/// Returns true when the message should be dropped. A message without playSeq is never
		/// dropped. For example, with 10 armed, RoomEntry at playSeq 10 is dropped, RoomEntry at 11
		/// passes, and ChatStamp at 5 passes because it is not listed.
		/// </summary>
		private bool CheckSeqSkip(Dictionary<string, object> received)
		{
			if (received.ContainsKey("playSeq"))
			{
				this.LastReceiveSeqNo = ConvertValue.ToInt(received["playSeq"]);
			}
			else
			{
				return false;
			}
			PlayerController.ROOM_URI room_URI = (PlayerController.ROOM_URI)Enum.Parse(typeof(PlayerController.ROOM_URI), received["uri"].ToString());
			foreach (PlayerController.ROOM_URI room_URI2 in PlayerControllerForOpponent.SEQ_SKIP_LIST)
			{
				if (room_URI == room_URI2)
				{
					if (this._enableSkipSeq && this.LastReceiveSeqNo <= this._skipSeqNo)
					{
						return true;
					}
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds one DeckData per entry in the battle's deck format. sleeveId, classId and charaId
		/// are read unconditionally; subclassId and rotationId only when present.
		/// </summary>
		public static List<DeckData> ParseDeckList(List<object> param, RoomConnectController controller)
		{
			List<DeckData> list = new List<DeckData>();
			for (int i = 0; i < param.Count; i++)
			{
				Dictionary<string, object> dictionary = param[i] as Dictionary<string, object>;
				DeckData deckData = new DeckData(controller.BattleParameterInstance.DeckFormat, DeckAttributeType.Invalid);
				deckData.SetDeckSleeveID(ConvertValue.ToLong(dictionary["sleeveId"]));
				deckData.SetDeckClassID(ConvertValue.ToInt(dictionary["classId"]));
				if (dictionary.ContainsKey("subclassId"))
				{
					deckData.SetDeckSubClassID(ConvertValue.ToInt(dictionary["subclassId"]));
				}
				if (dictionary.ContainsKey("rotationId"))
				{
					deckData.MyRotationId = dictionary["rotationId"].ToString();
				}
				deckData.SetSkinId(ConvertValue.ToInt(dictionary["charaId"]));
				// Deck ids are 1-based list positions, so three entries get ids 1, 2 and 3.
				// DeckBan subtracts 1 to map a banned id back to a list index.
				deckData.SetDeckID(i + 1);
				// A deck is marked complete only when it has a card list. The ids are sorted with
				// the format's card master id before they are stored.
				if (dictionary.ContainsKey("cardIdList"))
				{
					List<object> receivedCardIds = dictionary["cardIdList"] as List<object>;
					List<int> cardIds = new List<int>();
					foreach (object cardId in receivedCardIds)
					{
						cardIds.Add(ConvertValue.ToInt(cardId));
					}
					cardIds = UIManager.GetInstance().getUIBase_CardManager().SortIDList(cardIds, FormatBehaviorManager.GetDefaultBehaviour(controller.BattleParameterInstance.DeckFormat).CardMasterId);
					deckData.SetCardIdList(cardIds);
					deckData.SetDeckIsComplete(true);
				}
				list.Add(deckData);
			}
			return list;
		}

		/// <summary>
		/// Notifies the own player that the enemy left, resets the opponent player, then tells the
		/// format handler.
		/// </summary>
		private void OnExitGuest()
		{
			this._roomConnectController.OwnCtrl.Target.OnLeaveEnemy();
			this._roomConnectController.InitializeOpponentPlayer();
			this._roomConnectController.FormatEventHandler.OnLeaveOpponent();
		}

		/// <summary>
		/// Main dispatcher once receiving has started. Filters run in this order: the gate; after
		/// room ready completes, only ChatStamp passes; nothing is handled in the battle scene;
		/// nothing while the room asks to stop node receive.
		/// </summary>
		private void OnReceived(Dictionary<string, object> received)
		{
			if (this._isNotPlayReceive)
			{
				return;
			}
			string uriName = received["uri"].ToString();
			if (RoomBase.GetInstance() != null && RoomBase.GetInstance().IsInitializeDone && RoomBase.GetInstance().IsRoomReadyComplete && uriName != RoomParamKey.UriNames[PlayerController.ROOM_URI.ChatStamp])
			{
				LocalLog.AccumulateLastTraceLog("PlayerControllerForOpponent OnReceived IsRoomReadyComplete");
				return;
			}
			if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Battle)
			{
				return;
			}
			if (RoomBase.GetInstance() != null && RoomBase.GetInstance().IsNeedStopNodeReceive())
			{
				LocalLog.AccumulateLastTraceLog("PlayerControllerForOpponent OnReceived IsDialogLoading");
				return;
			}
			// The sequence number goes to the agent before the URI check and the skip check, so
			// dropped messages are still reported.
			this._networkAgent.UpdateReciveSeqNumber(received, true);
			if (!Enum.IsDefined(typeof(PlayerController.ROOM_URI), uriName) || this.CheckSeqSkip(received))
			{
				return;
			}
			PlayerController.ROOM_URI room_URI = (PlayerController.ROOM_URI)Enum.Parse(typeof(PlayerController.ROOM_URI), uriName);
			// After a timeout release, only Leave (in a tournament) or Release (otherwise) is
			// still handled.
			if (RoomBase.GetInstance() != null && RoomBase.GetInstance().IsTimeoutRelease)
			{
				if (RoomBase.GetInstance().IsTournament)
				{
					if (room_URI != PlayerController.ROOM_URI.Leave)
					{
						return;
					}
				}
				else if (room_URI != PlayerController.ROOM_URI.Release)
				{
					return;
				}
			}
			PlayerControllerForOwn playerControllerForOwn = this._roomConnectController.OwnCtrl as PlayerControllerForOwn;
			// A message marked retry is not dispatched; the own controller re-emits that URI in a
			// coroutine.
			if (received.ContainsKey("retry"))
			{
				UIManager.GetInstance().StartCoroutine(playerControllerForOwn.EmitRetry(uriName));
				return;
			}
			// Stays None when the message has no resultCode, so branches that test for Success
			// then treat it as a failure.
			NetworkBattleDefine.ReceiveNodeResultCode receiveNodeResultCode = NetworkBattleDefine.ReceiveNodeResultCode.None;
			if (received.Keys.Contains(NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.resultCode]))
			{
				receiveNodeResultCode = (NetworkBattleDefine.ReceiveNodeResultCode)Enum.Parse(typeof(NetworkBattleDefine.ReceiveNodeResultCode), received[NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.resultCode]].ToString());
			}
			bool isSelf = false;
			// isSelf is true only for the value 1; it marks the server's echo of the player's own
			// action.
			if (received.Keys.Contains(NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.isSelf]))
			{
				isSelf = (ConvertValue.ToInt(received[NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.isSelf]]) == 1);
			}
			// An exception thrown while handling, such as a missing key, is caught below and ends
			// handling of that message only.
			try
			{
				base.ParseWinCount(received);
				base.ParseTurnSelect(received);
				switch (room_URI)
				{
				case PlayerController.ROOM_URI.RecoveryRoom:
					this.ReceiveRecoveryRoom(received);
					break;
				// Re-enables the timeout callback first. A message without userName is only an
				// acknowledgement; otherwise the opponent player is rebuilt from the message.
				case PlayerController.ROOM_URI.RoomEntry:
				case PlayerController.ROOM_URI.GatheringEntry:
					this._roomConnectController.NetworkAgent.SetEnableTimeOutCallBack(true);
					if (!received.ContainsKey("userName"))
					{
						return;
					}
					this._roomConnectController.InitializeOpponentPlayer();
					base.Target.DeckCreateNumber = 0;
					base.Target.OnEnter(received);
					// When battleNum is present, ownerWin and guestWin are read unconditionally
					// and pushed to both controllers.
					if (received.ContainsKey("battleNum"))
					{
						this._roomConnectController.TotalBattleNum = ConvertValue.ToInt(received["battleNum"]);
						int ownerWinNum = ConvertValue.ToInt(received["ownerWin"]);
						int guestWinNum = ConvertValue.ToInt(received["guestWin"]);
						this._roomConnectController.OwnCtrl.ReceiveWinCount(ownerWinNum, guestWinNum);
						this._roomConnectController.OppoCtrl.ReceiveWinCount(ownerWinNum, guestWinNum);
					}
					base.ParseWinCount(received);
					this._roomConnectController.FormatEventHandler.OnEnterOpponent();
					base.EnterRoomServer("");
					return;
				case PlayerController.ROOM_URI.DeckSelect:
					if (!isSelf)
					{
						base.SelectDeckOpen();
					}
					break;
				// For a two-pick back draft, the opponent's selected deck is cleared before the
				// selector reopens. The own echo only records the recovery scene.
				case PlayerController.ROOM_URI.BeginCreateDeck:
					if (!isSelf)
					{
						if (this._roomConnectController.BattleParameterInstance.IsTwoPick && this._roomConnectController.BattleParameterInstance.IsBackDraft)
						{
							base.Target.SelectedDeck = null;
						}
						base.SelectDeckOpen();
					}
					else
					{
						this.RecoveryReSendCheckDataInstance.ReceiveScene = PlayerControllerForOpponent.RecoveryReSendCheckData.RECEIVE_SCENE.RECEIVE_BEGIN_CREATE_DECK;
					}
					break;
				case PlayerController.ROOM_URI.DeckConfirm:
					base.SelectDeckClose();
					break;
				// The own echo goes to the own controller; otherwise the opponent's ready state
				// changes.
				case PlayerController.ROOM_URI.SetupComplete:
					if (isSelf)
					{
						playerControllerForOwn.ReceiveSelfSetupComplete();
					}
					else
					{
						base.Ready();
					}
					break;
				case PlayerController.ROOM_URI.SetupCancel:
					if (isSelf)
					{
						playerControllerForOwn.ReceiveSelfSetupCancel();
					}
					else
					{
						base.CancelReady();
					}
					break;
				case PlayerController.ROOM_URI.CheckGatheringRoom:
					if (receiveNodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.Success)
					{
						base.CheckGatheringRoom();
					}
					break;
				case PlayerController.ROOM_URI.RoomReady:
					base.ReadyRoom();
					break;
				// Acts only while an opponent exists; in a tournament it also needs Success. The
				// owner, or the player themselves in a tournament, performs the kick through the
				// API. isForce chooses the force-kick task. A failed result shows the exit error
				// dialog. Anyone else is the kicked side and calls KickRoom.
				case PlayerController.ROOM_URI.Kick:
					playerControllerForOwn.StopEscapeRoomReceiveCorutineAndCloseDialog();
					if (RoomBase.GetInstance().IsExistOppo)
					{
						if (!this._roomConnectController.RoomUIClass.IsTournament || receiveNodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.Success)
						{
							if (playerControllerForOwn.Target.IsOwner || (this._roomConnectController.RoomUIClass.IsTournament && isSelf))
							{
								if (receiveNodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.Success)
								{
									string key = "isForce";
									if (received.ContainsKey(key) && received[key] != null && ConvertValue.ToBool(received[key]))
									{
										OpenRoomBattleForceKickRoomTask task = new OpenRoomBattleForceKickRoomTask(this._roomConnectController);
										base.ConnectAPI(task, delegate
										{
											this.OnExitGuest();
											playerControllerForOwn.PlayKick();
										});
									}
									else
									{
										OpenRoomBattleKickRoomTask kickTask = new OpenRoomBattleKickRoomTask(this._roomConnectController);
										base.ConnectAPI(kickTask, delegate
										{
											this.OnExitGuest();
											playerControllerForOwn.PlayKick();
										});
									}
								}
								else
								{
									RoomBase.ExitFailuredErrorDialog();
								}
							}
							else
							{
								base.KickRoom();
							}
						}
					}
					break;
				// Tournament: the own echo stops receiving, otherwise the opponent has left.
				// Outside tournaments, an owner who did not emit a release treats this as the
				// guest leaving. A multi-deck, non-two-pick owner also resets history. A guest who
				// emitted leave stops receiving.
				case PlayerController.ROOM_URI.Leave:
					if (this._roomConnectController.RoomUIClass.IsTournament)
					{
						if (isSelf)
						{
							this.StopReceive(playerControllerForOwn, receiveNodeResultCode);
						}
						else
						{
							this.OnExitGuest();
							base.ExitRoom("");
						}
					}
					else
					{
						if (playerControllerForOwn.Target.IsOwner && !playerControllerForOwn.IsEmitRelease)
						{
							this.OnExitGuest();
							base.ExitRoom("");
						}
						if (this._roomConnectController.IsMultiDeckRule && !this._roomConnectController.IsTwoPick && playerControllerForOwn != null && playerControllerForOwn.Target.IsOwner)
						{
							OpenRoomBattleResetHistoryTask openRoomBattleResetHistoryTask = new OpenRoomBattleResetHistoryTask(this._roomConnectController);
							openRoomBattleResetHistoryTask.SetParameter(false);
							base.ConnectAPI(openRoomBattleResetHistoryTask, delegate
							{
							});
						}
						if (!playerControllerForOwn.Target.IsOwner && playerControllerForOwn.IsEmitLeave)
						{
							this.StopReceive(playerControllerForOwn, receiveNodeResultCode);
						}
					}
					break;
				// The network is destroyed before any branch. On Success the owner closes the room
				// through the API and releases it in the callback; a guest closes locally.
				case PlayerController.ROOM_URI.Release:
					this._roomConnectController.DestroyRealTimeNetwork();
					if (playerControllerForOwn.Target.IsOwner)
					{
						playerControllerForOwn.StopEscapeRoomReceiveCorutineAndCloseDialog();
						if (receiveNodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.Success)
						{
							OpenRoomBattleCloseRoomTask closeRoomTask = new OpenRoomBattleCloseRoomTask(this._roomConnectController);
							base.ConnectAPI(closeRoomTask, delegate
							{
								playerControllerForOwn.ReleaseRoom();
							});
						}
						else
						{
							RoomBase.ExitFailuredErrorDialog();
						}
					}
					else
					{
						base.CloseRoom();
					}
					break;
				// The network is destroyed first. A guest starts the forced close only on Success;
				// the owner runs its own forced close regardless of the result.
				case PlayerController.ROOM_URI.ForceRelease:
					this._roomConnectController.DestroyRealTimeNetwork();
					if (!playerControllerForOwn.Target.IsOwner)
					{
						if (receiveNodeResultCode == NetworkBattleDefine.ReceiveNodeResultCode.Success)
						{
							playerControllerForOwn.StartForceCloseRoom();
						}
						else
						{
							RoomBase.ExitFailuredErrorDialog();
						}
					}
					else
					{
						playerControllerForOwn.OwnerForcecloseRoom();
					}
					break;
				// The stamp id is read from the nested chatStamp dictionary and stored before it
				// is played. ChatStamp is the only URI that still passes after room ready
				// completes.
				case PlayerController.ROOM_URI.ChatStamp:
				{
					int stampId = ConvertValue.ToInt((received["chatStamp"] as Dictionary<string, object>)["stamp"]);
					base.Target.LastEmoteId = stampId;
					base.Emote(stampId);
					break;
				}
				case PlayerController.ROOM_URI.SelectClass:
					if (isSelf)
					{
						this.RecoveryReSendCheckDataInstance.ReceiveScene = PlayerControllerForOpponent.RecoveryReSendCheckData.RECEIVE_SCENE.RECEIVE_SELECT_CLASS;
					}
					break;
				// For the opponent: deckNumber updates the shown deck-creation progress, and the
				// presence of isFinish, whatever its value, closes the selector. An own echo only
				// increments the recovery count.
				case PlayerController.ROOM_URI.SelectCardSet:
					if (!isSelf)
					{
						if (received.ContainsKey("deckNumber"))
						{
							base.Target.DeckCreateNumber = ConvertValue.ToInt(received["deckNumber"]);
							base.SetNotifyDeckCreateNumber(base.Target.DeckCreateNumber);
						}
						if (received.ContainsKey("isFinish"))
						{
							base.SelectDeckClose();
						}
					}
					else
					{
						this.RecoveryReSendCheckDataInstance.ReceiveSelectCardNum++;
					}
					break;
				// retry_deck_create resets the deck-creation count to 0 and fires the two-pick
				// reset event if one is subscribed.
				case PlayerController.ROOM_URI.RoomNotify:
				{
					Dictionary<string, object> dictionary = received["notify"] as Dictionary<string, object>;
					if (dictionary.ContainsKey("retry_deck_create"))
					{
						base.Target.DeckCreateNumber = 0;
						if (base.Target.EventHolder.OnTwoPickDeckReset != null)
						{
							base.Target.EventHolder.OnTwoPickDeckReset();
						}
					}
					break;
				}
				case PlayerController.ROOM_URI.DeckEntry:
				{
					List<DeckData> list = PlayerControllerForOpponent.ParseDeckList(received["deckList"] as List<object>, this._roomConnectController);
					base.Target.DeckList = list;
					EventExtension.Call<List<DeckData>>(base.Target.EventHolder.OnMultiDeck, list);
					break;
				}
				// The first ban index is 1-based, matching ParseDeckList ids, and it indexes the
				// own player's deck list. For example, [2] selects DeckList[1]. The opponent's ban
				// status becomes DecideBoth.
				case PlayerController.ROOM_URI.DeckBan:
				{
					int index = ConvertValue.ToInt((received["banDeckIdxList"] as List<object>)[0]) - 1;
					playerControllerForOwn.Target.BanDeck = playerControllerForOwn.Target.DeckList[index];
					base.Target.BanDeckStatus = Player.eBanDeckStatus.DecideBoth;
					base.Target.EventHolder.OnBanDeckDecide(playerControllerForOwn.Target.BanDeck);
					break;
				}
				// The owner clears both rematch flags; a guest marks the owner's rematch as
				// selected. Unless history will be cleared soon, multi-deck two-pick reinitializes
				// owner room relations, and any other rule resets history with true.
				case PlayerController.ROOM_URI.Rematch:
					if (this._roomConnectController.OwnCtrl.Target.IsOwner)
					{
						this._roomConnectController.OwnCtrl.Target.ClearRematchOwner();
						this._roomConnectController.OppoCtrl.Target.ClearRematchGuest();
					}
					else
					{
						this._roomConnectController.OwnCtrl.Target.IsOwnerRematchSelected = true;
					}
					playerControllerForOwn.ReceiveRematch();
					base.Target.EventHolder.OnMultiDeckRematch();
					if (!this._roomConnectController.IsMultiDeckHistoryClearSoon)
					{
						if (this._roomConnectController.IsMultiDeckRule && this._roomConnectController.IsTwoPick)
						{
							OpenRoomInitializeOwnerRoomRelationsTask initializeRelationsTask = new OpenRoomInitializeOwnerRoomRelationsTask();
							base.ConnectAPI(initializeRelationsTask, null);
						}
						else
						{
							OpenRoomBattleResetHistoryTask resetHistoryTask = new OpenRoomBattleResetHistoryTask(this._roomConnectController);
							resetHistoryTask.SetParameter(true);
							base.ConnectAPI(resetHistoryTask, null);
						}
					}
					break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Destroys the network and closes the escape dialog, then plays the exit on Success or
		/// shows the exit error dialog on any other result.
		/// </summary>
		private void StopReceive(PlayerControllerForOwn own, NetworkBattleDefine.ReceiveNodeResultCode resultCode)
		{
			this._roomConnectController.DestroyRealTimeNetwork();
			own.StopEscapeRoomReceiveCorutineAndCloseDialog();
			if (resultCode == NetworkBattleDefine.ReceiveNodeResultCode.Success)
			{
				own.PlayExitRoom();
			}
			else
			{
				RoomBase.ExitFailuredErrorDialog();
			}
		}

		/// <summary>
		/// Opens the gate that OnReceived checks first.
		/// </summary>
		public void StartReceive()
		{
			this._isNotPlayReceive = false;
		}

		/// <summary>
		/// The opponent side does no initialization or server creation, so these overrides do
		/// nothing.
		/// </summary>
		public override void Init(bool isRecovery)
		{
		}

		public override void InitilizeRoomBattleServer(string roomId)
		{
		}

		public override void CreateRoomServer(RoomConnectController room)
		{
		}

		/// <summary>
		/// Public fields, read elsewhere for recovery resend checks and written only by OnReceived.
		/// </summary>
		public class RecoveryReSendCheckData
		{
			public PlayerControllerForOpponent.RecoveryReSendCheckData.RECEIVE_SCENE ReceiveScene;

			public int ReceiveSelectCardNum;

			/// <summary>
			/// ReceiveScene defaults to NOT_RECEIVE, the first member, until an own echo is seen.
			/// </summary>
			public enum RECEIVE_SCENE
			{
				NOT_RECEIVE,
				RECEIVE_BEGIN_CREATE_DECK,
				RECEIVE_SELECT_CLASS
			}
		}
	}
}

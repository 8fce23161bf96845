using System;
using System.Collections.Generic;
using Cute;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// Drives one seat of a room (Target). The subclasses send the requests: the own seat to the
	/// APIs and the realtime server, the opponent's and the watched seats from what is received.
	/// This base makes the state change once a request is answered and raises the room's events.
	/// </summary>
	public class PlayerController
	{
		/// <summary>The room messages of the realtime server (sent under their names, see RoomParamKey.UriNames).</summary>
		public enum ROOM_URI
		{
			RoomCreate,
			RoomEntry,
			GatheringEntry,
			Reenter,
			RecoveryRoom,
			Kick,
			Leave,
			Release,
			ForceRelease,
			CheckGatheringRoom,
			DeckSelect,
			DeckConfirm,
			DeckEntry,
			DeckNotify,
			DeckBan,
			BeginCreateDeck,
			SelectClass,
			SelectCardSet,
			TurnSelect,
			SetupComplete,
			SetupCancel,
			RoomReady,
			RoomNotify,
			Rematch,
			ChatStamp,
		}

		private const string KEY_OWNER_WIN = "ownerWin";
		private const string KEY_GUEST_WIN = "guestWin";
		private const string KEY_TURN_SELECT = "turnSelect";

		public Player Target { get; protected set; }

		protected RoomConnectController _roomConnectController;

		//! Set while the create or enter API of the room is under way.
		protected bool _isWhileCreateOrEnterRoomServer;

		//! Set while the initialize API of the room's battle is under way.
		protected bool _isWhileInitializeRoomBattleServer;

		public PlayerController(Player target, RoomConnectController room)
		{
			Target = target;
			_roomConnectController = room;
		}

		/// <summary>A new player takes the seat; the room's screens keep listening to its events.</summary>
		public void SetNewTarget(Player target)
		{
			if (Target != null && target != null)
			{
				target.EventHolder = Target.EventHolder;
			}
			Target = target;
		}

		public virtual void Init(bool isRecovery)
		{
		}

		public virtual void CreateRoomServer(RoomConnectController room)
		{
		}

		//! The realtime server made the room: the owner sits in it.
		public virtual void CreateRoomBattleServer(RoomConnectController room)
		{
			Target.EventHolder.OnCreateRoom.Call();
		}

		//! Entered the room through the API: remembers the room when one is named.
		public virtual void EnterRoomServer(string roomId)
		{
			if (!string.IsNullOrEmpty(roomId))
			{
				_roomConnectController.RoomID = roomId;
			}
		}

		//! The realtime server let the seat in.
		public virtual void EnterRoomBattleServer()
		{
			Target.EnterRoom();
		}

		public virtual void InitilizeRoomBattleServer(string roomId)
		{
		}

		protected virtual void CloseOrExitRoomBeforeInitializeRoomBattleServer()
		{
			if (Target.IsOwner)
			{
				CloseRoom();
			}
			else
			{
				ExitRoom(_roomConnectController.RoomID);
			}
		}

		public virtual void ExitRoom(string roomId)
		{
			Target.ExitRoom();
		}

		public virtual void CloseRoom()
		{
			Target.EventHolder.OnCloseRoom.Call();
		}

		public virtual void ForceCloseRoom()
		{
			Target.EventHolder.OnForceCloseRoom.Call();
		}

		public virtual void KickRoom()
		{
			Target.EventHolder.OnKickRoom.Call();
		}

		public virtual void ForceKickRoom()
		{
			Target.EventHolder.OnKickRoom.Call();
		}

		//! This seat was put out of the room by the owner: it is empty again.
		public virtual void OnKick()
		{
			Target.ExitRoom();
		}

		/// <summary>
		/// The room is made again after a battle: the seat keeps its player but is no longer ready
		/// and sends its deck again.
		/// </summary>
		public virtual void OnRoomReCreate()
		{
			Target.CancelReady();
			Target.IsDeckSelectOpen = false;
		}

		//! Errors after which the room is gone and the player goes home.
		protected bool NeedGoToHomeRoomNotFoundError(int resultCode)
		{
			return resultCode == Matching_Room.RESULT_CODE_ROOM_NOT_FOUND;
		}

		//! The room is given up: the seat is left and its events go to no screen any more.
		public virtual void Release()
		{
			// The screen's handlers go first: a release empties the seat without telling them (the
			// exit handler itself releases the room: told, it would release again without end).
			Target.EventHolder = new RoomEventHolder();
			Target.ExitRoom();
		}

		public virtual void CheckGatheringRoom()
		{
			Target.EventHolder.OnEnterRoom.Call();
		}

		public virtual void SelectDeckOpen()
		{
			Target.IsDeckSelectOpen = true;
			Target.EventHolder.OnSelectDeckOpen.Call();
		}

		public virtual void SelectDeckClose()
		{
			Target.IsDeckSelectOpen = false;
			Target.EventHolder.OnSelectDeckClose.Call();
		}

		public virtual void SelectDeck(DeckData deck, bool isDefaultDeck)
		{
			Target.SelectDeck(deck);
		}

		public virtual void Ready()
		{
			Target.Ready();
		}

		public virtual void CancelReady()
		{
			Target.CancelReady();
		}

		public void ReadyRoom()
		{
			Target.ReadyRoom();
		}

		public virtual void Emote(int id)
		{
			Target.LastEmoteId = id;
			Target.EventHolder.OnEmote.Call(id);
		}

		public void SetNotifyDeckCreateNumber(int number)
		{
			Target.EventHolder.OnSetNotifyDeckCreateNumber.Call(number);
		}

		//! Wins so far in the series: the owner's count or the guest's, as this seat is.
		public void ReceiveWinCount(int ownerWin, int guestWin)
		{
			Target.WinCount = Target.IsOwner ? ownerWin : guestWin;
		}

		protected void ParseWinCount(Dictionary<string, object> received)
		{
			if (received.ContainsKey(KEY_OWNER_WIN) && received.ContainsKey(KEY_GUEST_WIN))
			{
				ReceiveWinCount(Convert.ToInt32(received[KEY_OWNER_WIN]), Convert.ToInt32(received[KEY_GUEST_WIN]));
			}
		}

		//! Who goes first, as the owner set it.
		protected void ParseTurnSelect(Dictionary<string, object> received)
		{
			if (!received.ContainsKey(KEY_TURN_SELECT))
			{
				return;
			}
			RoomConnectController.FirstTurn type = (RoomConnectController.FirstTurn)Convert.ToInt32(received[KEY_TURN_SELECT]);
			_roomConnectController.FirstTurnType = type;
			Target.EventHolder.OnFirstTurn.Call(type);
		}

		public void ConnectAPI(BaseTask task, Action callback)
		{
			Action<NetworkTask.ResultCode> onSuccess = code => callback.Call();
			BattleCoroutine.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, onSuccess, null, ServerError));
		}

		//! As ConnectAPI; a failed call runs onFailed before the error is handled.
		public void ConnectAPIWithFailedCallBack(BaseTask task, Action callback, Action onFailed)
		{
			Action<NetworkTask.ResultCode> onSuccess = code => callback.Call();
			Action<int> onError = code =>
			{
				onFailed.Call();
				ServerError(code);
			};
			BattleCoroutine.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, onSuccess, null, onError));
		}

		protected virtual void ServerError(int resultCode)
		{
			_roomConnectController.ConnectRoomResultType = RoomConnectController.ConnectRoomResult.ERROR;
		}

		// A gathering ended or was left under the player: say so, leave the room, go to the scene.

		public void OnGatheringErrorCloseOrExitWithDialog(string title, string text, UIManager.ViewScene scene)
		{
			DialogBase dialog = _roomConnectController.RoomUIClass.CreateDialog(title, text, null);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.OnClose = () => LeaveTo(scene, false);
		}

		public void OnGatheringErrorForceCloseWithDialog(string title, string text, UIManager.ViewScene scene)
		{
			DialogBase dialog = _roomConnectController.RoomUIClass.CreateDialog(title, text, null);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.OnClose = () => LeaveTo(scene, true);
		}

		public void OnGatheringErrorCloseOrExitWithErrorDialog(int resultCode, UIManager.ViewScene scene)
		{
			DialogBase dialog = Wizard.ErrorDialog.Dialog.Create(resultCode);
			dialog.onPushButton1 = () => LeaveTo(scene, false);
		}

		private void LeaveTo(UIManager.ViewScene scene, bool isForceClose)
		{
			if (isForceClose)
			{
				ForceCloseRoom();
			}
			else
			{
				CloseOrExitRoomBeforeInitializeRoomBattleServer();
			}
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.IsUpdateFooterMenuTexture = true;
			UIManager.GetInstance().ChangeViewScene(scene, param);
		}
	}
}

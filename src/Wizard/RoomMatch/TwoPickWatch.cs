using System.Collections;
using UnityEngine;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// A watcher's view of both seats' drafts in a two-pick room: once the room screen is set up,
	/// each seat's progress (the class chosen, the pick turn) is shown from what the room relayed,
	/// frame by frame while the room is watched.
	/// </summary>
	public class TwoPickWatch : MonoBehaviour
	{
		[SerializeField]
		private UILabel _ownerStateLabel;
		[SerializeField]
		private UILabel _guestStateLabel;

		private bool _isRoomUISetupFinish;

		public void OnRoomUISetupFinish()
		{
			_isRoomUISetupFinish = true;
		}

		public IEnumerator WatchState()
		{
			while (RoomBase.IsConnectControllerActive())
			{
				if (_isRoomUISetupFinish)
				{
					ShowState(_ownerStateLabel, RoomBase.ConnectController.OwnCtrl as PlayerControllerForWatching);
					ShowState(_guestStateLabel, RoomBase.ConnectController.OppoCtrl as PlayerControllerForWatching);
				}
				yield return null;
			}
		}

		private static void ShowState(UILabel label, PlayerControllerForWatching seat)
		{
			if (label == null || seat == null || seat.TwoPickData == null)
			{
				return;
			}
			TwoPickWatchData data = seat.TwoPickData;
			string className = data.SelectedClassId != 0 ? ClassCharaPrm.GetNameText((CardBasePrm.ClanType)data.SelectedClassId) : "";
			label.text = className + " " + data.PickGetTurn + "/" + TwoPickWatchData.PICK_TURN_MAX;
		}
	}
}

/*
 * Resets the own player's room data when the opponent joins or leaves, when a multi-deck rematch
 * is agreed, and when matching starts. Each reset depends on the controller's two-pick, multi-deck
 * and watch flags.
 */
using UnityEngine;

namespace Wizard.RoomMatch
{
	public class RoomFormatEventHandler
	{
		public RoomFormatEventHandler(RoomConnectController controller)
		{
			this._roomConnectController = controller;
		}
		public void OnEnterOpponent()
		{
			if (this._roomConnectController.IsTwoPick)
			{
				// In two-pick, a new opponent clears the own player's deck list and win record.
				this._roomConnectController.OwnCtrl.Target.ClearDeckListAndWin();
			}
		}
		public void OnLeaveOpponent()
		{
			this._roomConnectController.OwnCtrl.Target.ClearWinClassList();
			// Win classes are always cleared on leave; the selected deck is cleared only for
			// multi-deck rooms that are not two-pick.
			if (!this._roomConnectController.IsTwoPick && this._roomConnectController.IsMultiDeckRule)
			{
				this._roomConnectController.OwnCtrl.Target.SelectedDeck = null;
			}
		}
		public void OnMultiDeckRematchDecide()
		{
			if (this._roomConnectController.IsTwoPick)
			{
				// In two-pick, both players' selected decks are cleared for the rematch; otherwise
				// only the own player's is cleared.
				this._roomConnectController.OwnCtrl.Target.SelectedDeck = null;
				this._roomConnectController.OppoCtrl.Target.SelectedDeck = null;
				return;
			}
			this._roomConnectController.OwnCtrl.Target.SelectedDeck = null;
		}
		public void OnMatchingStart()
		{
			// Two-pick multi-deck clears the selection only for a watcher, while non-two-pick
			// multi-deck clears it in every case.
			if (this._roomConnectController.IsTwoPick && this._roomConnectController.IsMultiDeckRule && this._roomConnectController.IsWatch)
			{
				this._roomConnectController.OwnCtrl.Target.SelectedDeck = null;
			}
			if (!this._roomConnectController.IsTwoPick && this._roomConnectController.IsMultiDeckRule)
			{
				this._roomConnectController.OwnCtrl.Target.SelectedDeck = null;
			}
		}
		private RoomConnectController _roomConnectController;
	}
}

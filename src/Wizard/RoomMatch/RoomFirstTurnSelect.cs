/*
 * Lets the room owner choose who takes the first turn, and shows the current setting to everyone
 * in the room. Initialize connects the button and its background to the click handler only for the
 * owner of a room that is not a gathering. A click moves the setting on to the next FirstTurn
 * value, sends it through the own player controller, and locks the button. UpdateFirstTurnSetting
 * unlocks the button when the next setting arrives and rewrites the label from the local player's
 * point of view. RefreshEnableFirstTurnChange keeps the button greyed out while either player is
 * ready or a reply is still pending.
 */
using UnityEngine;

namespace Wizard.RoomMatch
{
	public class RoomFirstTurnSelect
	{
		public RoomFirstTurnSelect(RoomBase parent)
		{
			this._parent = parent;
		}
		public void Initialize()
		{
			if (this._parent._firstTurnChangeButton != null && this._parent._firstTurnChangeButtonBG != null)
			{
				// The result is cached, so it fixes for this instance's lifetime whether the click
				// handlers exist and whether later refreshes do anything.
				this._isEnableFirstTurnButton = (this.ConnectController.PositionModeValue == RoomConnectController.PositionMode.OWNER && !this._parent.IsGathering);
				if (this._isEnableFirstTurnButton)
				{
					UIEventListener.Get(this._parent._firstTurnChangeButton.gameObject).onClick += this.OnClickFirstTurnChange;
					UIEventListener.Get(this._parent._firstTurnChangeButtonBG.gameObject).onClick += this.OnClickFirstTurnChange;
					return;
				}
				// Only the main button is hidden here; the background object keeps its state.
				this._parent._firstTurnChangeButton.gameObject.SetActive(false);
			}
		}
		public void OnSetReady()
		{
			if (this._isEnableFirstTurnButton)
			{
				this.RefreshEnableFirstTurnChange();
			}
		}
		private void OnClickFirstTurnChange(GameObject obj)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			// Adds one to the underlying enum value; reaching MAX wraps back to RANDOM, so
			// repeated clicks cycle through the values from RANDOM up to just below MAX.
			int nextFirstTurn = (int)(this.ConnectController.FirstTurnType + 1);
			if (nextFirstTurn == (int)RoomConnectController.FirstTurn.MAX)
			{
				nextFirstTurn = (int)RoomConnectController.FirstTurn.RANDOM;
			}
			PlayerControllerForOwn playerControllerForOwn = (PlayerControllerForOwn)this.ConnectController.OwnCtrl;
			if (playerControllerForOwn == null)
			{
				// Without an own controller nothing is sent and the wait flag stays clear, so the
				// button stays usable.
				return;
			}
			playerControllerForOwn.FirstTurnSelect(nextFirstTurn);
			// The flag is set before the refresh so the button greys out at once and cannot be
			// pressed again before the new setting comes back.
			this._isFirstTurnResponseWait = true;
			this.RefreshEnableFirstTurnChange();
		}
		public void UpdateFirstTurnSetting(RoomConnectController.FirstTurn turn)
		{
			// Any incoming setting clears the wait, including the echo of this client's own
			// change.
			if (this._isFirstTurnResponseWait)
			{
				this._isFirstTurnResponseWait = false;
				this.RefreshEnableFirstTurnChange();
			}
			if (turn == RoomConnectController.FirstTurn.NONE)
			{
				// NONE turns the button logic off for good; later refresh calls return early and
				// the label is left unchanged.
				this._isEnableFirstTurnButton = false;
				return;
			}
			if (this._parent._firstTurnLabel == null)
			{
				return;
			}
			switch (turn)
			{
			case RoomConnectController.FirstTurn.RANDOM:
				this._parent._firstTurnLabel.text = Data.SystemText.Get("RoomBattle_0102");
				return;
			case RoomConnectController.FirstTurn.OWNER_FIRST_TURN:
			case RoomConnectController.FirstTurn.VISITOR_FIRST_TURN:
			{
				// The setting is stored from the owner's side, so a visitor inverts it. For
				// example, VISITOR_FIRST_TURN seen by a visitor becomes true and shows the
				// Battle_0430 text.
				bool isOwnFirstTurn = turn == RoomConnectController.FirstTurn.OWNER_FIRST_TURN;
				if (this._parent.OwnRole == RoomConnectController.PositionMode.VISITOR)
				{
					isOwnFirstTurn = !isOwnFirstTurn;
				}
				if (isOwnFirstTurn)
				{
					this._parent._firstTurnLabel.text = Data.SystemText.Get("Battle_0430");
					return;
				}
				this._parent._firstTurnLabel.text = Data.SystemText.Get("Battle_0431");
				return;
			}
			default:
				return;
			}
		}
		public void RefreshEnableFirstTurnChange()
		{
			if (!this._isEnableFirstTurnButton)
			{
				return;
			}
			// The button can be used only when neither player is ready and no change is awaiting
			// its reply.
			bool canChangeFirstTurn = true;
			if (this._parent.IsReady)
			{
				canChangeFirstTurn = false;
			}
			if (this.ConnectController.OppoCtrl.Target.IsReady)
			{
				canChangeFirstTurn = false;
			}
			if (this._isFirstTurnResponseWait)
			{
				canChangeFirstTurn = false;
			}
			if (this._parent._firstTurnChangeButton != null)
			{
				UIManager.SetObjectToGrey(this._parent._firstTurnChangeButton.gameObject, !canChangeFirstTurn, null, null);
			}
			if (this._parent._firstTurnChangeButtonBG != null)
			{
				// Turning off the background's collider stops taps on it, alongside the greyed-out
				// look of the main button.
				this._parent._firstTurnChangeButtonBG.gameObject.GetComponent<BoxCollider>().enabled = canChangeFirstTurn;
			}
		}
		/// <summary>
		/// Reads the static controller shared through RoomBase rather than holding its own
		/// reference.
		/// </summary>
		private RoomConnectController ConnectController
		{
			get
			{
				return RoomBase.ConnectController;
			}
		}
		private RoomBase _parent;
		private bool _isFirstTurnResponseWait;
		private bool _isEnableFirstTurnButton;
	}
}

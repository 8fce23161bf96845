/*
 * Draws one player's side of the multi-deck room: the deck buttons, the win classes, the winner
 * mark and the selection cursor, all taken from a Player in UpdateUI. Deck buttons are created
 * once in Initialize. SetDeckButtonOpenDeckSelectUIEnable later decides whether a tap selects a
 * deck for battle or opens the deck change UI on the owning RoomMultiDeckUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
	public class RoomMultiDeckPlayerDisplay : RoomMultiDeckPlayerDisplayBase
	{
		public void Initialize(RoomMultiDeckUI room, Player player)
		{
			this._multiDeckUI = room;
			base.InitializeBase(room, player);
			// Creates room.DeckCount buttons; each tap passes the button's index to
			// OnBattleSelectDeckButton.
			base.CreateDeckButton(room.DeckCount, new Action<int>(this.OnBattleSelectDeckButton), null, room);
		}
		public void UpdateUI(Player player, bool isEnableDeckSelect)
		{
			base.UpdateDisplayBase(player);
			base.ClearWinDisplay();
			if (!player.IsValid)
			{
				// For an invalid player, only the base display and the cleared win display are
				// applied.
				return;
			}
			base.SetPlayerData(player);
			this.UpdateDeckList(player);
			this.UpdateSelectCursor(player, isEnableDeckSelect);
		}
		public override void SetInviteDisplay(Player player)
		{
			base.SetInviteDisplay(player);
			base.ClearWinDisplay();
		}
		private void UpdateDeckList(Player player)
		{
			if (player.DeckList != null)
			{
				base.SetupDeck(player.DeckList);
				base.SetDeckSelectedDisplay(true);
				// Win classes are drawn only when a deck list exists.
				if (player.MultiDeckWinClassExist)
				{
					base.UpdateWinClass(player.MultiDeckWinClassList);
					// The winner mark appears when the number of won classes reaches
					// BattleUseDeckCount. For example, two win classes with BattleUseDeckCount 2
					// shows it, while one win class hides it.
					base.SetWinnerMarkVisible(player.MultiDeckWinClassList.Count == RoomBase.ConnectController.BattleUseDeckCount);
					return;
				}
			}
			else
			{
				base.SetDeckSelectedDisplay(false);
				using (List<RoomDeckDisplay>.Enumerator enumerator = this._deckButtonList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						RoomDeckDisplay roomDeckDisplay = enumerator.Current;
						roomDeckDisplay.SetEmpty();
					}
				}
			}
		}
		private void UpdateSelectCursor(Player player, bool isEnableDeckSelect)
		{
			this.HideSelectFrame();
			if (!isEnableDeckSelect)
			{
				return;
			}
			if (isEnableDeckSelect && player.DeckList != null && player.SelectedDeck == null)
			{
				// Writes the default deck into the Player itself, so this drawing step also
				// changes shared player state.
				player.SelectedDeck = base.ChoiceDefaultDeck();
			}
			if (player.DeckList != null && player.SelectedDeck != null)
			{
				this.SetSelectDeck(player.SelectedDeck);
			}
		}
		public void ClearDeck()
		{
			foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
			{
				roomDeckDisplay.SetEmpty();
			}
		}
		public void SetDeckButtonOpenDeckSelectUIEnable(bool isOpenDeckSelectUI)
		{
			using (List<RoomDeckDisplay>.Enumerator enumerator = this._deckButtonList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					RoomDeckDisplay roomDeckDisplay = enumerator.Current;
					// Both callbacks are replaced on every call, so the latest mode wins.
					roomDeckDisplay.OnDeckChangeButton = new Action(this.OnClickDeckChangeButton);
					if (isOpenDeckSelectUI)
					{
						roomDeckDisplay.OnDeckSelect = new Action<int>(this.OnClickDeckChangeButton);
					}
					else
					{
						roomDeckDisplay.OnDeckSelect = new Action<int>(this.OnBattleSelectDeckButton);
					}
				}
			}
		}
		private void OnClickDeckChangeButton()
		{
			this._multiDeckUI.OnPushChangeDeckButton();
		}
		/// <summary>
		/// This overload ignores the index so it can serve as an Action&lt;int&gt; deck-select
		/// callback.
		/// </summary>
		private void OnClickDeckChangeButton(int dummy)
		{
			this._multiDeckUI.OnPushChangeDeckButton();
		}
		public void SetReadyLabelEnableForWatch()
		{
			base.SetDeckSelectedDisplay(false);
		}
		private void OnBattleSelectDeckButton(int index)
		{
			if (!RoomBase.IsConnectControllerActive())
			{
				return;
			}
			Player target = RoomBase.ConnectController.OwnCtrl.Target;
			Player oppoTarget = RoomBase.ConnectController.OppoCtrl.Target;
			// Once either side is the multi-deck winner, taps are ignored without any sound.
			if (target.IsMultiDeckWinner(RoomBase.ConnectController) || oppoTarget.IsMultiDeckWinner(RoomBase.ConnectController))
			{
				return;
			}
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			// After the player is ready, the tap plays the sound but leaves the selection
			// unchanged.
			if (!this.parent.IsReady)
			{
				this.AttachPlayer.SelectedDeck = this.AttachPlayer.DeckList[index];
				this.UpdateUI(this.AttachPlayer, true);
			}
		}
		private RoomMultiDeckUI _multiDeckUI;
	}
}

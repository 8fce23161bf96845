/*
 * Shows one player's decks in multi-deck ban mode. UpdateUI rebuilds the view each time: it resets
 * bans, wins and the selection frame, then takes one of three layouts. The first is used when a
 * ban deck is set, the second when only a deck list exists, and the third shows empty slots. Slot
 * clicks reach the owner through the OnClickSelectedDeck and OnClickEmptyDeck callbacks.
 */
using System;
using System.Collections.Generic;
using Cute;

namespace Wizard.RoomMatch
{
	public class RoomMultiDeckBanPlayerDisplay : RoomMultiDeckPlayerDisplayBase
	{
		public bool IsDeckSelectEnable { get; set; }

		public Action OnClickEmptyDeck { get; set; }

		public Action<DeckData> OnClickSelectedDeck { get; set; }

		public void Initialize(RoomMultiDeckBanUI ui, Player player)
		{
			this.parent = ui;
			this.InitializeBase(ui, player);
			this.InitializeDeckButton(ui);
		}

		private void InitializeDeckButton(RoomMultiDeckBanUI ui)
		{
			base.CreateDeckButton(ui.SelectDeckCount, new Action<int>(this.ClickSelectedDeck), new Action(this.OnClickDeckSelectButton), ui);
		}

		private void OnClickDeckSelectButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			this.OnClickEmptyDeck.Call();
		}

		/// <summary>
		/// Ignored while IsDeckSelectEnable is false; index is the slot position in
		/// _deckButtonList.
		/// </summary>
		private void ClickSelectedDeck(int index)
		{
			if (!this.IsDeckSelectEnable)
			{
				return;
			}
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			this.OnClickSelectedDeck.Call(this._deckButtonList[index].DeckData);
		}

		private void UpdateSelectCursor(Player player, bool isEnableDeckSelect)
		{
			base.HideSelectFrame();
			if (!isEnableDeckSelect)
			{
				return;
			}
			// The own side highlights SelectedDeck and the enemy side highlights BanDeck, matched
			// by deck ID.
			DeckData deckData = (!this.IsEnemy) ? player.SelectedDeck : player.BanDeck;
			if (deckData == null)
			{
				return;
			}
			foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
			{
				if (roomDeckDisplay.DeckData != null && roomDeckDisplay.DeckData.GetDeckID() == deckData.GetDeckID())
				{
					roomDeckDisplay.SetDeckSelectFrameVisible(true);
				}
			}
		}

		public void UpdateUI(Player player, bool isEnableDeckSelect)
		{
			base.UpdateDisplayBase(player);
			this.ClearAllBan();
			this.ClearWinDisplay();
			this.UpdateSelectCursor(player, isEnableDeckSelect);
			if (!player.IsValid)
			{
				return;
			}
			if (player.BanDeck != null)
			{
				this.SetupBanDeckAndDeckList(player.DeckList, player.BanDeck);
				if (player.MultiDeckWinClassExist)
				{
					this.UpdateWinClass(player.MultiDeckWinClassList);
					// The winner mark shows once the number of won classes equals the battle deck
					// count.
					base.SetWinnerMarkVisible(player.MultiDeckWinClassList.Count == RoomBase.ConnectController.BattleUseDeckCount);
				}
				// When the own side has picked nothing, the first selectable slot is chosen. Ban
				// and win slots are disabled, so they are passed over.
				if (isEnableDeckSelect && player.SelectedDeck == null && !this.IsEnemy)
				{
					player.SelectedDeck = base.ChoiceDefaultDeck();
				}
			}
			else if (player.DeckList != null)
			{
				base.SetupDeck(player.DeckList);
				this.SetDeckSelectedDisplay(true);
				if (isEnableDeckSelect && player.BanDeck == null && this.IsEnemy)
				{
					// The returned deck is discarded here; only the selection frame moves.
					base.ChoiceDefaultDeck();
				}
			}
			else
			{
				this.SetDeckSelectedDisplay(false);
				foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
				{
					roomDeckDisplay.SetEmpty();
				}
			}
		}

		public override void SetInviteDisplay(Player player)
		{
			base.SetInviteDisplay(player);
			base.ClearWinDisplay();
		}

		public void ClearAllBan()
		{
			foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
			{
				roomDeckDisplay.BanVisible = false;
			}
		}

		/// <summary>
		/// Moves the ban deck to the last slot. For example, decks A, B, C with B banned become A,
		/// C, B, and slot 3 shows the ban and refuses selection. The ban deck is expected among the
		/// originals, so the list length matches the slots.
		/// </summary>
		private void SetupBanDeckAndDeckList(List<DeckData> originalDeckList, DeckData banDeck)
		{
			List<DeckData> list = new List<DeckData>();
			for (int i = 0; i < originalDeckList.Count; i++)
			{
				DeckData deckData = originalDeckList[i];
				if (banDeck.GetDeckID() != deckData.GetDeckID())
				{
					list.Add(deckData);
				}
			}
			list.Add(banDeck);
			this.SetDeckSelectedDisplay(true);
			base.SetupDeck(list);
			for (int j = 0; j < list.Count; j++)
			{
				if (list[j].GetDeckID() == banDeck.GetDeckID())
				{
					this._deckButtonList[j].BanVisible = true;
					this._deckButtonList[j].BattleDeckSelectEnable = false;
					this._deckButtonList[j].ButtonColliderEnable = false;
				}
			}
		}
	}
}

/*
 * Shared base for the multi-deck player panels, where each deck gets a button slot cloned from a
 * template. CreateDeckButton must run first, because the other methods walk _deckButtonList.
 * SetupDeck fills the slots and unlocks each one. Subclasses then lock slots again for bans and
 * wins, while the selection frame marks the chosen deck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
	public class RoomMultiDeckPlayerDisplayBase : RoomPlayerDisplayBase
	{
		[SerializeField]
		private GameObject _deckSelectRoot;

		[SerializeField]
		private GameObject _deckNotSelectRoot;

		[SerializeField]
		private RoomDeckDisplay _deckDisplayOriginal;

		[SerializeField]
		private GameObject _winner;

		/// <summary>
		/// Each cloned slot sits this far below the previous one.
		/// </summary>
		private static readonly Vector3 DECK_DISPLAY_OFFSET = new Vector3(0f, -125f, 0f);

		protected List<RoomDeckDisplay> _deckButtonList;

		protected virtual void Start()
		{
			if (this._deckSelectRoot != null)
			{
				this._deckSelectRoot.SetActive(false);
			}
		}

		protected void CreateDeckButton(int count, Action<int> onClickSelectedDeck, Action onClickDeckSelectButton, RoomBase ui)
		{
			// Replaces any earlier list. With the template at y 0 and a count of 3, slots land at
			// 0, -125 and -250. Names and index labels are 1-based while Initialize gets the
			// 0-based index, and the template is hidden once all clones exist.
			this._deckButtonList = new List<RoomDeckDisplay>();
			Vector3 deckPosition = this._deckDisplayOriginal.transform.localPosition;
			GameObject parent = this._deckDisplayOriginal.transform.parent.gameObject;
			for (int i = 0; i < count; i++)
			{
				GameObject deckObject = NGUITools.AddChild(parent, this._deckDisplayOriginal.gameObject);
				RoomDeckDisplay deckDisplay = deckObject.GetComponent<RoomDeckDisplay>();
				deckDisplay.transform.localPosition = deckPosition;
				deckDisplay.gameObject.name = "Deck" + (i + 1);
				deckDisplay.OnDeckSelect = onClickSelectedDeck;
				deckDisplay.OnDeckChangeButton = onClickDeckSelectButton;
				deckDisplay.SetDeckIndexLabel(i + 1);
				deckDisplay.SetEmpty();
				deckPosition += RoomMultiDeckPlayerDisplayBase.DECK_DISPLAY_OFFSET;
				deckDisplay.Initialize(ui, i);
				this._deckButtonList.Add(deckDisplay);
			}
			this._deckDisplayOriginal.gameObject.SetActive(false);
		}

		public override void SetInviteDisplay(Player player)
		{
			base.SetInviteDisplay(player);
			this.SetDeckSelectedDisplay(false);
		}

		protected void SetDeckSelectedDisplay(bool isSelected)
		{
			if (this._deckSelectRoot != null)
			{
				this._deckSelectRoot.SetActive(isSelected);
			}
			if (this._deckNotSelectRoot != null)
			{
				this._deckNotSelectRoot.SetActive(!isSelected);
			}
		}

		public void SetSelectDeck(DeckData deck)
		{
			for (int i = 0; i < this._deckButtonList.Count; i++)
			{
				RoomDeckDisplay roomDeckDisplay = this._deckButtonList[i];
				// Compares by deck ID, so every slot needs DeckData; call this after SetupDeck.
				roomDeckDisplay.SetDeckSelectFrameVisible(roomDeckDisplay.DeckData.GetDeckID() == deck.GetDeckID());
			}
		}

		/// <summary>
		/// Picks the first slot still selectable in slot order and frames it; returns null when
		/// every slot is locked.
		/// </summary>
		protected DeckData ChoiceDefaultDeck()
		{
			foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
			{
				if (roomDeckDisplay.BattleDeckSelectEnable)
				{
					this.SetSelectDeck(roomDeckDisplay.DeckData);
					return roomDeckDisplay.DeckData;
				}
			}
			return null;
		}

		protected void SetWinnerMarkVisible(bool visible)
		{
			this._winner.SetActive(visible);
		}

		public void HideSelectFrame()
		{
			foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
			{
				roomDeckDisplay.SetDeckSelectFrameVisible(false);
			}
		}

		protected virtual void ClearWinDisplay()
		{
			if (this._winner != null)
			{
				this._winner.SetActive(false);
			}
			if (this._deckButtonList != null)
			{
				foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
				{
					roomDeckDisplay.ClearWin();
				}
			}
		}

		/// <summary>
		/// Matches by class ID. Won slots are locked, while other slots only lose the mark and keep
		/// their enable state.
		/// </summary>
		protected void UpdateWinClass(List<int> winClassList)
		{
			foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
			{
				DeckData deckData = roomDeckDisplay.DeckData;
				if (winClassList.Contains(deckData.GetDeckClassID()))
				{
					roomDeckDisplay.WinVisible = true;
					roomDeckDisplay.BattleDeckSelectEnable = false;
					roomDeckDisplay.ButtonColliderEnable = false;
				}
				else
				{
					roomDeckDisplay.WinVisible = false;
				}
			}
		}

		/// <summary>
		/// Returns the first slot whose frame is visible, or null.
		/// </summary>
		public DeckData GetSelectedDeck()
		{
			foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
			{
				if (roomDeckDisplay.IsSelectFrameVisible)
				{
					return roomDeckDisplay.DeckData;
				}
			}
			return null;
		}

		public void SetAllButtonColliderEnable(bool enable)
		{
			foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
			{
				roomDeckDisplay.ButtonColliderEnable = enable;
			}
		}

		public override List<string> GetResourcePathList(Player player)
		{
			// Adds texture paths for every deck of a valid player; the flag passed is the inverse
			// of IsEnemy.
			List<string> list = base.GetResourcePathList(player);
			if (!player.IsValid || player.DeckList == null)
			{
				return list;
			}
			foreach (DeckData cardsetData in player.DeckList)
			{
				list.AddRange(RoomDeckDisplay.GetDeckTexturePath(cardsetData, !this.IsEnemy));
			}
			return list;
		}

		public List<DeckData> GetDeckList()
		{
			List<DeckData> list = new List<DeckData>();
			foreach (RoomDeckDisplay roomDeckDisplay in this._deckButtonList)
			{
				list.Add(roomDeckDisplay.DeckData);
			}
			return list;
		}

		protected virtual void SetupDeck(List<DeckData> deckList)
		{
			// The slot count must match exactly; on a mismatch it logs and leaves every slot as it
			// was.
			if (deckList.Count != this._deckButtonList.Count)
			{
				Debug.LogError(string.Format("エラー！ 引数のdeckList.Count={0}, 想定している数={1}", deckList.Count, this._deckButtonList.Count), null);
				return;
			}
			for (int i = 0; i < this._deckButtonList.Count; i++)
			{
				// Each slot is unlocked first, so locks from earlier ban or win passes clear and
				// callers reapply them afterwards.
				this._deckButtonList[i].BattleDeckSelectEnable = true;
				this._deckButtonList[i].ButtonColliderEnable = true;
				DeckData cardsetData = deckList[i];
				this._deckButtonList[i].SetupWithoutLoad(cardsetData, !this.IsEnemy);
				// The view button appears only for decks with at least one card ID.
				this._deckButtonList[i].DeckViewButtonVisible = (cardsetData.GetCardIdList() != null && cardsetData.GetCardIdList().Count > 0);
			}
		}
	}
}

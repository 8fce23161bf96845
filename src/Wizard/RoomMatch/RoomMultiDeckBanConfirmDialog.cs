/*
 * Builds a confirmation dialog for a deck in multi-deck ban mode. The dialog shows the given deck
 * through this prefab's deck display, and its blue button passes that deck to the callback. The
 * prefab must carry this component.
 */
using System;
using UnityEngine;

namespace Wizard.RoomMatch
{
	public class RoomMultiDeckBanConfirmDialog : MonoBehaviour
	{
		[SerializeField]
		private RoomDeckDisplay _deckDisplay;

		public static void Create(GameObject prefab, Action<DeckData> onDecideDeck, DeckData deck, RoomBase ui)
		{
			SystemText systemText = Data.SystemText;
			DialogBase dialogBase = ui.CreateDialog(systemText.Get("RoomBattle_0165"), string.Empty, null);
			GameObject dialogObject = UnityEngine.Object.Instantiate<GameObject>(prefab);
			RoomMultiDeckBanConfirmDialog confirmDialog = dialogObject.GetComponent<RoomMultiDeckBanConfirmDialog>();
			dialogBase.SetObj(dialogObject);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialogBase.SetButtonText(Data.SystemText.Get("Common_0004"), null, null);
			// Only the blue button gets a callback, which returns the deck captured at creation.
			dialogBase.SetButtonDelegate(delegate()
			{
				onDecideDeck(deck);
			}, null, null, null);
			confirmDialog.Initialize(deck, ui);
		}

		private void Initialize(DeckData deck, RoomBase ui)
		{
			this._deckDisplay.Initialize(ui, 0);
			this._deckDisplay.Setup(deck, false);
		}
	}
}

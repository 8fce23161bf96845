using System;

namespace Wizard
{
	/// <summary>
	/// The offer to build a deck when an empty deck was chosen: going on closes the deck choice
	/// (onEnd) and opens the deck list of the deck's format, in convention mode when the deck was
	/// chosen for a convention (conventionDeckList given).
	/// </summary>
	public static class DeckCreateMenuUI
	{
		public static void ShowDeckCreateMenu(DeckData deck, ConventionDeckList conventionDeckList, Action onEnd)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetTitleLabel(Data.SystemText.Get("Dia_DeckSelect_001_Title"));
			dialog.SetText(Data.SystemText.Get("Deck_CreateMenu_Text"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.onPushButton1 = () =>
			{
				onEnd.Call();
				Convention.Offline.IsConventionMode = conventionDeckList != null;
				DeckListUI.ChangeSceneToDeckList(deck.Format);
			};
		}
	}
}

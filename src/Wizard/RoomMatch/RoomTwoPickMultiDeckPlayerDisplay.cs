namespace Wizard.RoomMatch
{
	/// <summary>
	/// Deck row for one player in a two-pick multi-deck room: the decks drafted so far and the
	/// win marks. The draft makes the decks, so none is chosen here.
	/// </summary>
	public class RoomTwoPickMultiDeckPlayerDisplay : RoomMultiDeckPlayerDisplayBase
	{
		public void Initialize(RoomTwoPickMultiDeckUI room, Player player)
		{
			InitializeBase(room, player);
			CreateDeckButton(RoomBase.ConnectController.SelectDeckCount, null, null, room);
		}

		public void UpdateUI(Player player)
		{
			UpdateDisplayBase(player);
			ClearWinDisplay();
			if (!player.IsValid)
			{
				return;
			}
			SetPlayerData(player);
			if (player.DeckList == null)
			{
				SetDeckSelectedDisplay(false);
				return;
			}
			SetupDeck(player.DeckList);
			SetDeckSelectedDisplay(true);
			if (player.MultiDeckWinClassExist)
			{
				UpdateWinClass(player.MultiDeckWinClassList);
				SetWinnerMarkVisible(player.MultiDeckWinClassList.Count == RoomBase.ConnectController.BattleUseDeckCount);
			}
		}
	}
}

/*
 * Room player whose IsOwner is always true; it keeps its own copy of the selected deck before
 * calling the base.
 */
using UnityEngine;

namespace Wizard.RoomMatch
{
	public class RoomOwner : Player
	{
		DeckData m_deck;
		public override bool IsOwner
		{
			get { return true; }
		}
		public override DeckData Deck { get { return m_deck; } }

		public override void SelectDeck(DeckData deck)
		{
			m_deck = deck;
			base.SelectDeck(deck);
		}
	}
}

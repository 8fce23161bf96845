using System.Collections.Generic;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// A watched seat's two-pick draft as the watcher rebuilds it from what the room relays: the
	/// classes offered and chosen, the card pairs of each turn and the deck so far.
	/// </summary>
	public class TwoPickWatchData
	{
		public const int PICK_TURN_MAX = 15;

		public int[] CandidateClassIds;
		public int[] CandidateCharacterIds;
		public int[] CandidateChaosIds;
		public int[][] CandidateChaosSourceClassIds;

		public int SelectedClassId;
		public int SelectedCharacterId;
		public int SelectedChaosId;

		//! The two card pairs offered at each turn (PICK_TURN_MAX rows of 2); null until the first offer.
		public List<int>[,] CandidateCardIds;
		public int PickGetTurn;

		public Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck Deck;

		public bool IsBeginDeckStart;
		public bool IsRetryDeckCreate;
		public bool IsSendCardPick;
		public bool IsReceiveDeck;
		public bool IsReset;
	}
}

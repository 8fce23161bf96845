using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// The decks a player entered for a convention and the card pool they were built from (card id
    /// to count): in a convention room these are the only decks and cards there are.
    /// </summary>
    public class ConventionDeckList
    {
        public ConventionInfo Conventioninfo { get; private set; }

        //! The entered decks by deck id.
        public Dictionary<int, DeckData> DeckList { get; private set; }

        //! Card id to how many the pool holds.
        public Dictionary<int, int> CardPool { get; private set; }

        public ConventionDeckList(ConventionInfo conventionInfo, Dictionary<int, DeckData> deckList, Dictionary<int, int> cardPool)
        {
            Conventioninfo = conventionInfo;
            DeckList = deckList ?? new Dictionary<int, DeckData>();
            CardPool = cardPool ?? new Dictionary<int, int>();
        }
    }
}

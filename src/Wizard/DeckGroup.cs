using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// The decks of one format and one kind (custom, build, trial, default...), as the deck
    /// selection pages group them.
    /// </summary>
    public class DeckGroup
    {
        public List<DeckData> DeckDataList { get; private set; }
        public Format DeckFormat { get; private set; }
        public DeckAttributeType AttributeType { get; private set; }

        public DeckGroup(List<DeckData> deckDataList, Format deckFormat, DeckAttributeType attributeType)
        {
            DeckDataList = deckDataList ?? new List<DeckData>();
            DeckFormat = deckFormat;
            AttributeType = attributeType;
        }

        public void Add(DeckData deck)
        {
            DeckDataList.Add(deck);
        }

        /// <summary>
        /// A group with its own list: adding or removing decks doesn't touch this one. The decks
        /// themselves are shared.
        /// </summary>
        public DeckGroup Clone()
        {
            return new DeckGroup(new List<DeckData>(DeckDataList), DeckFormat, AttributeType);
        }
    }
}

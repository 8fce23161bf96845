/*
 * Pairs a created 2D card object with its class id; each vote result item is built from one.
 */
namespace Wizard.PopularityVote.Leader
{
    public class CardWithClassId
    {
        public CardBasePrm.ClanType ClassId { get; }
        public CardListTemplate Card { get; }

        public CardWithClassId(CardBasePrm.ClanType classId, CardListTemplate card)
        {
            ClassId = classId;
            Card = card;
        }
    }
}

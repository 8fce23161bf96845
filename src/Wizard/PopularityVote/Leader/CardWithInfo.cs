/*
 * Pairs a candidate's CardInfo with the 2D card object created from it.
 */
namespace Wizard.PopularityVote.Leader
{
    public class CardWithInfo
    {
        public CardInfo CardInfo { get; }
        public CardListTemplate Card { get; }

        public CardWithInfo(CardInfo cardInfo, CardListTemplate card)
        {
            CardInfo = cardInfo;
            Card = card;
        }
    }
}

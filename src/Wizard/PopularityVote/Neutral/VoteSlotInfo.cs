/*
 * Holds one vote position: a fixed zero-based rank and an optional card, where null means empty.
 * InsertCard overwrites whatever card was there.
 */
namespace Wizard.PopularityVote.Neutral
{
    public class VoteSlotInfo
    {
        public int RankIndex { get; }
        public CardInfo CardInfo { get; private set; }
        public bool HasCard => CardInfo != null;
        public bool IsEmpty => CardInfo == null;
        
        public VoteSlotInfo(int rankIndex)
        {
            RankIndex = rankIndex;
        }

        public void InsertCard(CardInfo cardInfo)
        {
            CardInfo = cardInfo;
        }

        public void EjectCard()
        {
            CardInfo = null;
        }
    }
}

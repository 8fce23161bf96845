/*
 * Holds one class's candidate cards; the vote screen expects one entry per class, since it finds
 * each with Single.
 */
using System.Collections.Generic;

namespace Wizard.PopularityVote.Leader
{
    public class CardInfosWithClassId
    {
        public CardBasePrm.ClanType ClassId { get; }
        public IReadOnlyList<CardInfo> CardInfos { get; }

        public CardInfosWithClassId(CardBasePrm.ClanType classId, IReadOnlyList<CardInfo> cardInfos)
        {
            ClassId = classId;
            CardInfos = cardInfos;
        }
    }
}

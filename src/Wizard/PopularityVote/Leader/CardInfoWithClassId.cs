/*
 * Pairs one chosen candidate card with its class; the confirm and complete dialogs read both
 * fields.
 */
namespace Wizard.PopularityVote.Leader
{
    public class CardInfoWithClassId
    {
        public CardBasePrm.ClanType ClassId { get; }
        public CardInfo CardInfo { get; }

        public CardInfoWithClassId(CardBasePrm.ClanType classId, CardInfo cardInfo)
        {
            ClassId = classId;
            CardInfo = cardInfo;

        }
    }
}

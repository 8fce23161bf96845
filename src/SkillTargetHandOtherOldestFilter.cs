/*
 * Returns at most one card: the first hand card, across the players in listing order, that is not
 * the owner card fixed at construction.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetHandOtherOldestFilter : ISkillTargetFilter
{
    private readonly Wizard.Battle.IReadOnlyBattleCardInfo _ownerCard;

    public SkillTargetHandOtherOldestFilter(Wizard.Battle.IReadOnlyBattleCardInfo ownerCard)
    {
        _ownerCard = ownerCard;
    }

    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // Take(1) keeps the earliest entry; for example, hand [owner, A, B] gives [A], and a hand
        // holding only the owner gives nothing.
        return (from c in battlePlayerInfos.SelectMany((p) => p.SkillInfoHandCards)
                where c != _ownerCard
                select c).Take(1);
    }
}

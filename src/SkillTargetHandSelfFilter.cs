/*
 * Yields the owner card fixed at construction only while it appears in one of the given players'
 * hands; otherwise the result is empty.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetHandSelfFilter : ISkillTargetFilter
{
    private readonly Wizard.Battle.IReadOnlyBattleCardInfo _ownerCard;

    public SkillTargetHandSelfFilter(Wizard.Battle.IReadOnlyBattleCardInfo ownerCard)
    {
        _ownerCard = ownerCard;
    }

    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // The match is by reference, since the interface type defines no equality operator.
        return (from c in battlePlayerInfos.SelectMany((p) => p.SkillInfoHandCards) where c == _ownerCard select c);
    }
}

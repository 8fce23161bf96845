/*
 * Yields the owner card fixed at construction only while it sits in one of the given players'
 * decks; once it leaves, the result is empty.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetDeckSelfFilter : ISkillTargetFilter
{
    private readonly IReadOnlyBattleCardInfo _ownerCard;

    public SkillTargetDeckSelfFilter(IReadOnlyBattleCardInfo ownerCard)
    {
        _ownerCard = ownerCard;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // The interface type defines no equality operator, so == compares object identity.
        return (from c in battlePlayerInfos.SelectMany((p) => p.SkillInfoDeckCards) where c == _ownerCard select c);
    }
}

/*
 * Returns each class and in-play card of the given players except the owner card fixed at
 * construction.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetInPlayOtherSelfFilter : ISkillTargetFilter
{
    private readonly IReadOnlyBattleCardInfo m_ownerCard;

    public SkillTargetInPlayOtherSelfFilter(IReadOnlyBattleCardInfo ownerCard)
    {
        m_ownerCard = ownerCard;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // The query is deferred, so the lists are read when the result is enumerated, not when
        // Filtering is called.
        return (from c in battlePlayerInfos.SelectMany((p) => p.SkillInfoClassAndInPlayCards) where c != m_ownerCard select c);
    }
}

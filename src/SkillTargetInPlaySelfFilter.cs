/*
 * Yields the owner card only while it appears among the given players' class and in-play cards,
 * and nothing once it has left play.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetInPlaySelfFilter : ISkillTargetFilter
{
    private IReadOnlyBattleCardInfo m_ownerCard;

    public SkillTargetInPlaySelfFilter(IReadOnlyBattleCardInfo ownerCard)
    {
        m_ownerCard = ownerCard;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // The query is deferred, so board changes made before enumeration are reflected in the
        // result.
        return (from c in battlePlayerInfos.SelectMany((p) => p.SkillInfoClassAndInPlayCards) where c == m_ownerCard select c);
    }
}

/*
 * Yields exactly the owner card given at construction and ignores the player infos and option, so
 * a null owner yields a single null.
 */
using System.Collections.Generic;

public class SkillTargetSelfFilter : ISkillTargetFilter
{
    private readonly Wizard.Battle.IReadOnlyBattleCardInfo _ownerCard;

    public SkillTargetSelfFilter(Wizard.Battle.IReadOnlyBattleCardInfo ownerCard)
    {
        _ownerCard = ownerCard;
    }

    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        yield return _ownerCard;
    }
}

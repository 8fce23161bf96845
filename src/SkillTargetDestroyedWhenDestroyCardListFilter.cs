/*
 * Returns a lazy flattening of each player's destroyed-when-destroy card list, so the lists are
 * read only when the result is enumerated; the option is unused.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetDestroyedWhenDestroyCardListFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => p.SkillInfoDestroyedWhenDestroyCards);
    }
}

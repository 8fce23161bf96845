/*
 * Yields no targets whatever players or option are passed, returning the library's shared empty
 * sequence.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetNullFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return Enumerable.Empty<Wizard.Battle.IReadOnlyBattleCardInfo>();
    }
}

/*
 * Concatenates the class and in-play card lists of each given player, in listing order, without
 * further filtering.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetInPlayFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => p.SkillInfoClassAndInPlayCards);
    }
}

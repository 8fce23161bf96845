/*
 * Concatenates the hand cards of each given player in listing order and returns them without
 * further filtering.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetHandFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => p.SkillInfoHandCards);
    }
}

/*
 * Concatenates the deck cards of each given player in listing order and returns them unchanged and
 * unfiltered.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetDeckFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => p.SkillInfoDeckCards);
    }
}

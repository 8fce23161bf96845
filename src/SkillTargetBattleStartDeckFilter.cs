/*
 * Concatenates each given player's battle-start deck cards in listing order, so passing one player
 * restricts the targets to that side.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetBattleStartDeckFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => p.SkillInfoBattleStartDeckCards);
    }
}

/*
 * Gathers every given player's game-long burial rite card list into one new list, in the order the
 * players are given; the option is not read.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetBurialRiteCardListFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        foreach (var info in battlePlayerInfos)
        {
            list.AddRange(info.SkillInfoGameBurialRiteCards);
        }
        return list;
    }
}

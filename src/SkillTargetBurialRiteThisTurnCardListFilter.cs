/*
 * Gathers every given player's burial rite cards for the turn into one new list, player by player
 * in input order; the option is ignored.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetBurialRiteThisTurnCardListFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        foreach (var info in battlePlayerInfos)
        {
            list.AddRange(info.SkillInfoTurnBurialRiteCards);
        }
        return list;
    }
}

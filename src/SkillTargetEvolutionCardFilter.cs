/*
 * Returns the option's evolution cards that belong to each given player's side, grouped per player
 * entry in input order, or an empty list when none are set.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetEvolutionCardFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        if (option.EvolutionCards == null)
        {
            return list;
        }

        foreach (var info in battlePlayerInfos)
        {
            list.AddRange(option.EvolutionCards
                .Where(c => c.IsPlayer == info.IsPlayer));
        }

        return list;
    }
}

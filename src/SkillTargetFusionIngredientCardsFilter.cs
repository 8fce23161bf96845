/*
 * Returns the option's fusion ingredient cards on each given player's side, grouped per player
 * entry, or an empty list when the option has none.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetFusionIngredientCardsFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        if (option.FusionIngredientCards == null)
        {
            return list;
        }

        foreach (var info in battlePlayerInfos)
        {
            // Cards are added once per matching entry, so duplicate sides duplicate them.
            list.AddRange(option.FusionIngredientCards
                .Where(c => c.IsPlayer == info.IsPlayer));
        }

        return list;
    }
}

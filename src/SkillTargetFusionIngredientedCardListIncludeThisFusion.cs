/*
 * Combines the owner card's own fusion ingredients with the option's ingredient cards on each
 * given player's side, and returns nothing at all when the option has no ingredient list.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetFusionIngredientedCardListIncludeThisFusion : ISkillTargetFilter
{
    private readonly IReadOnlyBattleCardInfo _ownerCard;

    public SkillTargetFusionIngredientedCardListIncludeThisFusion(IReadOnlyBattleCardInfo ownerCard)
    {
        _ownerCard = ownerCard;
    }

    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        if (option.FusionIngredientCards == null)
        {
            return list;
        }

        // The owner's ingredients come first and are added regardless of side.
        list.AddRange(_ownerCard.FusionIngredients);
        // Where runs inside AddRange, so i is read before it advances.
        for (int i = 0; i < battlePlayerInfos.Count(); i++) {
            list.AddRange(option.FusionIngredientCards
                .Where((c) => c.IsPlayer == battlePlayerInfos.ElementAt(i).IsPlayer));
        }

        return list;
    }
}

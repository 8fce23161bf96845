/*
 * Picks one of the owner card's fusion ingredients by a 1-based index. It does so only if that
 * ingredient lies among the last N entries, where N is how many of the option's ingredient cards
 * are on the given players' sides.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetThroughFusionIngredientedCardFilter : ISkillTargetFilter
{
    private readonly IReadOnlyBattleCardInfo _ownerCard;
    private int _index;

    public SkillTargetThroughFusionIngredientedCardFilter(IReadOnlyBattleCardInfo ownerCard, string index)
    {
        _ownerCard = ownerCard;
        // A string that is not an integer makes int.Parse throw here.
        _index = int.Parse(index);
    }

    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        if (option.FusionIngredientCards == null)
        {
            return list;
        }

        var fusionIngredientCards = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();

        foreach (var info in battlePlayerInfos)
        {
            fusionIngredientCards.AddRange(option.FusionIngredientCards
                .Where(c => c.IsPlayer == info.IsPlayer));
        }

        // With 5 owner ingredients and 2 matching option cards, index 4 gives 5-2=3<4 and returns
        // ingredient [3]; index 3 gives 3<3, so nothing is returned.
        if (_ownerCard.FusionIngredients.Count >= _index
            && _ownerCard.FusionIngredients.Count - fusionIngredientCards.Count < _index)
        {
            list.Add(_ownerCard.FusionIngredients[_index - 1]);
        }

        return list;
    }
}

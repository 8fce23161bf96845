/*
 * Gathers each given player's combined fusion-ingredient-and-discarded card list into one new
 * list, player by player in input order; the option is unused.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetGameFusionIngredientedAndDiscardCards : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        foreach (var info in battlePlayerInfos)
        {
            list.AddRange(info.SkillInfoFusionIngredientAndDiscardedCards);
        }
        return list;
    }
}

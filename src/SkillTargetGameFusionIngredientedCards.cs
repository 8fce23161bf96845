/*
 * Gathers each given player's fusion ingredient list into one new list, player by player in input
 * order, without any turn check; the option is unused.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetGameFusionIngredientedCards : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        foreach (var info in battlePlayerInfos)
        {
            list.AddRange(info.SkillInfoFusionIngredientList);
        }
        return list;
    }
}

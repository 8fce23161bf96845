using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Targets the cards the player chose for the skill, keeping only those belonging to the given
/// players.
/// </summary>
public class SkillTargetChosenCardsFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        if (option == null || option.SelectedCards == null)
        {
            return list;
        }

        foreach (var info in battlePlayerInfos)
        {
            list.AddRange(option.SelectedCards.Select(s => s.Card).Where(c => c != null && c.IsPlayer == info.IsPlayer));
        }

        return list.Distinct().ToList();
    }
}

/*
 * Extracts the cards from the option's healing card-and-value pairs that are on each given
 * player's side, concatenated per player entry, or returns an empty array when there are none.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetHealingCardFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> tmp = new Wizard.Battle.IReadOnlyBattleCardInfo[] { };
        if (option.HealingCardAndValue == null)
        {
            return tmp;
        }

        foreach (var info in battlePlayerInfos)
        {
            // Concat is lazy, so the pairs are filtered only when the result is enumerated.
            tmp = tmp.Concat(option.HealingCardAndValue
                .Select(h => h.Card)
                .Where(c => c.IsPlayer == info.IsPlayer));
        }

        return tmp;
    }
}

/*
 * Returns the option's damaged cards on each given player's side, concatenated lazily per player
 * entry, or an empty array when no damage cards are set.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetReceivedDamageCardFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> tmp = new Wizard.Battle.IReadOnlyBattleCardInfo[] { };
        if (option.DamageCards == null)
        {
            return tmp;
        }

        foreach (var info in battlePlayerInfos)
        {
            tmp = tmp.Concat(option.DamageCards
                .Where(c => c.IsPlayer == info.IsPlayer));
        }

        return tmp;
    }
}

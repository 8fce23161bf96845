/*
 * Collects the option's return cards that belong to the given players, grouped by player in
 * listing order; a null collection gives an empty list.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetReturnCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<IReadOnlyBattleCardInfo>();
        if (option.ReturnCards == null)
        {
            return ret;
        }
        foreach (var info in battlePlayerInfos)
        {
            // Return cards on a side not among the infos are dropped.
            ret.AddRange(option.ReturnCards.Where(c => c.IsPlayer == info.IsPlayer));
        }
        return ret;
    }
}

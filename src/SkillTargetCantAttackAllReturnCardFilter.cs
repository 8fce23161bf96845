/*
 * Collects the option's cant-attack-all return cards that belong to the given players, grouped by
 * player in the order the infos are listed; a null collection gives an empty list.
 */
using Wizard.Battle;
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetCantAttackAllReturnCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<IReadOnlyBattleCardInfo>();
        if (option.CantAttackAllReturnCards == null)
        {
            return ret;
        }
        for (int i = 0; i < battlePlayerInfos.Count(); i++)
        {
            // Each pass re-enumerates the infos through Count and ElementAt, so they must yield
            // the same order every time.
            ret.AddRange(option.CantAttackAllReturnCards.Where(c => c.IsPlayer == battlePlayerInfos.ElementAt(i).IsPlayer));
        }
        return ret;
    }
}

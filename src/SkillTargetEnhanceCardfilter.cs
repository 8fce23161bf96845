/*
 * Returns the option's enhance card once for each player info on that card's side, or an empty
 * list when no enhance card is set.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetEnhanceCardfilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<IReadOnlyBattleCardInfo>();
        if (option.EnhanceCard == null)
        {
            return ret;
        }
        foreach (var info in battlePlayerInfos)
        {
            // Passing only the opposing player's info yields nothing, even when an enhance card is
            // set.
            if (option.EnhanceCard.IsPlayer == info.IsPlayer)
            {
                ret.Add((IReadOnlyBattleCardInfo)option.EnhanceCard);
            }
        }

        return ret;
    }
}

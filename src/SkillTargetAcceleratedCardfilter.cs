/*
 * Returns the option's accelerated card once for each player info on that card's side, or an empty
 * list when no accelerated card is set.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetAcceleratedCardfilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<IReadOnlyBattleCardInfo>();
        if (option.AcceleratedCard == null)
        {
            return ret;
        }
        foreach (var c in battlePlayerInfos)
        {
            // Given both players, one side matches and one copy is returned; given only the other
            // side, nothing is.
            if (c.IsPlayer == option.AcceleratedCard.IsPlayer)
            {
                ret.Add((IReadOnlyBattleCardInfo)option.AcceleratedCard);
            }
        }
        return ret;
    }
}

/*
 * Returns the option's crystallized card once for each player info on that card's side, or an
 * empty list when no crystallized card is set.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetCrystallizedCardfilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<IReadOnlyBattleCardInfo>();
        if (option.CrystallizedCard == null)
        {
            return ret;
        }
        foreach (var c in battlePlayerInfos)
        {
            // Only the info whose side matches contributes, so passing just the opposing player
            // yields nothing.
            if (c.IsPlayer == option.CrystallizedCard.IsPlayer)
            {
                ret.Add((IReadOnlyBattleCardInfo)option.CrystallizedCard);
            }
        }
        return ret;
    }
}

/*
 * Returns the option's attacking card once for each player info on the attacker's side, or an
 * empty list when no attacker is set.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetAttackerFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<IReadOnlyBattleCardInfo>();
        if (option.AttackerCard == null)
        {
            return ret;
        }
        foreach (var info in battlePlayerInfos)
        {
            // Passing only one player's info limits the result to that side, so the other side
            // yields nothing.
            if (option.AttackerCard.IsPlayer == info.IsPlayer)
            {
                ret.Add((IReadOnlyBattleCardInfo)option.AttackerCard);
            }
        }

        return ret;
    }
}

/*
 * Yields each burial rite card from the option whose side matches a player entry, grouped by
 * player entry in input order.
 */
using System.Collections.Generic;

public class SkillTargetBurialRiteCardFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        if (option.BurialRiteCards == null)
        {
            yield break;
        }

        foreach (var info in battlePlayerInfos)
        {
            // A card is yielded once per matching entry, so repeated sides repeat it.
            foreach (var c in option.BurialRiteCards)
            {
                if (info.IsPlayer == c.IsPlayer)
                {
                    yield return c;
                }
            }
        }
    }
}

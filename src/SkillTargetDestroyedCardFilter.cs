/*
 * Yields the option's destroyed card once for each player entry on its side, and nothing when no
 * destroyed card is set.
 */
using System.Collections.Generic;

public class SkillTargetDestroyedCardFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        if (option.DestroyedCard == null)
        {
            yield break;
        }

        // Two entries for the same side would yield the card twice.
        foreach (var b in battlePlayerInfos)
        {
            if (b.IsPlayer == option.DestroyedCard.IsPlayer)
            {
                yield return option.DestroyedCard;
            }
        }
    }
}

/*
 * Yields the option's banished card once for each player entry on the same side as that card.
 */
using System.Collections.Generic;

public class SkillTargetBanishedCardFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // This is an iterator, so this check and the loop run only when the result is enumerated.
        if (option.BanishedCard == null)
        {
            yield break;
        }

        foreach (var b in battlePlayerInfos)
        {
            if (b.IsPlayer == option.BanishedCard.IsPlayer)
            {
                yield return option.BanishedCard;
            }
        }
    }
}

/*
 * Yields the option's summoned card once if any given player info is on its side, and nothing
 * otherwise.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetSummonedCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        BattleCardBase summonedCard = option.SummonedCard;
        if (option.SummonedCard == null)
        {
            yield break;
        }

        // Any stops at the first match, so passing two infos from the same side still gives only
        // one copy.
        if (battlePlayerInfos.Any(c => c.IsPlayer == summonedCard.IsPlayer))
        {
            yield return option.SummonedCard;
        }
    }
}

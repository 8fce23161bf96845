/*
 * Concatenates each given player's skill-summoned card lists in listing order and applies no
 * filtering of its own.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetSkillSummonedCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => p.SkillInfoSkillSummonedCards);
    }
}

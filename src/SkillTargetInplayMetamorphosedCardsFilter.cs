/*
 * Concatenates each given player's in-play metamorphosed cards in listing order and adds no
 * filtering of its own.
 */
using Wizard.Battle;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetInplayMetamorphosedCardsFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => p.SkillInfoInplayMetamorphosedCards);
    }
}

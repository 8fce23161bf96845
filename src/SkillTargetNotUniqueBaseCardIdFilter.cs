/*
 * Card filter that keeps only cards sharing their base card id with at least one other input card,
 * in input order; a card whose id appears once is dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using System;

public class SkillTargetNotUniqueBaseCardIdFilter : ISkillCardFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        List<IReadOnlyBattleCardInfo> result = new List<IReadOnlyBattleCardInfo>();
        foreach (var card in cards)
        {
            if (cards.Where(c => c.BaseParameter.BaseCardId == card.BaseParameter.BaseCardId).Count() >= 2)
            {
                result.Add(card);
            }
        }
        return result;
    }
}

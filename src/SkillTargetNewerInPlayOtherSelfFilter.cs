/*
 * Returns the class and in-play cards that follow the owner card in the combined list of the given
 * players.
 */
using Wizard.Battle;
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetNewerInPlayOtherSelfFilter : ISkillTargetFilter
{
    private readonly IReadOnlyBattleCardInfo _ownerCard;

    public SkillTargetNewerInPlayOtherSelfFilter(IReadOnlyBattleCardInfo ownerCard)
    {
        _ownerCard = ownerCard;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        List<IReadOnlyBattleCardInfo> cards = battlePlayerInfos.SelectMany((p) => p.SkillInfoClassAndInPlayCards).ToList();
        
        // For [A, owner, B, C] this yields [B, C]; if the owner is absent, IndexOf gives -1 and
        // Skip(0) returns every card.
        return cards.Skip(cards.IndexOf(_ownerCard) + 1);
    }
}

/*
 * Gathers each given player's in-play cards, using the in-play list rather than the class and
 * in-play list, except the card currently being attacked.
 */
using System.Collections.Generic;

using Wizard.Battle;

public class SkillTargetOtherThanBeAttackedFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<IReadOnlyBattleCardInfo>();
        foreach (var player in battlePlayerInfos)
        {
            foreach (var card in player.SkillInfoInPlayCards)
            {
                // When no attack target is set, each card is compared against null and every
                // in-play card is kept.
                if (card != option.AttackTargetCard)
                {
                    ret.Add(card);
                }
            }
        }
        return ret;
    }
}

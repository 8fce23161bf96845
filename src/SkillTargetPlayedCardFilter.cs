/*
 * Yields the option's played card once for each player info on that card's side, and nothing when
 * no card was played.
 */
using Wizard.Battle;
using System.Collections.Generic;

public class SkillTargetPlayedCardFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        // The iterator runs lazily, so option.PlayedCard is read when the result is enumerated,
        // not when Filtering is called.
        if (option.PlayedCard == null)
        {
        }
        else
        {
            foreach (var info in battlePlayerInfos)
            {
                if (option.PlayedCard.IsPlayer == info.IsPlayer)
                {
                    yield return option.PlayedCard;
                }
            }
        }
    }
}

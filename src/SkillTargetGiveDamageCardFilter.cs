/*
 * Returns the owner card of the option's fixed-damage skill when that card is on a given player's
 * side, and an empty array otherwise.
 */
using System.Collections.Generic;

public class SkillTargetGiveDamageCardFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        if (option.FixedDamage.Skill == null)
        {
            return new Wizard.Battle.IReadOnlyBattleCardInfo[] { };
        }

        var card = option.FixedDamage.Skill.SkillPrm.ownerCard;

        // Returns on the first matching entry, so the card appears at most once even if several
        // entries share its side.
        foreach (var info in battlePlayerInfos)
        {
            if (card.IsPlayer == info.IsPlayer)
            {
                return new Wizard.Battle.IReadOnlyBattleCardInfo[] { card };
            }
        }

        return new Wizard.Battle.IReadOnlyBattleCardInfo[] { };
    }
}

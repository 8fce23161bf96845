/*
 * Returns the other card in the current fight relative to the owner card given at construction:
 * the attacked card when the owner is the attacker, otherwise the attacker.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetFightTargetFilter : ISkillTargetFilter
{
    private readonly IReadOnlyBattleCardInfo _ownerCard;
    public SkillTargetFightTargetFilter(IReadOnlyBattleCardInfo ownerCard)
    {
        _ownerCard = ownerCard;
    }
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<IReadOnlyBattleCardInfo>();
        if (option.AttackTargetCard == null && option.AttackerCard == null)
        {
            return ret;
        }

        // Identity comparison: when the owner is neither attacker nor target, the attacker is
        // returned.
        ret.Add(_ownerCard == option.AttackerCard ? (IReadOnlyBattleCardInfo)option.AttackTargetCard : (IReadOnlyBattleCardInfo)option.AttackerCard);

        return ret;
    }
}

/*
 * Returns the card being attacked, taken from the option, once for each player info on its side,
 * or an empty list when no attack target is set.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetBeAttackedFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<IReadOnlyBattleCardInfo>();
        if (option.AttackTargetCard == null)
        {
            return ret;
        }
        foreach (var info in battlePlayerInfos)
        {
            // The target is kept only when the caller asked for its owner's side of the board.
            if (option.AttackTargetCard.IsPlayer == info.IsPlayer)
            {
                ret.Add((IReadOnlyBattleCardInfo)option.AttackTargetCard);
            }
        }

        return ret;
    }
}

/*
 * Yields only the option's necromance card and ignores the player infos, or yields nothing when no
 * such card is set.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetNecromanceFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        if (option.NecromanceCard == null)
        {
            yield break;
        }
        yield return option.NecromanceCard;
    }
}

/*
 * Concatenates the cemetery cards of each given player, in the order the players are listed, with
 * no further filtering.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetCemeteryFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => p.SkillInfoCemeterys);
    }
}

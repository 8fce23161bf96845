using System.Collections.Generic;

/// <summary>
/// Picks the cards a skill may target from the given players.
/// </summary>
public interface ISkillTargetFilter
{
    IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option);
}

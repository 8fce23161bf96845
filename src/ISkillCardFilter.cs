using System.Collections.Generic;

/// <summary>
/// Narrows cards already picked by a skill's target filters.
/// </summary>
public interface ISkillCardFilter
{
    IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> cards, SkillOptionValue option);
}

/*
 * Collects skill condition checkers in the order added and reports whether every one of them
 * passes, for the normal check or the pre-play check.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A skill's conditions: the skill may activate only when every checker holds.
/// </summary>
public class ConditionSkillFilterCollection
{
    private readonly List<ISkillConditionChecker> _checkers = new List<ISkillConditionChecker>();

    public IEnumerable<ISkillConditionChecker> Checkers { get { return _checkers; } }

    public void Add(ISkillConditionChecker checker)
    {
        _checkers.Add(checker);
    }

    public bool Filtering(BattlePlayerReadOnlyInfoPair pair, BattleCardBase ownerCard, SkillConditionCheckerOption option, SkillOptionValue replaceOption)
    {
        // All stops at the first checker that fails, and an empty collection returns true, so a
        // skill with no checkers passes.
        return _checkers.All(c => c.IsRight(pair, option));
    }

    public bool FilteringPrePlay(BattlePlayerReadOnlyInfoPair pair, BattleCardBase ownerCard, SkillConditionCheckerOption option, SkillOptionValue replaceOption)
    {
        return _checkers.All(c => c.IsRightPrePlay(pair, option));
    }
}

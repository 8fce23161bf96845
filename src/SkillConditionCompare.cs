/*
 * Compares two battle quantities from a parsed key, operator and value. The operator is resolved
 * once when the condition is built, and each check reads both sides from the battle at call time.
 */
using System;

/// <summary>
/// A condition comparing two battle quantities, such as "{me.inplay.unit.count}&gt;=3" or
/// "{op.class.life}&lt;={self.atk}".
/// </summary>
public class SkillConditionCompare : ISkillConditionChecker
{
    private readonly SkillFilterCreator.ContentInfo _info;
    private readonly BattleCardBase _ownerCard;
    private readonly SkillBase _skill;
    private readonly Func<int, int, bool> _compare;

    public SkillConditionCompare(SkillFilterCreator.ContentInfo info, BattleCardBase ownerCard, SkillBase skill)
    {
        _info = info;
        _ownerCard = ownerCard;
        _skill = skill;
        // An empty operator means equality. An unknown one makes Create throw ArgumentException
        // while the condition is being built.
        _compare = SkillCompareFuncCreator.Create(string.IsNullOrEmpty(info.Operator) ? "=" : info.Operator);
    }

    public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        // A fresh value for each check is bound to the owner, the skill and the event, so braces
        // such as {self.atk} read the current state.
        var value = new SkillOptionValue("");
        value.SetupFilterVariable(playerInfoPair, _ownerCard, false, _skill, option);
        // With four units on the board, {me.inplay.unit.count}>=3 becomes compare(4, 3), which is
        // true.
        return _compare(value.Evaluate(_info.Key), value.Evaluate(_info.Value));
    }

    public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return IsRight(playerInfoPair, option, PreexecutionCheck);
    }
}

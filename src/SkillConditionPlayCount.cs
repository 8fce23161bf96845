/*
 * Skill condition that compares the number of cards played this turn against a fixed count, using
 * a comparison built from an operator string.
 */
using System;
using Wizard;

public class SkillConditionPlayCount : ISkillConditionChecker
{
    readonly int _count;
    readonly Func<int, int, bool> _compareFunc;

    public SkillConditionPlayCount(int count, string op)
    {
        this._count = count;
        this._compareFunc = SkillCompareFuncCreator.Create(op);
    }

    public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return this._compareFunc(playerInfoPair.ReadOnlySelf.GetCurrentTurnPlayCount(), this._count);
    }

    public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        // Compared with one less than the count, so with _count 3 the current play count is
        // checked against 2.
        return this._compareFunc(playerInfoPair.ReadOnlySelf.GetCurrentTurnPlayCount(), this._count - 1);
    }

    public int GetCount()
    {
        return this._count;
    }
}

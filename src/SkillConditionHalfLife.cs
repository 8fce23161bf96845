/*
 * Skill condition on the player's life, where a forced berserk state counts as meeting the
 * half-life test; the flag picks which side must hold.
 */
using Wizard;

public class SkillConditionHalfLife : ISkillConditionChecker
{
    public bool IsConditionLesserHalfLife { get; private set; }

    public SkillConditionHalfLife(string flg)
    {
        this.IsConditionLesserHalfLife = flg == "true";
    }

    public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        var self = playerInfoPair.ReadOnlySelf.SkillInfoClass;
        if (this.IsConditionLesserHalfLife)
        {
            return self.SkillApplyInformation.IsForceBerserk || IsHalfLife(self.Life);
        }
        // Exact complement of the branch above: forced berserk fails it regardless of life, and
        // life 10 fails it while 11 passes.
        return !self.SkillApplyInformation.IsForceBerserk && !IsHalfLife(self.Life);
    }

    public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return this.IsRight(playerInfoPair, option);
    }

    public static bool IsHalfLife(int life)
    {
        return life <= 10;
    }
}

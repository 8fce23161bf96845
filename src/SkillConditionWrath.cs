/*
 * Skill condition on the damage count read from the player's damaged counter, where a forced wrath
 * state counts as reaching the threshold; the flag picks which side must hold.
 */
using Wizard;

public class SkillConditionWrath : ISkillConditionChecker
{
    public bool IsSelfDamageCountGreaterThanSeven { get; private set; }

    public SkillConditionWrath(string flag)
    {
        this.IsSelfDamageCountGreaterThanSeven = flag == "true";
    }

    public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        var selfDamageCount = playerInfoPair.ReadOnlySelf.SkillInfoClass.DamagedCounter.GetDamageCount(true);
        var isForceWrath = playerInfoPair.ReadOnlySelf.SkillInfoClass.SkillApplyInformation.IsForceWrath;

        if (this.IsSelfDamageCountGreaterThanSeven)
        {
            return isForceWrath || IsWrath(selfDamageCount);
        }

        // Exact complement of the branch above: forced wrath fails it regardless of the count.
        return !isForceWrath && !IsWrath(selfDamageCount);
    }

    public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return this.IsRight(playerInfoPair, option);
    }

    public static bool IsWrath(int selfDamageCount)
    {
        // Inclusive: a count of 7 qualifies, 6 does not.
        return selfDamageCount >= 7;
    }
}

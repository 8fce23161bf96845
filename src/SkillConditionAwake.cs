/*
 * Skill condition that passes or fails by the player's total PP: with the flag "true" it needs
 * IsAwake, otherwise it needs the opposite.
 */
using Wizard;

public class SkillConditionAwake : ISkillConditionChecker
{
    public bool judgeFlg { get; private set; }

    public SkillConditionAwake(string flg)
    {
        this.judgeFlg = flg == "true";
    }

    public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        var pp = playerInfoPair.ReadOnlySelf.PpTotal;

        if (this.judgeFlg)
        {
            return IsAwake(pp);
        }

        return !IsAwake(pp);
    }

    public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return this.IsRight(playerInfoPair, option);
    }

    /// <summary>
    /// The threshold is inclusive: PP 7 counts as awake, PP 6 does not.
    /// </summary>
    public static bool IsAwake(int pp)
    {
        return pp >= 7;
    }
}

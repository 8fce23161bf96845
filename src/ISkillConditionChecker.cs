/// <summary>
/// A condition a skill needs to activate. IsRightPrePlay is asked before the owner card has been
/// played, so counters that the play itself will raise are taken one lower.
/// </summary>
public interface ISkillConditionChecker
{
    bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false);

    bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false);
}

/// <summary>
/// "evolvable_turn=true": the owner's side has reached the turn from which it may evolve (turn 5
/// going first, 4 going second); "false" asks for a turn before it.
/// </summary>
public class SkillConditionEvolvableTurn : ISkillConditionChecker
{
    public bool IsEvolvableTurn { get; private set; }

    public SkillConditionEvolvableTurn(string flag)
    {
        this.IsEvolvableTurn = flag == "true";
    }

    public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        var self = playerInfoPair.ReadOnlySelf;
        var player = self as Wizard.Battle.Player.BattlePlayerBase;
        int waitTurn = player != null ? player.EvolveWaitTurnCount : System.Math.Max(0, 5 - self.Turn);
        return (waitTurn == 0) == this.IsEvolvableTurn;
    }

    public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return this.IsRight(playerInfoPair, option);
    }
}

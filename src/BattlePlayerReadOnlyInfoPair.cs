/// <summary>
/// The read-only view of both players, seen from one side: ReadOnlySelf is the side a skill or a
/// condition belongs to.
/// </summary>
public class BattlePlayerReadOnlyInfoPair
{
    public IBattlePlayerReadOnlyInfo ReadOnlySelf { get; private set; }

    public IBattlePlayerReadOnlyInfo ReadOnlyOpponent { get; private set; }

    public BattlePlayerReadOnlyInfoPair(IBattlePlayerReadOnlyInfo self, IBattlePlayerReadOnlyInfo opponent)
    {
        ReadOnlySelf = self;
        ReadOnlyOpponent = opponent;
    }
}

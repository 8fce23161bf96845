/// <summary>
/// Both players seen from one side: Self is the side a skill or an action belongs to.
/// </summary>
public class BattlePlayerPair
{
    public BattlePlayerBase Self { get; private set; }

    public BattlePlayerBase Opponent { get; private set; }

    public BattlePlayerPair(BattlePlayerBase self, BattlePlayerBase opponent)
    {
        Self = self;
        Opponent = opponent;
    }

    public BattlePlayerReadOnlyInfoPair ToReadOnly()
    {
        return new BattlePlayerReadOnlyInfoPair(Self, Opponent);
    }
}

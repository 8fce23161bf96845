/// <summary>
/// The side the person at the screen plays: its choices come from the operations the screen
/// sends.
/// </summary>
public class BattlePlayer : BattlePlayerBase
{
    public BattlePlayer(BattleManagerBase battleMgr, object resourceMgr)
        : base(battleMgr, true, resourceMgr)
    {
    }
}

/// <summary>
/// The receiver of a watched battle: the messages of both watched players come through it and
/// are applied in sequence order as for a player's battle.
/// </summary>
public class NetworkWatchBattleReceiver : NetworkBattleReceiver
{
    public NetworkWatchBattleReceiver(NetworkWatchBattleMgr battleMgr) : base(battleMgr)
    {
    }
}

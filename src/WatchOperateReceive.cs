/// <summary>
/// Applies the operations of both sides of a watched battle: plays from the hand and operations
/// in play use the watch reflections, which animate what was received and never answer the
/// server.
/// </summary>
public class WatchOperateReceive : OperateReceive
{
    public WatchOperateReceive(NetworkBattleManagerBase networkBattleMgr, RegisterActionManager registerCardList, OperateMgr operateMgr, NetworkBattleData networkBattleData)
        : base(networkBattleMgr, registerCardList, operateMgr, networkBattleData)
    {
    }

    protected override PlayHandCardReflection CreateNetworkPlayCardAction()
    {
        return new WatchPlayCardAction(_battleMgr, _operateMgr, _networkBattleData);
    }

    protected override InPlayCardReflection CreateNetworkInPlayAction()
    {
        return new WatchInPlayAction(_battleMgr, _operateMgr);
    }
}

/// <summary>
/// Applies the recorded operations while a battle is rebuilt (recovery or replay): operations in
/// play are replayed without registering attack pairs with the attack selection, since nobody
/// is choosing a target.
/// </summary>
public class RecoveryOperateReceive : OperateReceive
{
    public RecoveryOperateReceive(NetworkBattleManagerBase networkBattleMgr, RegisterActionManager registerCardList, OperateMgr operateMgr, NetworkBattleData networkBattleData)
        : base(networkBattleMgr, registerCardList, operateMgr, networkBattleData)
    {
    }

    protected override InPlayCardReflection CreateNetworkInPlayAction()
    {
        return new RecoveryNetworkInPlayAction(_battleMgr, _operateMgr);
    }
}

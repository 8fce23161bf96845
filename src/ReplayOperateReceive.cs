/// <summary>
/// Receives the steps of a replay saved in the older format. The steps arrive like a watched
/// battle's, but card plays and on-board actions are performed with the replay actions, which
/// read the saved battle rather than a live opponent.
/// </summary>
public class ReplayOperateReceive : OperateReceive
{
	public ReplayOperateReceive(NetworkBattleManagerBase networkBattleMgr, RegisterActionManager registerCardList, OperateMgr operateMgr, NetworkBattleData networkBattleData)
		: base(networkBattleMgr, registerCardList, operateMgr, networkBattleData)
	{
	}

	protected override PlayHandCardReflection CreateNetworkPlayCardAction()
	{
		return new ReplayPlayCardAction(_battleMgr, _operateMgr, _networkBattleData);
	}

	protected override InPlayCardReflection CreateNetworkInPlayAction()
	{
		return new ReplayInPlayAction(_battleMgr, _operateMgr);
	}
}

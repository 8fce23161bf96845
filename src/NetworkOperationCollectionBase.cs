/// <summary>
/// The operations one received message carries for one side, with what they are applied to (the
/// battle, its OperateMgr and the network battle data). Each kind of network battle makes its own
/// (CreateNetworkOperationCollection): the watch and replay managers make theirs.
/// </summary>
public class NetworkOperationCollectionBase
{
    protected readonly NetworkBattleManagerBase _networkBattleMgr;
    protected readonly OperateMgr _operateMgr;
    protected readonly NetworkBattleReceiver.ReceiveData _receivedData;
    protected readonly NetworkBattleData _networkBattleData;
    protected readonly bool _isPlayer;

    public NetworkOperationCollectionBase(NetworkBattleManagerBase networkBattleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData, bool isPlayer)
    {
        _networkBattleMgr = networkBattleMgr;
        _operateMgr = operateMgr;
        _receivedData = receivedData;
        _networkBattleData = networkBattleData;
        _isPlayer = isPlayer;
    }

    public bool IsPlayer { get { return _isPlayer; } }
}

/// <summary>The received operations of a watched battle.</summary>
public class WatchOperationCollection : NetworkOperationCollectionBase
{
    public WatchOperationCollection(NetworkWatchBattleMgr battleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData, bool isPlayer)
        : base(battleMgr, operateMgr, receivedData, networkBattleData, isPlayer)
    {
    }
}

/// <summary>The recorded operations of a replayed network battle.</summary>
public class ReplayOperationCollection : NetworkOperationCollectionBase
{
    public ReplayOperationCollection(NetworkReplayBattleMgr battleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData, bool isPlayer)
        : base(battleMgr, operateMgr, receivedData, networkBattleData, isPlayer)
    {
    }
}

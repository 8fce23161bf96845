/// <summary>
/// What a network battle knows of the exchange with the opponent: the last message taken, and
/// how far both sides are (mulligan done, who had the first turn, turn end received).
/// </summary>
public class NetworkBattleData
{
    protected readonly NetworkBattleManagerBase _battleMgr;

    private NetworkBattleReceiver.ReceiveData _receiveData = new NetworkBattleReceiver.ReceiveData();

    public bool isPlayerMulliganEnd;

    public bool isOppoMulliganEnd;

    public bool isEnemyFirstTurn;

    /// <summary>Set once the opponent's turn end has been taken (and answered).</summary>
    public bool isReceiveTurnEndAction;

    public NetworkBattleData(NetworkBattleManagerBase battleMgr)
    {
        _battleMgr = battleMgr;
    }

    public NetworkBattleReceiver.ReceiveData GetReceiveData()
    {
        return _receiveData;
    }

    /// <summary>A new message of the opponent is taken.</summary>
    public void SetReceiveData(NetworkBattleReceiver.ReceiveData receiveData)
    {
        BeforeSettingReceiveData();
        _receiveData = receiveData ?? new NetworkBattleReceiver.ReceiveData();
    }

    /// <summary>Before a new message: a turn end taken belongs to the message before.</summary>
    public virtual void BeforeSettingReceiveData()
    {
        isReceiveTurnEndAction = false;
    }

    /// <summary>The opponent had the first turn of the battle.</summary>
    public void SetEnemyFirstTurn()
    {
        isEnemyFirstTurn = true;
    }
}

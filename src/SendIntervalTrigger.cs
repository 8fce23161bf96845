using System;
using System.Collections.Generic;

/// <summary>
/// Send-interval control of a realtime battle: runs each time the server has taken one of the
/// player's messages. An operation or turn end that was taken ends the manager's echo wait, and
/// the time of each taken message is kept so the next send of the same kind can wait out the
/// interval.
/// </summary>
public class SendIntervalTrigger
{

    private readonly Dictionary<NetworkBattleDefine.NetworkBattleURI, DateTime> _lastSendTimes =
        new Dictionary<NetworkBattleDefine.NetworkBattleURI, DateTime>();

    public virtual void SendDataCheck(NetworkBattleManagerBase networkBattleManager, NetworkBattleDefine.NetworkBattleURI sendUri)
    {
        if (networkBattleManager.IsStopIntervalCheck)
            return;
        _lastSendTimes[sendUri] = DateTime.Now;
        if (NetworkBattleManagerBase.IsEchoUri(sendUri))
            networkBattleManager.ReceiveEcho();
    }
}
